using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace SessionActivityEvents {
    /// <summary>
    /// Managed view of the COM connection point for session-activity events; subscribing and
    /// unsubscribing go through the provider below.
    /// </summary>
    internal interface _ISessionActivityEvents_Event {
        event SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler OnActivity;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class _ISessionActivityEvents_EventProvider : _ISessionActivityEvents_Event, IDisposable {
        /// <summary>
        /// The argument must implement IConnectionPointContainer or the cast throws here; the
        /// connection point itself is looked up on the first subscription.
        /// </summary>
        internal _ISessionActivityEvents_EventProvider(object ak_ConnectionPointContainer) {
            mk_ConnectionPointContainer = (IConnectionPointContainer)ak_ConnectionPointContainer;
        }
        ~_ISessionActivityEvents_EventProvider() {
            Terminate();
        }
        event SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler _ISessionActivityEvents_Event.OnActivity {
            add {
                SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler k_Handler = value;
                // Locking on this serialises add, remove and Terminate, so the connection point
                // and the sink list change together.
                lock (this) {
                    // The connection point and list are created on first add and dropped again
                    // when the last handler is removed.
                    if (mk_ConnectionPoint == null) {
                        Init();
                    }
                    // Each handler gets its own sink and cookie, so adding the same delegate twice
                    // gives two advisories and two callbacks.
                    _ISessionActivityEvents_SinkHelper k_SinkHelper = new _ISessionActivityEvents_SinkHelper();
                    int dw_Cookie = 0;
                    mk_ConnectionPoint.Advise(k_SinkHelper, out dw_Cookie);
                    k_SinkHelper.mdw_Cookie = dw_Cookie;
                    k_SinkHelper.mk_OnActivityDelegate = k_Handler;
                    mk_EventSinkHelpers.Add(k_SinkHelper);
                }
            }
            remove {
                lock (this) {
                    if ((mk_EventSinkHelpers == null) || (mk_EventSinkHelpers.Count == 0)) {
                        return;
                    }
                    for (int i = 0; i < mk_EventSinkHelpers.Count; i++) {
                        _ISessionActivityEvents_SinkHelper k_SinkHelper = (_ISessionActivityEvents_SinkHelper)mk_EventSinkHelpers[i];
                        if ((k_SinkHelper.mk_OnActivityDelegate != null) && k_SinkHelper.mk_OnActivityDelegate.Equals(value)) {
                            // After RemoveAt the loop still increments i, so an adjacent duplicate
                            // handler is skipped and stays advised.
                            mk_EventSinkHelpers.RemoveAt(i);
                            mk_ConnectionPoint.Unadvise(k_SinkHelper.mdw_Cookie);
                        }
                    }
                    // Once no sink is left, the COM connection point is released so a later add
                    // runs Init again.
                    if (mk_EventSinkHelpers.Count == 0) {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(mk_ConnectionPoint))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_ConnectionPoint);
                        mk_ConnectionPoint = null;
                        mk_EventSinkHelpers = null;
                    }
                }
            }
        }
        public void Dispose() {
            Terminate();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Also runs from the finalizer; every exception is swallowed because there is nothing to
        /// report it to during teardown.
        /// </summary>
        private void Terminate() {
            lock (this) {
                try {
                    // Null checks keep a provider with no subscribers, or one already torn down,
                    // from touching a released connection point.
                    if ((mk_ConnectionPoint != null) && (mk_EventSinkHelpers.Count != 0)) {
                        for (int i = 0; i < mk_EventSinkHelpers.Count; i++) {
                            mk_ConnectionPoint.Unadvise(((_ISessionActivityEvents_SinkHelper)mk_EventSinkHelpers[i]).mdw_Cookie);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_ConnectionPoint);
                        mk_ConnectionPoint = null;
                        mk_EventSinkHelpers = null;
                    }
                } catch {
                }
            }
        }
        private void Init() {
            IConnectionPoint k_ConnectionPoint = null;
            Guid g = new Guid(new byte[] { 16, 62, 166, 87, 97, 46, 43, 65, 148, 162,
                        160, 164, 227, 142, 15, 84 });
            mk_ConnectionPointContainer.FindConnectionPoint(ref g, out k_ConnectionPoint);
            mk_ConnectionPoint = k_ConnectionPoint;
            mk_EventSinkHelpers = new ArrayList();
        }
        private ArrayList mk_EventSinkHelpers;
        private IConnectionPoint mk_ConnectionPoint;
        private IConnectionPointContainer mk_ConnectionPointContainer;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ISessionActivityEvents_SinkHelper : SiteRemoteDllLib._ISessionActivityEvents {
        internal _ISessionActivityEvents_SinkHelper() {
        }
        public void OnActivity(SiteRemoteDllLib.e_SessionActivityEvent ae_Event, System.DateTime ad_UtcTime, ref object ak_Parameters) {
            // A null delegate makes the callback do nothing.
            if (mk_OnActivityDelegate != null) {
                mk_OnActivityDelegate(ae_Event, ad_UtcTime, ref ak_Parameters);
            }
        }
        public int mdw_Cookie;
        public SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler mk_OnActivityDelegate;
    }
}
