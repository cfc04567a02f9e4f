/*
 * Dictionary whose indexer adds a new U for a missing key on read and stores a new U instead of
 * null on write. It hides the base indexer, so Dictionary-typed references keep plain behavior.
 */
using System.Collections.Generic;

namespace RenmeVan.Data
{
    public class SelfExpandingDictionary<T, U> : Dictionary<T, U> where U : new()
    {
        public new U this[T key]
        {
            get
            {
                if (!base.ContainsKey(key))
                {
                    base.Add(key, new U());
                }
                return base[key];
            }
            set
            {
                base[key] = value != null ? value : new U();
            }
        }
    }
}
