// Stand-in for Microsoft.Practices.Unity.Utility.Pair of the older Unity, which Unity 5 dropped:
// two values kept together.
namespace Microsoft.Practices.Unity.Utility
{
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; private set; }

        public TSecond Second { get; private set; }
    }
}
