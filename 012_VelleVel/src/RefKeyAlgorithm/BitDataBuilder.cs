/*
 * Packs several small unsigned values into one integer field, most significant first: each Push
 * places its value just below the bits already used, and Result returns the packed number. Pushed
 * bits are never cleared, so one builder is meant for one chained sequence of pushes.
 */
using System;
using Pelvira;

namespace VelleVel.RefKeyAlgorithm
{
    public class BitDataBuilder
    {
        public readonly int m_maxCountBits;
        private readonly int m_maxValue;
        private byte m_amountBits;
        private uint m_result;

        /// <summary>
        /// The default width is 16 bits; a width outside 1-32 is rejected.
        /// </summary>
        public BitDataBuilder(int maxBitsCount = 16)
        {
            if (maxBitsCount < 1 || maxBitsCount > 32)
            {
                throw new ArgumentOutOfRangeException("Значение должно быть в диапазоне 1-32", Util.GetNameOf(() => maxBitsCount));
            }

            m_maxCountBits = maxBitsCount;
            m_maxValue = ConvertCountBitToNumber(maxBitsCount);
        }

        public BitDataBuilder Push(uint value, byte bitsCount)
        {
            // The value must fit in bitsCount bits, and this is checked before the width; at width
            // 16, Push(1, 1) then Push(5, 15) gives 0x8000 and then 0x8005.
            if (value > ConvertCountBitToNumber(bitsCount))
            {
                throw new ArgumentOutOfRangeException("Значение превышает количество доступных бит.");
            }

            if (bitsCount == 0 || bitsCount > m_maxCountBits)
            {
                throw new ArgumentOutOfRangeException($"Количество бит должно находиться в диапазоне 1-{m_maxCountBits}");
            }

            // The count grows before the checks below run, so a builder that throws here stays
            // advanced.
            m_amountBits += bitsCount;

            if (m_amountBits > m_maxCountBits)
            {
                throw new InvalidOperationException($"Количество бит превысило максимального значения: {m_maxCountBits}");
            }

            int shiftBits = m_maxCountBits - m_amountBits;
            m_result |= value << shiftBits;

            if (m_result > m_maxValue)
            {
                throw new InvalidOperationException($"Значение превысило максимально допустимое значения {m_maxValue}");
            }

            return this;
        }

        /// <summary>
        /// Only the low 16 bits are returned, which is the whole field at the default width.
        /// </summary>
        public uint Result() => (ushort)m_result;

        /// <summary>
        /// Builds a mask of the low countBit bits, so 3 gives 0b111 = 7.
        /// </summary>
        private int ConvertCountBitToNumber(int countBit)
        {
            var result = 0;
            for (int i = 0; i < countBit; i++)
            {
                result |= 1 << i;
            }

            return result;
        }
    }
}
