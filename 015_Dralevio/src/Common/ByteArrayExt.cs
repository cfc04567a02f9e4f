namespace Dralevio.Common
{
    public static class ByteArrayExt
    {
        /// <summary>
        /// True when both arrays are null, or hold the same bytes.
        /// </summary>
        public static bool EqualsTo(this byte[] ak_Array, byte[] ak_Other)
        {
            if (ak_Array == null || ak_Other == null)
                return ak_Array == ak_Other;
            if (ak_Array.Length != ak_Other.Length)
                return false;
            for (int li_i = 0; li_i < ak_Array.Length; li_i++)
                if (ak_Array[li_i] != ak_Other[li_i])
                    return false;
            return true;
        }
    }
}
