// Small working replacement of the LZMA SDK helper that HybridCompress calls; the LZMA coding is
// SharpCompress's. Layout: 5 bytes of coder properties, the 8-byte uncompressed length, the stream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public static class SevenZipHelper
	{
		public static byte[] Compress (byte[] input)
		{
			var output = new MemoryStream ();
			byte[] properties;
			var body = new MemoryStream ();
			using (var encoder = new LzmaStream (new LzmaEncoderProperties (false, 1 << 20), false, body)) {
				encoder.Write (input, 0, input.Length);
				properties = encoder.Properties;
			}
			output.Write (properties, 0, 5);
			output.Write (BitConverter.GetBytes ((long)input.Length), 0, 8);
			byte[] packed = body.ToArray ();
			output.Write (packed, 0, packed.Length);
			return output.ToArray ();
		}

		public static byte[] Decompress (byte[] input)
		{
			if (input == null || input.Length < 13) throw new InvalidDataException ("Data Error");
			var properties = new byte[5];
			Array.Copy (input, properties, 5);
			long size = BitConverter.ToInt64 (input, 5);
			if (size < 0 || size > int.MaxValue) throw new InvalidDataException ("Data Error");
			var result = new byte[size];
			using (var decoder = new LzmaStream (properties, new MemoryStream (input, 13, input.Length - 13), input.Length - 13, size)) {
				int read = 0, n;
				while (read < size && (n = decoder.Read (result, read, (int)size - read)) > 0) read += n;
				if (read != size) throw new InvalidDataException ("Data Error");
			}
			return result;
		}
	}
}
