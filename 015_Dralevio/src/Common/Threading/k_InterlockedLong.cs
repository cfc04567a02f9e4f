using System.Threading;

namespace Dralevio.Common.Threading
{
    /// <summary>
    /// A long that threads read and write whole, through Interlocked.
    /// </summary>
    public class k_InterlockedLong
    {
        private long ml_Value;

        public k_InterlockedLong(long al_Value)
        {
            ml_Value = al_Value;
        }

        public long Value
        {
            get { return Interlocked.Read(ref ml_Value); }
            set { Interlocked.Exchange(ref ml_Value, value); }
        }

        public static implicit operator long(k_InterlockedLong ak_Value)
        {
            return ak_Value.Value;
        }

        public static explicit operator k_InterlockedLong(long al_Value)
        {
            return new k_InterlockedLong(al_Value);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
