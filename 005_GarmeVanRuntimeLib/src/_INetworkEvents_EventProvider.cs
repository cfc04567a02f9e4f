/*
 * Bridges the CheckInternetConnectionComplete event of a COM object to managed handlers. The event
 * is implemented explicitly, so handlers attach through an _INetworkEvents_Event reference. The
 * connection point is found lazily on the first add, and each handler gets its own advised sink,
 * tracked in a list by cookie. The point is released again once the last sink is removed, and a
 * lock on the provider guards every add and remove.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using GarmeVanRuntimeLib;

namespace GarmeVanRuntimeLib {
	internal sealed class _INetworkEvents_EventProvider : _INetworkEvents_Event, IDisposable {
		/// <summary>
		/// Cast from the constructor argument; the cast throws if the object is not a connection
		/// point container.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;

		private void Init() {
			IConnectionPoint retVal;
			// IID of the event interface used in the lookup below.
			Guid tmp = new Guid(new byte[] { 0x3F, 0x6D, 0xCF, 0x4C, 0x45, 0xBB, 0xF1, 0x4E, 0x92, 0xA7, 0x95, 0x8C, 0xED, 0xFB, 0x0B, 0xB3 });
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out retVal);
			this.m_ConnectionPoint = retVal;
			this.m_aEventSinkHelpers = new ArrayList();
		}

		event _INetworkEvents_CheckInternetConnectionCompleteEventHandler _INetworkEvents_Event.CheckInternetConnectionComplete { add {
			Monitor.Enter(this);
			try {
				// Null both before the first add and after the last remove, so Init also rebuilds
				// the sink list.
				if (this.m_ConnectionPoint == null) {
					this.Init();
				}
				_INetworkEvents_SinkHelper sinkHelper = new _INetworkEvents_SinkHelper();
				int cookie = 0;
				// The sink is advised before its delegate is set, so a callback arriving in
				// between finds a null delegate and does nothing.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_CheckInternetConnectionCompleteDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			} finally {
				Monitor.Exit(this);
			}
		}

		remove {
			Monitor.Enter(this);
			try {
				if (this.m_aEventSinkHelpers != null) {
					int count = this.m_aEventSinkHelpers.Count;
					int i = 0;
					if (i < count) {
						do {
							_INetworkEvents_SinkHelper element = (_INetworkEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							// Matches by delegate equality, so a handler added twice needs two
							// removes.
							if (element.m_CheckInternetConnectionCompleteDelegate != null && ((Delegate)element.m_CheckInternetConnectionCompleteDelegate).Equals(value) != false) {
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(element.m_dwCookie);
								// Keeps the point while other sinks remain; count was read before
								// RemoveAt.
								if (count > 1)
									break;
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
		} }

		public _INetworkEvents_EventProvider(object connectionPointContainer) {
			this.m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
		}

		/// <summary>
		/// Does not unadvise any sink or release the point.
		/// </summary>
		public void Dispose() {
			GC.SuppressFinalize(this);
		}
	}
}
