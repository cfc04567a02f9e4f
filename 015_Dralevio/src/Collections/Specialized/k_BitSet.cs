using System;
using System.Collections;

namespace Dralevio.Collections.Specialized
{
    /// <summary>
    /// A fixed-length set of bits, kept as bytes (bit i in byte i / 8, lowest bit first) so that it
    /// can be stored and read back with ToArray and the byte constructor.
    /// </summary>
    public class k_BitSet
    {
        private readonly BitArray mk_Bits;

        public k_BitSet(int ai_Length) : this(ai_Length, false)
        {
        }

        public k_BitSet(int ai_Length, bool? ab_Value)
        {
            mk_Bits = new BitArray(ai_Length, ab_Value ?? false);
        }

        public k_BitSet(byte[] ak_Bytes, int ai_Length)
        {
            mk_Bits = new BitArray(ak_Bytes);
            mk_Bits.Length = ai_Length;
        }

        public int Length
        {
            get { return mk_Bits.Length; }
        }

        public bool this[int ai_Index]
        {
            get { return mk_Bits[ai_Index]; }
            set { mk_Bits[ai_Index] = value; }
        }

        public void Set(int ai_Index, bool ab_Value)
        {
            mk_Bits[ai_Index] = ab_Value;
        }

        public int CountSet
        {
            get
            {
                int li_Count = 0;
                foreach (bool lb_Bit in mk_Bits)
                    if (lb_Bit)
                        li_Count++;
                return li_Count;
            }
        }

        public bool HasAllSet
        {
            get { return CountSet == mk_Bits.Length; }
        }

        public byte[] ToArray()
        {
            byte[] lk_Bytes = new byte[(mk_Bits.Length + 7) / 8];
            mk_Bits.CopyTo(lk_Bytes, 0);
            return lk_Bytes;
        }
    }
}
