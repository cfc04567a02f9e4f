/*
 * Copies a typed sequence into a non-generic ArrayList sized to the item count; the sequence is
 * enumerated twice, once to count and once to copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Client.Configuration
{
#pragma warning disable 1591
    static class IEnumerableExt
    {
        public static ArrayList ToArrayList<T>(this IEnumerable<T> items)
        {
            var c = items.Count();
            var list = new ArrayList(c);
            foreach (var i in items)
                list.Add(i);
            return list;
        }
    }
#pragma warning restore 1591
}
