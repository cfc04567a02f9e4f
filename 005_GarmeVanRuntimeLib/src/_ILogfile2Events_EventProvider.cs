/*
 * Connects managed OnMessage handlers to the events of a COM object. The first add looks up the
 * connection point in the container given to the constructor. Each handler then gets its own sink
 * helper, advised on that point and kept in a list with its cookie. Removing a handler unadvises
 * its sink, and removing the last one releases the point so the next add starts over; all changes
 * run under a lock on the provider.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using GarmeVanRuntimeLib;

namespace GarmeVanRuntimeLib {
	internal sealed class _ILogfile2Events_EventProvider : _ILogfile2Events_Event, IDisposable {
		/// <summary>
		/// Held from construction and used only by Init.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init() {
			IConnectionPoint retVal;
			// IID of the event interface whose connection point is looked up.
			Guid tmp = new Guid(new byte[] { 72, 53, 13, 229, 178, 32, 79, 77, 178, 20, 147, 85, 170, 59, 45, 213 });
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out retVal);
			this.m_ConnectionPoint = (IConnectionPoint)retVal;
			this.m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Adding the same delegate twice advises two separate sinks.
		/// </summary>
		public void add_OnMessage(_ILogfile2Events_OnMessageEventHandler value) {
			Monitor.Enter(this);
			try {
				if (this.m_ConnectionPoint == null) {
					this.Init();
				}
				_ILogfile2Events_SinkHelper sinkHelper = new _ILogfile2Events_SinkHelper();
				int cookie = 0;
				// Advise registers the sink and returns the cookie needed later to unadvise it; if
				// it throws, the sink never enters the list.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnMessageDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			} finally {
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Only the first sink whose delegate equals value is removed; an unknown handler, or a
		/// provider with no sinks, is a no-op.
		/// </summary>
		public void remove_OnMessage(_ILogfile2Events_OnMessageEventHandler value) {
			Monitor.Enter(this);
			try {
				if (this.m_aEventSinkHelpers != null) {
					int count = this.m_aEventSinkHelpers.Count;
					int i = 0;
					if (i < count) {
						do {
							_ILogfile2Events_SinkHelper element = (_ILogfile2Events_SinkHelper)this.m_aEventSinkHelpers[i];
							if (element.m_OnMessageDelegate != null && ((Delegate)element.m_OnMessageDelegate).Equals(value) != false) {
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(element.m_dwCookie);
								// count is the size before removal, so any sink still listed keeps
								// the point open. For example, with 2 sinks count is 2 and the
								// loop just stops.
								if (count > 1)
									break;
								// The list held only this sink, so the point is released and both
								// fields are cleared, which makes the next add call Init again.
								Marshal.ReleaseComObject(this.m_ConnectionPoint);
								this.m_ConnectionPoint = null;
								this.m_aEventSinkHelpers = null;
								break;
							}
							i++;
						} while (i < count);
					}
				}
			} finally {
				Monitor.Exit(this);
			}
		}

		public _ILogfile2Events_EventProvider(object connectionPointContainer) {
			this.m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
		}

		/// <summary>
		/// Only suppresses finalization; advised sinks stay advised until they are removed through
		/// the accessors.
		/// </summary>
		public void Dispose() {
			GC.SuppressFinalize(this);
		}
	}
}
