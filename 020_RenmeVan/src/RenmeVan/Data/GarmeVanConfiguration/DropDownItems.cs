using System;
using System.Collections.Generic;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// One choice of a drop-down list: the label shown (Key) and the value stored (Value).
    /// </summary>
    public class DropDownIntItem
    {
        public string Key { get; set; }
        public int Value { get; set; }
    }

    /// <summary>
    /// A drop-down choice with a text value; lists of them sort by label.
    /// </summary>
    public class DropDownStringItem : IComparable<DropDownStringItem>
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public int CompareTo(DropDownStringItem other)
        {
            return string.CompareOrdinal(Key, other.Key);
        }
    }

    /// <summary>
    /// Two choices are the same when they store the same value.
    /// </summary>
    public class DropDownStringItemComparer : IEqualityComparer<DropDownStringItem>
    {
        public bool Equals(DropDownStringItem x, DropDownStringItem y)
        {
            return x.Value == y.Value;
        }

        public int GetHashCode(DropDownStringItem obj)
        {
            return obj.Value == null ? 0 : obj.Value.GetHashCode();
        }
    }
}
