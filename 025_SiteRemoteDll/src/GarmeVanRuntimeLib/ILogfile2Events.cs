/*
 * Connects a COM source's message event to .NET delegates. The provider holds the source's
 * IConnectionPointContainer and looks up the connection point only when the first handler is
 * added. Each added handler gets its own sink helper, which is advised on that point so the source
 * calls the helper's OnMessage, and the helper passes the call on to the handler. Each helper
 * keeps the cookie from Advise so it can later be unadvised. Removing the last handler, Dispose or
 * the finalizer unadvises the helpers, releases the point and drops the list, so a later add
 * starts over with Init.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace GarmeVanRuntimeLib {
    // _ILogfile2Events_Event is the public one in Interop.GarmeVancore.cs.
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class _ILogfile2Events_EventProvider : _ILogfile2Events_Event, IDisposable {
        /// <summary>
        /// The cast throws InvalidCastException if the object is not a connection point container;
        /// no connection point is looked up here.
        /// </summary>
        internal _ILogfile2Events_EventProvider(object ak_ConnectionPointContainer) {
            mk_ConnectionPointContainer = (IConnectionPointContainer)ak_ConnectionPointContainer;
        }
        /// <summary>
        /// Runs Terminate when Dispose was not called.
        /// </summary>
        ~_ILogfile2Events_EventProvider() {
            Terminate();
        }
        /// <summary>
        /// Add and remove both lock on this, as Terminate does, so the helper list and the
        /// connection point are only changed under that lock.
        /// </summary>
        event GarmeVanRuntimeLib._ILogfile2Events_OnMessageEventHandler _ILogfile2Events_Event.OnMessage {
            add {
                GarmeVanRuntimeLib._ILogfile2Events_OnMessageEventHandler k_Handler = value;
                lock (this) {
                    // The point is null before the first add and after teardown, so Init runs
                    // again then.
                    if (mk_ConnectionPoint == null) {
                        Init();
                    }
                    _ILogfile2Events_SinkHelper k_SinkHelper = new _ILogfile2Events_SinkHelper();
                    int dw_Cookie = 0;
                    // Advise hands back a cookie that names this subscription; Unadvise needs that
                    // cookie later.
                    mk_ConnectionPoint.Advise(k_SinkHelper, out dw_Cookie);
                    k_SinkHelper.mdw_Cookie = dw_Cookie;
                    k_SinkHelper.mk_OnMessageDelegate = k_Handler;
                    // The list keeps the helper reachable and is where remove and Terminate find
                    // the cookies.
                    mk_EventSinkHelpers.Add(k_SinkHelper);
                }
            }
            remove {
                lock (this) {
                    // A remove before any add, or after teardown, does nothing.
                    if ((mk_EventSinkHelpers == null) || (mk_EventSinkHelpers.Count == 0)) {
                        return;
                    }
                    for (int i = 0; i < mk_EventSinkHelpers.Count; i++) {
                        _ILogfile2Events_SinkHelper k_SinkHelper = (_ILogfile2Events_SinkHelper)mk_EventSinkHelpers[i];
                        // Handlers are matched by delegate equality, meaning the same method on
                        // the same target.
                        if ((k_SinkHelper.mk_OnMessageDelegate != null) && k_SinkHelper.mk_OnMessageDelegate.Equals(value)) {
                            mk_EventSinkHelpers.RemoveAt(i);
                            mk_ConnectionPoint.Unadvise(k_SinkHelper.mdw_Cookie);
                        }
                    }
                    // Once the last helper is gone, the point is released and both fields go null
                    // together, which lets a later add run Init.
                    if (mk_EventSinkHelpers.Count == 0) {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(mk_ConnectionPoint))
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_ConnectionPoint);
                        mk_ConnectionPoint = null;
                        mk_EventSinkHelpers = null;
                    }
                }
            }
        }
        /// <summary>
        /// SuppressFinalize stops the finalizer from running Terminate a second time.
        /// </summary>
        public void Dispose() {
            Terminate();
            GC.SuppressFinalize(this);
        }
        private void Terminate() {
            lock (this) {
                try {
                    // Both fields are nulled together, so when the point is non-null the list is
                    // too, and the Count check is reached only then.
                    if ((mk_ConnectionPoint != null) && (mk_EventSinkHelpers.Count != 0)) {
                        for (int i = 0; i < mk_EventSinkHelpers.Count; i++) {
                            mk_ConnectionPoint.Unadvise(((_ILogfile2Events_SinkHelper)mk_EventSinkHelpers[i]).mdw_Cookie);
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_ConnectionPoint);
                        mk_ConnectionPoint = null;
                        mk_EventSinkHelpers = null;
                    }
                } catch {
                }
            }
        }
        /// <summary>
        /// The GUID built from the bytes names the outgoing interface whose connection point is
        /// requested from the container.
        /// </summary>
        private void Init() {
            IConnectionPoint k_ConnectionPoint = null;
            Guid g = new Guid(new byte[] { 72, 53, 13, 229, 178, 32, 79, 77, 178, 20,
                        147, 85, 170, 59, 45, 213 });
            mk_ConnectionPointContainer.FindConnectionPoint(ref g, out k_ConnectionPoint);
            mk_ConnectionPoint = k_ConnectionPoint;
            mk_EventSinkHelpers = new ArrayList();
        }
        private ArrayList mk_EventSinkHelpers;
        private IConnectionPoint mk_ConnectionPoint;
        private IConnectionPointContainer mk_ConnectionPointContainer;
    }
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ILogfile2Events_SinkHelper : _ILogfile2Events {
        internal _ILogfile2Events_SinkHelper() {
        }
        /// <summary>
        /// Called by the COM source. The ref parameter is passed through, so a value the handler
        /// assigns to it goes back to the source. A helper with no delegate ignores the call.
        /// </summary>
        public void OnMessage(int al_SequenceNo, System.DateTime ar_LocalTime, short aw_UtcOffset, short aw_Type, short aw_Level, string as_Facility, string as_Text, ref object ak_Parameters) {
            if (mk_OnMessageDelegate != null) {
                mk_OnMessageDelegate(al_SequenceNo, ar_LocalTime, aw_UtcOffset, aw_Type, aw_Level, as_Facility, as_Text, ref ak_Parameters);
            }
        }
        /// <summary>
        /// Cookie from Advise, used by remove and Terminate.
        /// </summary>
        public int mdw_Cookie;
        public GarmeVanRuntimeLib._ILogfile2Events_OnMessageEventHandler mk_OnMessageDelegate;
    }
}
