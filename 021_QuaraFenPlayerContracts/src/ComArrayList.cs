/*
 * Wraps ArrayList with method-style Item and SetItem access and a lowercase length, for callers
 * that cannot use the C# indexer.
 */
using System.Collections;

namespace QuaraFen.Player.Contracts
{
    public class ComArrayList : ArrayList
    {
        public virtual object Item(int index)
        {
            return this[index];
        }

        public virtual void SetItem(int index, object value)
        {
            this[index] = value;
        }

        public int length
        {
            get { return this.Count; }
        }
    }
}
