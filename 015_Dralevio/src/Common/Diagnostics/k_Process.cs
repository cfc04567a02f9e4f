using System;
using System.Diagnostics;
using System.Threading;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Diagnostics
{
    /// <summary>
    /// Starts programs visibly in a terminal session and handles their main windows.
    /// </summary>
    public static class k_Process
    {
        /// <summary>
        /// Starts the program in the given session; only the caller's own session is supported.
        /// </summary>
        public static Process StartVisibleInSession(int ai_SessionId, ProcessStartInfo ak_StartInfo)
        {
            if (ai_SessionId != Process.GetCurrentProcess().SessionId)
                throw new NotSupportedException("Starting a program in another session (" + ai_SessionId + ") is not supported.");
            ak_StartInfo.UseShellExecute = false;
            return Process.Start(ak_StartInfo);
        }

        public static Process StartVisibleAsSystemInSession(int ai_SessionId, ProcessStartInfo ak_StartInfo)
        {
            return StartVisibleInSession(ai_SessionId, ak_StartInfo);
        }

        /// <summary>
        /// Waits until the process shows a main window or the time is over.
        /// </summary>
        public static bool WaitForMainWindow(Process ak_Process, DateTime ar_UtcEndTime)
        {
            while (true)
            {
                ak_Process.Refresh();
                if (ak_Process.HasExited)
                    return false;
                if (ak_Process.MainWindowHandle != IntPtr.Zero)
                    return true;
                if (DateTime.UtcNow >= ar_UtcEndTime)
                    return false;
                Thread.Sleep(100);
            }
        }

        public static bool SetMainWindowTopMost(Process ak_Process)
        {
            // 0x0001 SWP_NOSIZE | 0x0002 SWP_NOMOVE
            return User32Lib.SetWindowPos(ak_Process.MainWindowHandle, User32Lib.HWND_TOPMOST, 0, 0, 0, 0, 0x0003);
        }
    }
}
