using System;
using System.Threading;

namespace Dralevio.Common
{
    /// <summary>
    /// Holds a reader lock for the scope of a using block.
    /// </summary>
    public struct r_ReaderLock : IDisposable
    {
        private readonly ReaderWriterLock mk_Lock;

        public r_ReaderLock(ReaderWriterLock ak_Lock) : this(ak_Lock, Timeout.Infinite)
        {
        }

        public r_ReaderLock(ReaderWriterLock ak_Lock, int ai_TimeoutMs)
        {
            mk_Lock = ak_Lock;
            mk_Lock.AcquireReaderLock(ai_TimeoutMs);
        }

        public void Dispose()
        {
            mk_Lock.ReleaseReaderLock();
        }
    }

    /// <summary>
    /// Holds a writer lock for the scope of a using block. A thread that holds a reader lock is
    /// upgraded and goes back to its reader lock at the end.
    /// </summary>
    public struct r_WriterLock : IDisposable
    {
        private readonly ReaderWriterLock mk_Lock;
        private readonly bool mb_Upgraded;
        private LockCookie mr_Cookie;

        public r_WriterLock(ReaderWriterLock ak_Lock) : this(ak_Lock, Timeout.Infinite)
        {
        }

        public r_WriterLock(ReaderWriterLock ak_Lock, int ai_TimeoutMs)
        {
            mk_Lock = ak_Lock;
            mb_Upgraded = ak_Lock.IsReaderLockHeld && !ak_Lock.IsWriterLockHeld;
            mr_Cookie = default(LockCookie);
            if (mb_Upgraded)
                mr_Cookie = ak_Lock.UpgradeToWriterLock(ai_TimeoutMs);
            else
                ak_Lock.AcquireWriterLock(ai_TimeoutMs);
        }

        public void Dispose()
        {
            if (mb_Upgraded)
                mk_Lock.DowngradeFromWriterLock(ref mr_Cookie);
            else
                mk_Lock.ReleaseWriterLock();
        }
    }
}
