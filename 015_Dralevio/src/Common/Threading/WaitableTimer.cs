using System;
using System.ComponentModel;
using System.Threading;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Threading
{
    /// <summary>
    /// A named Win32 waitable timer that can wake the computer. Windows only.
    /// </summary>
    public class WaitableTimer : WaitHandle
    {
        /// <summary>
        /// A one-time timer stays signalled once it is due; a periodic one resets with each wait.
        /// </summary>
        public WaitableTimer(string as_Name, bool ab_OneTime)
        {
            SafeWaitHandle = Kernel32Lib.CreateWaitableTimer(IntPtr.Zero, ab_OneTime, as_Name);
            if (SafeWaitHandle.IsInvalid)
                throw new Win32Exception();
        }

        /// <summary>
        /// Sets the timer to the UTC due time and the period (zero for once); with ab_Resume it
        /// wakes the computer from suspend. The completion routine and its argument are not
        /// supported and must be null.
        /// </summary>
        public void Start(Delegate ak_CompletionRoutine, object ak_Argument, DateTime ar_DueTimeUtc, TimeSpan ar_Period, bool ab_Resume)
        {
            if (ak_CompletionRoutine != null || ak_Argument != null)
                throw new NotSupportedException("Completion routines are not supported.");
            long ll_DueTime = ar_DueTimeUtc.ToFileTimeUtc();
            if (!Kernel32Lib.SetWaitableTimer(SafeWaitHandle, ref ll_DueTime, (int)ar_Period.TotalMilliseconds, IntPtr.Zero, IntPtr.Zero, ab_Resume))
                throw new Win32Exception();
        }
    }
}
