using System.Reflection;
using System.Transactions;

namespace Enterprise.Tests
{
    /// <summary>
    /// Mono 6.8's net.tcp channel factories and listeners open a TransactionScope on the opening
    /// thread that they complete on close but never dispose. From then on Transaction.Current
    /// throws on that thread, and so does every SQLite connection opened there. Tests that open
    /// SQLite call this first, because an earlier test may have left such a thread behind.
    /// </summary>
    internal static class MonoRuntime
    {
        internal static void ClearLeakedAmbientTransaction()
        {
            var field = typeof(Transaction).GetField("ambient", BindingFlags.Static | BindingFlags.NonPublic);
            if (field != null) field.SetValue(null, null);
        }
    }
}
