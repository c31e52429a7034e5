using UnityEngine;
using SevenZip;
using SevenZip.Compression.LZMA;

public class HybridCompress
{
	public HybridCompress ()
	{
	}

	/// <summary>
	/// Compress the specified input.
	/// </summary>
	/// <param name='input'>
	/// Input.
	/// </param>
	public static byte[] Compress(byte[] input)
	{
		// CLZF runs first and LZMA packs its output, so only Decompress can unpack this data.
		byte[] clzfBytes = CLZF.Compress(input);
		return SevenZipHelper.Compress(clzfBytes);
	}

	/// <summary>
	/// Decompress the specified input.
	/// </summary>
	/// <param name='input'>
	/// Input.
	/// </param>
	public static byte[] Decompress(byte[] input)
	{
		// Unpacks in the reverse order of Compress.
		byte[] sevenZipBytes = SevenZipHelper.Decompress(input);
		return CLZF.Decompress(sevenZipBytes);
	}
}
