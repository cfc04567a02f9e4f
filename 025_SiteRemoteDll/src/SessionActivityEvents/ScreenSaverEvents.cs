using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace ScreenSaverEvents {
    /// <summary>
    /// Managed view of the kiosk's screen-saver events (GarmeVanRuntimeLib._IScreenSaverEvents),
    /// built like the session-activity provider beside it; SiteRemote subscribes through it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IScreenSaverEvents_OnScreenSaverBeginEventHandler();
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _IScreenSaverEvents_OnScreenSaverEndEventHandler();
    public interface _IScreenSaverEvents_Event {
        event _IScreenSaverEvents_OnScreenSaverBeginEventHandler OnScreenSaverBegin;
        event _IScreenSaverEvents_OnScreenSaverEndEventHandler OnScreenSaverEnd;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class _IScreenSaverEvents_EventProvider : _IScreenSaverEvents_Event, IDisposable {
        /// <summary>
        /// The cast throws InvalidCastException when the object does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _IScreenSaverEvents_EventProvider(object ak_ConnectionPointContainer) {
            mk_ConnectionPointContainer = (IConnectionPointContainer)ak_ConnectionPointContainer;
        }
        event _IScreenSaverEvents_OnScreenSaverBeginEventHandler _IScreenSaverEvents_Event.OnScreenSaverBegin {
            // Each subscription gets its own sink and Advise cookie, and a sink carries only the
            // one delegate it was made for.
            add { Add(new _IScreenSaverEvents_SinkHelper { mk_OnBeginDelegate = value }); }
            remove { Remove(value); }
        }
        event _IScreenSaverEvents_OnScreenSaverEndEventHandler _IScreenSaverEvents_Event.OnScreenSaverEnd {
            add { Add(new _IScreenSaverEvents_SinkHelper { mk_OnEndDelegate = value }); }
            remove { Remove(value); }
        }
        private void Add(_IScreenSaverEvents_SinkHelper ak_SinkHelper) {
            lock (this) {
                // The connection point is looked up on the first subscription. Dispose resets it
                // to null, so a later Add looks it up again.
                if (mk_ConnectionPoint == null) {
                    Guid g = typeof(GarmeVanRuntimeLib._IScreenSaverEvents).GUID;
                    mk_ConnectionPointContainer.FindConnectionPoint(ref g, out mk_ConnectionPoint);
                    mk_EventSinkHelpers = new ArrayList();
                }
                // Advise runs before the sink is listed, so a sink whose Advise throws is never
                // listed or unadvised.
                mk_ConnectionPoint.Advise(ak_SinkHelper, out ak_SinkHelper.mdw_Cookie);
                mk_EventSinkHelpers.Add(ak_SinkHelper);
            }
        }
        private void Remove(Delegate ak_Handler) {
            lock (this) {
                // Nothing was ever subscribed, or the provider was disposed: removing does
                // nothing.
                if (mk_EventSinkHelpers == null)
                    return;
                foreach (_IScreenSaverEvents_SinkHelper k_SinkHelper in mk_EventSinkHelpers) {
                    // Handlers match by delegate equality and only the first matching sink goes,
                    // so a handler added twice needs two removes. The break is required because
                    // the list was just changed; going on enumerating it would throw.
                    if (ak_Handler.Equals(k_SinkHelper.mk_OnBeginDelegate) || ak_Handler.Equals(k_SinkHelper.mk_OnEndDelegate)) {
                        mk_EventSinkHelpers.Remove(k_SinkHelper);
                        mk_ConnectionPoint.Unadvise(k_SinkHelper.mdw_Cookie);
                        break;
                    }
                }
            }
        }
        public void Dispose() {
            lock (this) {
                // Unadvises every remaining sink, then drops the list and the connection point.
                if (mk_EventSinkHelpers != null)
                    foreach (_IScreenSaverEvents_SinkHelper k_SinkHelper in mk_EventSinkHelpers)
                        mk_ConnectionPoint.Unadvise(k_SinkHelper.mdw_Cookie);
                mk_EventSinkHelpers = null;
                mk_ConnectionPoint = null;
            }
        }
        private ArrayList mk_EventSinkHelpers;
        private IConnectionPoint mk_ConnectionPoint;
        private IConnectionPointContainer mk_ConnectionPointContainer;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IScreenSaverEvents_SinkHelper : GarmeVanRuntimeLib._IScreenSaverEvents {
        /// <summary>
        /// A sink made for OnScreenSaverEnd has no Begin delegate, so both callbacks check for
        /// null.
        /// </summary>
        public void OnScreenSaverBegin() {
            if (mk_OnBeginDelegate != null)
                mk_OnBeginDelegate();
        }
        public void OnScreenSaverEnd() {
            if (mk_OnEndDelegate != null)
                mk_OnEndDelegate();
        }
        public int mdw_Cookie;
        public _IScreenSaverEvents_OnScreenSaverBeginEventHandler mk_OnBeginDelegate;
        public _IScreenSaverEvents_OnScreenSaverEndEventHandler mk_OnEndDelegate;
    }
}
