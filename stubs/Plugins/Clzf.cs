// Small working replacement of the CLZF plug-in: LZF compression of a byte array (literal runs of
// up to 32 bytes, back references of 3 to 264 bytes up to 8 KiB back), and its inverse.
using System;
using System.Collections.Generic;

public static class CLZF
{
	const int MaxLiteral = 32, MaxOffset = 8192, MaxMatch = 264, HashSize = 1 << 14;

	public static byte[] Compress (byte[] input)
	{
		var output = new List<byte> (input.Length / 2 + 16);
		var table = new int[HashSize];
		for (int i = 0; i < HashSize; i++) table [i] = -1;
		int pos = 0, literalStart = 0;
		while (pos < input.Length) {
			int match = -1, length = 0;
			if (pos + 2 < input.Length) {
				int h = (int)(((uint)(input [pos] << 16 | input [pos + 1] << 8 | input [pos + 2]) * 2654435761u) >> 18) & (HashSize - 1);
				int candidate = table [h];
				table [h] = pos;
				if (candidate >= 0 && pos - candidate <= MaxOffset) {
					while (pos + length < input.Length && length < MaxMatch && input [candidate + length] == input [pos + length]) length++;
					if (length >= 3) match = candidate;
				}
			}
			if (match < 0) {
				pos++;
				if (pos - literalStart == MaxLiteral) {
					WriteLiterals (output, input, literalStart, pos);
					literalStart = pos;
				}
				continue;
			}
			WriteLiterals (output, input, literalStart, pos);
			int offset = pos - match - 1, len = length - 2;
			if (len < 7) {
				output.Add ((byte)((len << 5) | (offset >> 8)));
			} else {
				output.Add ((byte)((7 << 5) | (offset >> 8)));
				output.Add ((byte)(len - 7));
			}
			output.Add ((byte)offset);
			pos += length;
			literalStart = pos;
		}
		WriteLiterals (output, input, literalStart, pos);
		return output.ToArray ();
	}

	static void WriteLiterals (List<byte> output, byte[] input, int from, int to)
	{
		if (to <= from) return;
		output.Add ((byte)(to - from - 1));
		for (int i = from; i < to; i++) output.Add (input [i]);
	}

	public static byte[] Decompress (byte[] input)
	{
		var output = new List<byte> (input.Length * 2);
		int pos = 0;
		while (pos < input.Length) {
			int control = input [pos++];
			if (control < 32) {
				if (pos + control + 1 > input.Length) throw new ArgumentException ("LZF data is truncated");
				for (int i = 0; i <= control; i++) output.Add (input [pos++]);
				continue;
			}
			int len = control >> 5;
			if (len == 7) len += input [pos++];
			int from = output.Count - (((control & 0x1f) << 8) | input [pos++]) - 1;
			if (from < 0) throw new ArgumentException ("LZF back reference out of range");
			for (int i = 0; i < len + 2; i++) output.Add (output [from + i]);
		}
		return output.ToArray ();
	}
}
