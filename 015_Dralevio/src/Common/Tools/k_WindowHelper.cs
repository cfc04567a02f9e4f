/*
 * Thin wrappers over User32 for finding, activating, moving, sizing and z-ordering top-level
 * windows, plus a lookup of the first top-level window owned by a process through EnumWindows.
 */
using System;
using System.ComponentModel;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Tools
{
	public class k_WindowHelper
	{
        /// <summary>
        /// If no window has that title the handle is zero, activation fails and the discarded
        /// result hides it.
        /// </summary>
        public static void ActivateWindow(string windowName)
        {
            IntPtr hWnd = FindWindow(null, windowName);
            ActivateWindowByHandle(hWnd);
        }

        /// <summary>
        /// A minimized window is restored, maximized if it was maximized before minimizing, and the
        /// method then returns ShowWindow's result without calling SetForegroundWindow; otherwise
        /// it only brings the window forward.
        /// </summary>
        public static bool ActivateWindowByHandle(IntPtr ar_Wnd)
        {
            User32Lib.ManagedWindowPlacement placement = new User32Lib.ManagedWindowPlacement();
            if(!User32Lib.GetWindowPlacement(ar_Wnd, placement))
            {
                return false;
            }

            if(placement.showCmd == User32Lib.SW_SHOWMINIMIZED)
            {
                int cmd = placement.flags == User32Lib.WPF_RESTORETOMAXIMIZED ? User32Lib.SW_SHOWMAXIMIZED : User32Lib.SW_NORMAL;
                return User32Lib.ShowWindow(ar_Wnd, cmd);
            }

            return User32Lib.SetForegroundWindow(ar_Wnd);
        }

        public static IntPtr FindWindow(string windowClass, string windowName)
        {
            return User32Lib.FindWindow(windowClass, windowName);
        }

        public static bool SetWindowPosition(IntPtr hWnd, int ai_X, int ai_Y)
        {
            // IgnoreSize makes the 10 by 10 size ignored and NoZorder the zero insert-after
            // handle, so only the position changes.
            return User32Lib.SetWindowPos(hWnd, IntPtr.Zero, ai_X, ai_Y, 10, 10, 
                (uint) (User32Lib.WindowPosFlags.IgnoreSize |
                User32Lib.WindowPosFlags.NoZorder));
        }

        /// <summary>
        /// Takes height before width but passes them to SetWindowPos as width then height;
        /// IgnoreMove makes the zero coordinates ignored.
        /// </summary>
        public static bool SetWindowSize(IntPtr hWnd, int ai_Height, int ai_Width)
        {
            return User32Lib.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, ai_Width, ai_Height,
                (uint) (User32Lib.WindowPosFlags.IgnoreMove |
                User32Lib.WindowPosFlags.NoZorder));
        }

        public static bool SetWindowTopMost(IntPtr ar_Wnd, bool ab_TopMost)
        {
            // Move and size are ignored, so only the move into or out of the topmost band applies.
            return User32Lib.SetWindowPos(ar_Wnd, ab_TopMost ? User32Lib.HWND_TOPMOST : User32Lib.HWND_NOTOPMOST, 0, 0, 0, 0,
                (uint) (User32Lib.WindowPosFlags.IgnoreMove |
                User32Lib.WindowPosFlags.IgnoreSize));
        }

        internal class ProcessWindowFinder
        {
            public int processId;
            public IntPtr wnd;

            /// <summary>
            /// Returning false stops EnumWindows at the first window whose process matches, leaving
            /// its handle in wnd.
            /// </summary>
            private bool EnumWindowsCallback(IntPtr hwnd, IntPtr extraParameter)
            {
                int wndPid;
                User32Lib.GetWindowThreadProcessId(hwnd, out wndPid);
                if (processId == wndPid)
                {
                    wnd = hwnd;
                    return false;
                }
                return true;
            }

            /// <summary>
            /// EnumWindows returns false both on failure and when the callback stops it, so a found
            /// handle counts as success too. With no match the enumeration completes, Find returns
            /// true and wnd stays zero.
            /// </summary>
            public bool Find()
            {
                return User32Lib.EnumWindows(EnumWindowsCallback, IntPtr.Zero) || wnd != IntPtr.Zero;
            }
        }

        public static bool GetWindowThreadProcessId(IntPtr hwnd, out Int32 processId)
        {
            int threadID = User32Lib.GetWindowThreadProcessId(hwnd, out processId);
            return threadID != 0;
        }

        /// <summary>
        /// Returns IntPtr.Zero when the process has no top-level window; Win32Exception, built from
        /// the last Win32 error, is thrown only when enumeration itself fails.
        /// </summary>
        public static IntPtr GetProcessWindowHandle(Int32 processId)
        {
            ProcessWindowFinder finder = new ProcessWindowFinder();
            finder.processId = processId;
            if (!finder.Find())
            {
                throw new Win32Exception();
            }
            return finder.wnd;
        }
	}
}
