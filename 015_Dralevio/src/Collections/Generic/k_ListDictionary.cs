using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Collections.Generic
{
    /// <summary>
    /// A dictionary kept as a list of pairs in the order they were added; lookups go through the
    /// list, so it suits a few entries.
    /// </summary>
    public class k_ListDictionary<K, V> : List<KeyValuePair<K, V>>, IDictionary<K, V>
    {
        private readonly IEqualityComparer<K> mk_Comparer;

        public k_ListDictionary()
            : this(0, EqualityComparer<K>.Default)
        {
        }

        public k_ListDictionary(int ai_Capacity, IEqualityComparer<K> ak_Comparer)
            : base(ai_Capacity)
        {
            mk_Comparer = ak_Comparer ?? EqualityComparer<K>.Default;
        }

        private int IndexOfKey(K ak_Key)
        {
            return FindIndex(ak_Pair => mk_Comparer.Equals(ak_Pair.Key, ak_Key));
        }

        public V this[K ak_Key]
        {
            get
            {
                V lk_Value;
                if (!TryGetValue(ak_Key, out lk_Value))
                    throw new KeyNotFoundException(Convert.ToString(ak_Key));
                return lk_Value;
            }
            set
            {
                int li_Index = IndexOfKey(ak_Key);
                if (li_Index < 0)
                    Add(new KeyValuePair<K, V>(ak_Key, value));
                else
                    this[li_Index] = new KeyValuePair<K, V>(ak_Key, value);
            }
        }

        public ICollection<K> Keys { get { return this.Select(ak_Pair => ak_Pair.Key).ToList(); } }

        public ICollection<V> Values { get { return this.Select(ak_Pair => ak_Pair.Value).ToList(); } }

        public void Add(K ak_Key, V ak_Value)
        {
            if (IndexOfKey(ak_Key) >= 0)
                throw new ArgumentException("An item with the same key has already been added.");
            Add(new KeyValuePair<K, V>(ak_Key, ak_Value));
        }

        public bool ContainsKey(K ak_Key)
        {
            return IndexOfKey(ak_Key) >= 0;
        }

        public bool Remove(K ak_Key)
        {
            int li_Index = IndexOfKey(ak_Key);
            if (li_Index < 0)
                return false;
            RemoveAt(li_Index);
            return true;
        }

        public bool TryGetValue(K ak_Key, out V ak_Value)
        {
            int li_Index = IndexOfKey(ak_Key);
            ak_Value = li_Index < 0 ? default(V) : this[li_Index].Value;
            return li_Index >= 0;
        }
    }
}
