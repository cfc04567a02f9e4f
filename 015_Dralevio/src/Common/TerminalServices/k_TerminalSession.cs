using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Dralevio.Common.TerminalServices
{
    /// <summary>
    /// Connection state of a terminal session (the order of WTS_CONNECTSTATE_CLASS).
    /// </summary>
    public enum e_SessionConnectionState
    {
        Active, Connected, ConnectQuery, Shadow, Disconnected, Idle, Listen, Reset, Down, Init
    }

    /// <summary>
    /// A terminal session. On Windows the physical console's session comes from the terminal
    /// services; elsewhere there are no terminal services and the current session is the console.
    /// </summary>
    public class k_TerminalSession
    {
        public int Id { get; private set; }
        public e_SessionConnectionState State { get; private set; }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static int GetIdForPhysicalConsole()
        {
            return IsWindows ? (int)WTSGetActiveConsoleSessionId() : Process.GetCurrentProcess().SessionId;
        }

        public static k_TerminalSession GetForPhysicalConsole()
        {
            k_TerminalSession lk_Session = new k_TerminalSession { Id = GetIdForPhysicalConsole() };
            if (!IsWindows)
                return lk_Session;
            IntPtr lk_Buffer;
            int li_Bytes;
            // 8 is WTSConnectState; the answer is one WTS_CONNECTSTATE_CLASS value.
            if (!WTSQuerySessionInformation(IntPtr.Zero, lk_Session.Id, 8, out lk_Buffer, out li_Bytes))
                throw new System.ComponentModel.Win32Exception();
            lk_Session.State = (e_SessionConnectionState)Marshal.ReadInt32(lk_Buffer);
            WTSFreeMemory(lk_Buffer);
            return lk_Session;
        }

        [DllImport("kernel32.dll")]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, int infoClass, out IntPtr ppBuffer, out int pBytesReturned);

        [DllImport("wtsapi32.dll")]
        private static extern void WTSFreeMemory(IntPtr pMemory);
    }
}
