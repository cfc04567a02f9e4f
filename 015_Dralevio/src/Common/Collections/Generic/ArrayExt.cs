using System;

namespace Dralevio.Common.Collections.Generic
{
    /// <summary>
    /// Copy-on-write changes of arrays: each returns a new array and leaves the given one as it is.
    /// </summary>
    public static class ArrayExt
    {
        public static T[] Add<T>(this T[] ak_Array, T ak_Item)
        {
            T[] lk_Result = new T[ak_Array.Length + 1];
            Array.Copy(ak_Array, lk_Result, ak_Array.Length);
            lk_Result[ak_Array.Length] = ak_Item;
            return lk_Result;
        }

        public static T[] RemoveAll<T>(this T[] ak_Array, Predicate<T> ak_Match)
        {
            return Array.FindAll(ak_Array, ak_Item => !ak_Match(ak_Item));
        }
    }
}
