using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Common.Linq
{
    public static class LinqExt
    {
        /// <summary>
        /// The sequence as an array: an array is returned as it is, anything else is copied.
        /// </summary>
        public static T[] AsArray<T>(this IEnumerable<T> ak_Items)
        {
            return ak_Items as T[] ?? ak_Items.ToArray();
        }
    }
}
