/*
 * Runs a background thread that owns a hidden, zero-sized popup window and pumps its message
 * queue, so that window messages it receives, such as those broadcast to top-level windows, reach
 * registered handlers. StartMonitoring creates the thread and waits for window setup,
 * StopMonitoring posts WM_QUIT and joins it, and the thread destroys the window on its way out.
 * WindowProc reads the handler array on each message, and registration replaces that array
 * atomically, so handlers can change from any thread while the loop runs. Asynchronous handlers
 * are posted to the context captured by the latest StartMonitoring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Dralevio.Common.Collections.Generic;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Diagnostics
{
    internal static class k_SystemMessages
    {
        /// <summary>
        /// Shared class template in which only lpszClassName changes between registration attempts;
        /// a WNDCLASS background given as a system color index must be the index plus one, hence
        /// COLOR_WINDOW + 1.
        /// </summary>
        private static readonly User32Lib.WNDCLASS WndClass = new User32Lib.WNDCLASS
        {
            hbrBackground = (IntPtr) (User32Lib.SysColor.COLOR_WINDOW + 1),
            lpfnWndProc = WindowProc,
        };

        private static IntPtr _window;
        private static Thread _thread; // not async local, we need common one
        /// <summary>
        /// Starts empty rather than null so WindowProc can enumerate it before any handler is
        /// registered.
        /// </summary>
        private static HandlerInfo[] _handlerInfos = new HandlerInfo[0];
        private static SynchronizationContext _context;

        /// <summary>
        /// Mixes the AppDomain hash and the tick count so separate AppDomains and repeated starts
        /// get distinct class names.
        /// </summary>
        private static string GenerateBroadcastClassName()
        {
            return "PCL.Net-BroadcastEventWindow.3.0." +
                   AppDomain.CurrentDomain.GetHashCode() + "." +
                   Environment.TickCount;
        }

        private static IntPtr WindowProc(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam)
        {
            IntPtr result = IntPtr.Zero;
            // Read once so the whole message is handled against one snapshot, even if a
            // registration swaps the array meanwhile.
            HandlerInfo[] infos = _handlerInfos;

            // Any stops at the first matching handler that returns true; its result is returned
            // and DefWindowProc is skipped. Asynchronous handlers return false here, so later
            // handlers still run.
            if (infos.Any(info => info.MessageId == msg &&
                                  info.Process(wParam, lParam, ref result)))
                return result;

            return User32Lib.DefWindowProc(hWnd, msg, wParam, lParam);
        }

        private static IntPtr CreateBroadcastWindow()
        {
            short atom;
            do
            {
                // On ERROR_CLASS_ALREADY_EXISTS a new name is tried; since it changes only with
                // the tick count, retries within one tick repeat the name until the counter moves.
                WndClass.lpszClassName = GenerateBroadcastClassName();
                atom = User32Lib.RegisterClass(WndClass);
            } while (atom == 0 &&
                     Kernel32Lib.GetLastError() == Win32LastError.ERROR_CLASS_ALREADY_EXISTS);

            // Any other registration failure yields IntPtr.Zero, and the thread then skips the
            // message loop.
            if (atom == 0)
                return IntPtr.Zero;

            return User32Lib.CreateWindowEx(0,
                WndClass.lpszClassName, WndClass.lpszClassName, unchecked((int) User32Lib.WindowStyles.WS_POPUP),
                0, 0, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, null);
        }

        private static void InitThreadProc()
        {
            // Runs on the monitoring thread, so the window's messages are queued to that thread,
            // where RunThreadProc must pump them.
            _window = CreateBroadcastWindow();
        }

        private static void RunThreadProc()
        {
            User32Lib.MSG msg;
            msg = default(User32Lib.MSG);

            // GetMessage returns 0 once it retrieves the WM_QUIT posted by StopMonitoring, ending
            // the loop.
            while (User32Lib.GetMessage(ref msg, IntPtr.Zero, 0, 0) != 0)
            {
                if (msg.message == (int) WM.WM_QUIT)
                    return; // extra check

                User32Lib.TranslateMessage(ref msg);
                User32Lib.DispatchMessage(ref msg);
            }
        }

        private static void TermThreadProc()
        {
            IntPtr wnd = _window;
            _window = IntPtr.Zero;

            // A class can only be unregistered after its window is gone, so that step runs only
            // when DestroyWindow succeeds.
            if (User32Lib.DestroyWindow(wnd))
                User32Lib.UnregisterClass(WndClass.lpszClassName, IntPtr.Zero);
            else if (Kernel32Lib.GetLastError() != Win32LastError.ERROR_INVALID_PARAMETER)
                // last chance to stop it, will be destroyed after thread stopping
                User32Lib.PostMessage(wnd, (int) WM.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        public static bool IsMonitoring
        {
            get
            {
                Thread thread = _thread;
                return thread != null && thread.IsAlive;
            }
        }

        /// <summary>
        /// Returns true at once if a monitoring thread is alive, otherwise true only if the new
        /// thread finished setup within timeout. The event is set whether or not the window was
        /// created, so true does not prove the window exists.
        /// </summary>
        public static bool StartMonitoring(TimeSpan timeout)
        {
            Thread thread = _thread;
            if (thread != null && thread.IsAlive)
                return true;

            using (var threadStartedEvent = new ManualResetEvent(false))
            {
                _thread = new Thread(() =>
                    {
                        InitThreadProc();
                        // After a timeout the using block has disposed the event, so a late Set
                        // throws ObjectDisposedException, which is ignored.
                        try { threadStartedEvent.Set(); } catch (ObjectDisposedException) { }
                        if (_window != IntPtr.Zero)
                            RunThreadProc();
                        TermThreadProc();
                    })
                    {
                        IsBackground = true,
                        Name = "PCL SystemMessages loop"
                    };
                // Captured before the thread starts so the first asynchronous message finds it;
                // with no current context AsyncOperationManager supplies a default one that posts
                // to the thread pool.
                _context = AsyncOperationManager.SynchronizationContext;
                _thread.Start();

                return threadStartedEvent.WaitOne(timeout);
            }
        }

        public static bool StopMonitoring(TimeSpan timeout)
        {
            Thread thread = _thread;
            if (thread == null || !thread.IsAlive)
                return true;
            // Cleared before the post, so a later StartMonitoring creates a fresh thread whatever
            // happens here.
            _thread = null;
            // If the post fails, for example when _window is zero, false is returned without
            // waiting for the thread.
            if (!User32Lib.PostMessage(_window, (int) WM.WM_QUIT, IntPtr.Zero, IntPtr.Zero))
                return false;
            return thread.Join(timeout);
        }

        private struct HandlerInfo
        {
            public readonly int MessageId;
            public readonly SystemMessageHandler Handler;
            public readonly bool IsAsync;

            public HandlerInfo(int messageId, SystemMessageHandler handler, bool isAsync)
            {
                MessageId = messageId;
                Handler = handler;
                IsAsync = isAsync;
            }

            private void Callback(object keyValuePairObj)
            {
                IntPtr result = IntPtr.Zero;
                var kvp = (KeyValuePair<IntPtr, IntPtr>) keyValuePairObj;
                Handler(kvp.Key, kvp.Value, ref result);
            }

            /// <summary>
            /// Synchronous handlers run inline and may set result and claim the message by
            /// returning true; asynchronous ones get wParam and lParam boxed in a KeyValuePair and
            /// posted, and false lets dispatch continue.
            /// </summary>
            public bool Process(IntPtr wParam, IntPtr lParam, ref IntPtr result)
            {
                if (!IsAsync)
                    return Handler(wParam, lParam, ref result);

                _context.Post(Callback, new KeyValuePair<IntPtr, IntPtr>(wParam, lParam));
                return false;
            }
        }

        /// <summary>
        /// Builds the updated array from a snapshot and publishes it only if no other thread
        /// replaced the field meanwhile, otherwise retries with the fresh array.
        /// </summary>
        public static void RegisterHandler(int messageId, SystemMessageHandler handler, bool isAsync)
        {
            var info = new HandlerInfo(messageId, handler, isAsync);
            HandlerInfo[] old, update;
            do
            {
                old = _handlerInfos;
                update = old.Add(info);
            } while (Interlocked.CompareExchange(ref _handlerInfos, update, old) != old);
        }

        public static void RegisterSyncHandler(int messageId, SystemMessageHandler syncHandler)
        {
            RegisterHandler(messageId, syncHandler, false);
        }

        /// <summary>
        /// The wrapper is a new delegate, so UnregisterHandler with the original Action cannot
        /// match it; use UnregisterAllHandlers or an extMatch predicate.
        /// </summary>
        public static void RegisterAsyncHandler(int messageId, Action<IntPtr, IntPtr> asyncHandler)
        {
            SystemMessageHandler syncHandler = (IntPtr wParam, IntPtr lParam, ref IntPtr result) =>
            {
                asyncHandler(wParam, lParam);
                return false;
            };

            RegisterHandler(messageId, syncHandler, true);
        }

        public static void RegisterAsyncHandler(int messageId, Action asyncHandler)
        {
            SystemMessageHandler syncHandler = (IntPtr wParam, IntPtr lParam, ref IntPtr result) =>
            {
                asyncHandler();
                return false;
            };

            RegisterHandler(messageId, syncHandler, true);
        }

        /// <summary>
        /// Same compare-and-swap retry as RegisterHandler, removing every matching entry.
        /// </summary>
        private static void UnregisterHandlers(Predicate<HandlerInfo> match)
        {
            HandlerInfo[] read, update;
            do
            {
                read = _handlerInfos;
                update = read.RemoveAll(match);
            } while (Interlocked.CompareExchange(ref _handlerInfos, update, read) != read);
        }

        public static void UnregisterHandlers(int messageId,
            Func<SystemMessageHandler, bool, bool> extMatch)
        {
            UnregisterHandlers(info => info.MessageId == messageId
                                       && extMatch(info.Handler, info.IsAsync));
        }

        /// <summary>
        /// Matches by delegate equality, so the registered target and method are needed.
        /// </summary>
        public static void UnregisterHandler(int messageId, SystemMessageHandler handler)
        {
            UnregisterHandlers(info => info.MessageId == messageId
                                       && info.Handler == handler);
        }

        public static void UnregisterAllHandlers(int messageId)
        {
            UnregisterHandlers(info => info.MessageId == messageId);
        }
    }
}
