using System;
using System.Collections;
using System.Collections.Generic;

namespace Dralevio.Collections.Generic
{
    /// <summary>
    /// Pairs sorted by key (equal keys in the order added), walked with iterators from Begin,
    /// LowerBound or UpperBound to End. An iterator stays usable after Erase of its pair: ++
    /// still leads to the pair that followed it.
    /// </summary>
    public class k_Tree<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private class k_Node
        {
            public KeyValuePair<K, V> Pair;
            public k_Node Prev, Next;
        }

        private class k_NodeIterator : k_Iterator<KeyValuePair<K, V>>
        {
            internal readonly k_Node Node;

            internal k_NodeIterator(k_Node ak_Node)
            {
                Node = ak_Node;
            }

            public override KeyValuePair<K, V> Current { get { return Node.Pair; } }

            protected override k_Iterator<KeyValuePair<K, V>> Next()
            {
                return new k_NodeIterator(Node.Next);
            }

            protected override bool IsAt(k_Iterator<KeyValuePair<K, V>> ak_Other)
            {
                var lk_Other = ak_Other as k_NodeIterator;
                return lk_Other != null && lk_Other.Node == Node;
            }
        }

        private readonly bool mb_AllowDuplicates;
        private readonly IComparer<K> mk_Comparer = Comparer<K>.Default;
        private readonly k_Node mk_End = new k_Node();
        private int mi_Count;

        public k_Tree(bool ab_AllowDuplicates)
        {
            mb_AllowDuplicates = ab_AllowDuplicates;
            mk_End.Prev = mk_End.Next = mk_End;
        }

        public int Count { get { return mi_Count; } }
        public k_Iterator<KeyValuePair<K, V>> Begin { get { return new k_NodeIterator(mk_End.Next); } }
        public k_Iterator<KeyValuePair<K, V>> End { get { return new k_NodeIterator(mk_End); } }

        /// <summary>
        /// The first pair whose key is not less than the key.
        /// </summary>
        public k_Iterator<KeyValuePair<K, V>> LowerBound(K ak_Key)
        {
            k_Node lk_Node = mk_End.Next;
            while (lk_Node != mk_End && mk_Comparer.Compare(lk_Node.Pair.Key, ak_Key) < 0)
                lk_Node = lk_Node.Next;
            return new k_NodeIterator(lk_Node);
        }

        /// <summary>
        /// The first pair whose key is greater than the key.
        /// </summary>
        public k_Iterator<KeyValuePair<K, V>> UpperBound(K ak_Key)
        {
            k_Node lk_Node = mk_End.Next;
            while (lk_Node != mk_End && mk_Comparer.Compare(lk_Node.Pair.Key, ak_Key) <= 0)
                lk_Node = lk_Node.Next;
            return new k_NodeIterator(lk_Node);
        }

        public void Add(K ak_Key, V ak_Value)
        {
            Add(new KeyValuePair<K, V>(ak_Key, ak_Value));
        }

        public void Add(KeyValuePair<K, V> ak_Pair)
        {
            k_Node lk_Next = ((k_NodeIterator)UpperBound(ak_Pair.Key)).Node;
            if (!mb_AllowDuplicates && lk_Next.Prev != mk_End && mk_Comparer.Compare(lk_Next.Prev.Pair.Key, ak_Pair.Key) == 0)
                throw new ArgumentException("An item with the same key has already been added.");
            k_Node lk_Node = new k_Node { Pair = ak_Pair, Prev = lk_Next.Prev, Next = lk_Next };
            lk_Next.Prev.Next = lk_Node;
            lk_Next.Prev = lk_Node;
            mi_Count++;
        }

        /// <summary>
        /// Takes the pair out; the iterator keeps its link to the pair after it.
        /// </summary>
        public void Erase(k_Iterator<KeyValuePair<K, V>> ak_It)
        {
            k_Node lk_Node = ((k_NodeIterator)ak_It).Node;
            if (lk_Node == mk_End || lk_Node.Prev == null)
                return;
            lk_Node.Prev.Next = lk_Node.Next;
            lk_Node.Next.Prev = lk_Node.Prev;
            lk_Node.Prev = null;
            mi_Count--;
        }

        public void Clear()
        {
            mk_End.Prev = mk_End.Next = mk_End;
            mi_Count = 0;
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            for (var lk_It = Begin; lk_It != End; ++lk_It)
                yield return lk_It.Current;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
