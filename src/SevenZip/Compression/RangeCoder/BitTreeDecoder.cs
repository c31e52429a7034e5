/*
 * Decodes fixed-width symbols for an LZMA range decoder by walking a binary tree of adaptive bit
 * models. There is one model per node, indexed from 1, so node m has children 2m and 2m+1.
 */
namespace SevenZip.Compression.RangeCoder
{
    struct BitTreeDecoder
    {
        BitDecoder[] Models;
        int NumBitLevels;

        public BitTreeDecoder(int numBitLevels)
        {
            NumBitLevels = numBitLevels;
            // Slot 0 is never used, which is why Init starts at 1.
            Models = new BitDecoder[1 << numBitLevels];
        }

        public void Init()
        {
            for (uint i = 1; i < (1 << NumBitLevels); i++)
                Models[i].Init();
        }

        public uint Decode(Decoder rangeDecoder)
        {
            uint m = 1;
            for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
                m = (m << 1) + Models[m].Decode(rangeDecoder);
            // With 3 levels and bits 1,1,0, m goes 1, 3, 7, 14, and 14 - 8 gives 6, most
            // significant bit first.
            return m - ((uint)1 << NumBitLevels);
        }

		public uint ReverseDecode(Decoder rangeDecoder)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				// Same tree walk, but bit i is placed at position i, so bits 1,1,0 give 3.
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}

		/// <summary>
		/// Static form that reads the models from a shared array, offset by startIndex.
		/// </summary>
		public static uint ReverseDecode(BitDecoder[] Models, uint startIndex,
				Decoder rangeDecoder, int NumBitLevels)
		{
			uint m = 1;
			uint symbol = 0;
			for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
			{
				uint bit = Models[startIndex + m].Decode(rangeDecoder);
				m <<= 1;
				m += bit;
				symbol |= (bit << bitIndex);
			}
			return symbol;
		}
    }
}
