// Small working replacement of the LZMA range decoder that src/SevenZip's BitTreeDecoder calls:
// an adaptive binary range decoder with 11-bit probabilities.
using System.IO;

namespace SevenZip.Compression.RangeCoder
{
	public class Decoder
	{
		public const uint TopValue = 1u << 24;
		public uint Range;
		public uint Code;
		public Stream Stream;

		public void Init (Stream stream)
		{
			Stream = stream;
			Code = 0;
			Range = 0xFFFFFFFF;
			for (int i = 0; i < 5; i++) Code = (Code << 8) | ReadByte ();
		}

		internal uint ReadByte ()
		{
			int b = Stream.ReadByte ();
			return b < 0 ? 0u : (uint)b;
		}

		public void ReleaseStream () { Stream = null; }
	}

	public struct BitDecoder
	{
		const int ModelBits = 11, MoveBits = 5;
		const uint Half = (1u << ModelBits) / 2;
		uint probability;

		public void Init () { probability = Half; }

		/// <summary>Decodes one bit and moves the probability toward it.</summary>
		public uint Decode (Decoder decoder)
		{
			uint bound = (decoder.Range >> ModelBits) * probability;
			uint bit;
			if (decoder.Code < bound) {
				decoder.Range = bound;
				probability += ((1u << ModelBits) - probability) >> MoveBits;
				bit = 0;
			} else {
				decoder.Range -= bound;
				decoder.Code -= bound;
				probability -= probability >> MoveBits;
				bit = 1;
			}
			if (decoder.Range < Decoder.TopValue) {
				decoder.Code = (decoder.Code << 8) | decoder.ReadByte ();
				decoder.Range <<= 8;
			}
			return bit;
		}
	}
}
