using System;
using System.Collections.Generic;

namespace Dralevio.Collections.Generic
{
    /// <summary>
    /// A position in a sorted collection. ++ moves to the next item; iterators are equal when they
    /// stand at the same item, and the end is past the last item.
    /// </summary>
    public abstract class k_Iterator<T>
    {
        public abstract T Current { get; }

        protected abstract k_Iterator<T> Next();

        protected abstract bool IsAt(k_Iterator<T> ak_Other);

        public static k_Iterator<T> operator ++(k_Iterator<T> ak_It)
        {
            return ak_It.Next();
        }

        public static bool operator ==(k_Iterator<T> ak_Left, k_Iterator<T> ak_Right)
        {
            if (ReferenceEquals(ak_Left, null) || ReferenceEquals(ak_Right, null))
                return ReferenceEquals(ak_Left, ak_Right);
            return ak_Left.IsAt(ak_Right);
        }

        public static bool operator !=(k_Iterator<T> ak_Left, k_Iterator<T> ak_Right)
        {
            return !(ak_Left == ak_Right);
        }

        public override bool Equals(object ak_Obj)
        {
            return this == ak_Obj as k_Iterator<T>;
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }

    /// <summary>
    /// A map sorted by key that is walked with iterators from Begin to End.
    /// </summary>
    public interface ISortedMap<TKey, TValue>
    {
        k_Iterator<KeyValuePair<TKey, TValue>> Begin { get; }
        k_Iterator<KeyValuePair<TKey, TValue>> End { get; }
        IEnumerable<TKey> Keys { get; }
        void Add(TKey ak_Key, TValue ak_Value);
        void Add(KeyValuePair<TKey, TValue> ar_Pair);
        /// <summary>
        /// Removes the item the iterator stands at and returns an iterator at the item after it.
        /// The erased iterator still gives its item.
        /// </summary>
        k_Iterator<KeyValuePair<TKey, TValue>> Erase(k_Iterator<KeyValuePair<TKey, TValue>> ak_It);
    }

    /// <summary>
    /// A sorted map kept as a skip list: each node is linked on a random number of levels, so
    /// finding, adding and erasing take logarithmic time on average. Keys are unique.
    /// </summary>
    public class k_SkipList<TKey, TValue> : ISortedMap<TKey, TValue>
    {
        private const int MaxLevel = 24;

        private class k_Node
        {
            public readonly KeyValuePair<TKey, TValue> mr_Pair;
            public readonly k_Node[] mk_Next;

            public k_Node(KeyValuePair<TKey, TValue> ar_Pair, int ai_Levels)
            {
                mr_Pair = ar_Pair;
                mk_Next = new k_Node[ai_Levels];
            }
        }

        private class k_NodeIterator : k_Iterator<KeyValuePair<TKey, TValue>>
        {
            private readonly k_Node mk_Node;

            public k_NodeIterator(k_Node ak_Node)
            {
                mk_Node = ak_Node;
            }

            public override KeyValuePair<TKey, TValue> Current
            {
                get { return mk_Node.mr_Pair; }
            }

            internal k_Node Node
            {
                get { return mk_Node; }
            }

            protected override k_Iterator<KeyValuePair<TKey, TValue>> Next()
            {
                return new k_NodeIterator(mk_Node.mk_Next[0]);
            }

            protected override bool IsAt(k_Iterator<KeyValuePair<TKey, TValue>> ak_Other)
            {
                var lk_Other = ak_Other as k_NodeIterator;
                return lk_Other != null && lk_Other.mk_Node == mk_Node;
            }
        }

        private readonly k_Node mk_Head = new k_Node(default(KeyValuePair<TKey, TValue>), MaxLevel);
        private readonly IComparer<TKey> mk_Comparer;
        private readonly Random mk_Random = new Random();
        private int mi_Levels = 1;

        public k_SkipList() : this(Comparer<TKey>.Default)
        {
        }

        public k_SkipList(IComparer<TKey> ak_Comparer)
        {
            mk_Comparer = ak_Comparer;
        }

        public k_Iterator<KeyValuePair<TKey, TValue>> Begin
        {
            get { return new k_NodeIterator(mk_Head.mk_Next[0]); }
        }

        public k_Iterator<KeyValuePair<TKey, TValue>> End
        {
            get { return new k_NodeIterator(null); }
        }

        public IEnumerable<TKey> Keys
        {
            get
            {
                for (k_Node lk_Node = mk_Head.mk_Next[0]; lk_Node != null; lk_Node = lk_Node.mk_Next[0])
                    yield return lk_Node.mr_Pair.Key;
            }
        }

        public void Add(TKey ak_Key, TValue ak_Value)
        {
            Add(new KeyValuePair<TKey, TValue>(ak_Key, ak_Value));
        }

        public void Add(KeyValuePair<TKey, TValue> ar_Pair)
        {
            k_Node[] lk_Before = FindBefore(ar_Pair.Key);
            k_Node lk_Found = lk_Before[0].mk_Next[0];
            if (lk_Found != null && mk_Comparer.Compare(lk_Found.mr_Pair.Key, ar_Pair.Key) == 0)
                throw new ArgumentException("An item with the same key has already been added.");

            int li_Levels = 1;
            while (li_Levels < MaxLevel && mk_Random.Next(2) == 0)
                li_Levels++;
            for (; mi_Levels < li_Levels; mi_Levels++)
                lk_Before[mi_Levels] = mk_Head;

            var lk_Node = new k_Node(ar_Pair, li_Levels);
            for (int li_Level = 0; li_Level < li_Levels; li_Level++)
            {
                lk_Node.mk_Next[li_Level] = lk_Before[li_Level].mk_Next[li_Level];
                lk_Before[li_Level].mk_Next[li_Level] = lk_Node;
            }
        }

        public k_Iterator<KeyValuePair<TKey, TValue>> Erase(k_Iterator<KeyValuePair<TKey, TValue>> ak_It)
        {
            k_Node lk_Node = ((k_NodeIterator)ak_It).Node;
            k_Node[] lk_Before = FindBefore(lk_Node.mr_Pair.Key);
            for (int li_Level = 0; li_Level < lk_Node.mk_Next.Length; li_Level++)
            {
                if (lk_Before[li_Level].mk_Next[li_Level] == lk_Node)
                    lk_Before[li_Level].mk_Next[li_Level] = lk_Node.mk_Next[li_Level];
            }
            return new k_NodeIterator(lk_Node.mk_Next[0]);
        }

        /// <summary>
        /// The last node before the key on every level in use.
        /// </summary>
        private k_Node[] FindBefore(TKey ak_Key)
        {
            var lk_Before = new k_Node[MaxLevel];
            k_Node lk_Node = mk_Head;
            for (int li_Level = mi_Levels - 1; li_Level >= 0; li_Level--)
            {
                while (lk_Node.mk_Next[li_Level] != null && mk_Comparer.Compare(lk_Node.mk_Next[li_Level].mr_Pair.Key, ak_Key) < 0)
                    lk_Node = lk_Node.mk_Next[li_Level];
                lk_Before[li_Level] = lk_Node;
            }
            return lk_Before;
        }
    }
}
