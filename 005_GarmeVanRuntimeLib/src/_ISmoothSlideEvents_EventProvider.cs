/*
 * Connects three managed events of a COM slide object, OnStart, OnStop and OnUpdatePosition, to
 * one connection point. All three accessors share the container, the lazily found point and a
 * single list of sinks, so the point stays open while any handler of any of the three is attached.
 * Each add advises a fresh sink with only one of its three delegates set. A remove searches the
 * list for a sink whose matching delegate equals the handler, and every accessor locks on the
 * provider.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using GarmeVanRuntimeLib;

namespace GarmeVanRuntimeLib {
	internal sealed class _ISmoothSlideEvents_EventProvider : _ISmoothSlideEvents_Event, IDisposable {
		/// <summary>
		/// Set once by the constructor and kept for later calls to Init.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One list holds sinks for all three events; it is null when no sink is advised.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Shared by all three events; null until the first add and again after the last remove.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		private void Init() {
			IConnectionPoint retVal;
			// IID of the slide event interface passed to FindConnectionPoint.
			Guid tmp = new Guid(new byte[] { 187, 3, 198, 43, 86, 33, 135, 67, 154, 164, 18, 246, 109, 97, 143, 225 });
			this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out retVal);
			this.m_ConnectionPoint = retVal;
			this.m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Implemented explicitly, so handlers attach through an _ISmoothSlideEvents_Event
		/// reference.
		/// </summary>
		event _ISmoothSlideEvents_OnStartEventHandler _ISmoothSlideEvents_Event.OnStart { add {
			Monitor.Enter(this);
			try {
				if (this.m_ConnectionPoint == null) {
					this.Init();
				}
				_ISmoothSlideEvents_SinkHelper sinkHelper = new _ISmoothSlideEvents_SinkHelper();
				int cookie = 0;
				// COM delivers all three callbacks to every sink, but only OnStart is set on this
				// one, so its other callbacks do nothing.
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnStartDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			} finally {
				Monitor.Exit(this);
			}
		}

		// Sinks added for OnStop or OnUpdatePosition are skipped here, since their OnStart
		// delegate is null.
		remove {
			Monitor.Enter(this);
			try {
				if (this.m_aEventSinkHelpers != null) {
					int count = this.m_aEventSinkHelpers.Count;
					int i = 0;
					if (i < count) {
						do {
							_ISmoothSlideEvents_SinkHelper element = (_ISmoothSlideEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (element.m_OnStartDelegate != null && ((Delegate)element.m_OnStartDelegate).Equals(value) != false) {
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(element.m_dwCookie);
								// Trace: with sinks [OnStart A, OnStop B], removing A reads count
								// 2, so B keeps the point open. Removing B next reads count 1 and
								// releases the point.
								if (count > 1)
									break;
								// Releasing the wrapper and nulling both fields makes the next add
								// of any of the three events run Init again.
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

		/// <summary>
		/// Same steps as OnStart, but the handler is stored in m_OnStopDelegate.
		/// </summary>
		event _ISmoothSlideEvents_OnStopEventHandler _ISmoothSlideEvents_Event.OnStop { add {
			Monitor.Enter(this);
			try {
				if (this.m_ConnectionPoint == null) {
					this.Init();
				}
				_ISmoothSlideEvents_SinkHelper sinkHelper = new _ISmoothSlideEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnStopDelegate = value;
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
							_ISmoothSlideEvents_SinkHelper element = (_ISmoothSlideEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							// Only sinks created for OnStop can match here.
							if (element.m_OnStopDelegate != null && ((Delegate)element.m_OnStopDelegate).Equals(value) != false) {
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(element.m_dwCookie);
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

		/// <summary>
		/// Handlers receive the float position passed by the COM object.
		/// </summary>
		event _ISmoothSlideEvents_OnUpdatePositionEventHandler _ISmoothSlideEvents_Event.OnUpdatePosition { add {
			Monitor.Enter(this);
			try {
				if (this.m_ConnectionPoint == null) {
					this.Init();
				}
				_ISmoothSlideEvents_SinkHelper sinkHelper = new _ISmoothSlideEvents_SinkHelper();
				int cookie = 0;
				this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnUpdatePositionDelegate = value;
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
							_ISmoothSlideEvents_SinkHelper element = (_ISmoothSlideEvents_SinkHelper)this.m_aEventSinkHelpers[i];
							if (element.m_OnUpdatePositionDelegate != null && ((Delegate)element.m_OnUpdatePositionDelegate).Equals(value) != false) {
								this.m_aEventSinkHelpers.RemoveAt(i);
								this.m_ConnectionPoint.Unadvise(element.m_dwCookie);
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

		/// <summary>
		/// No COM work happens here; the connection point is looked up on the first add.
		/// </summary>
		public _ISmoothSlideEvents_EventProvider(object connectionPointContainer) {
			this.m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
		}

		/// <summary>
		/// Leaves the sinks advised and the point held.
		/// </summary>
		public void Dispose() {
			GC.SuppressFinalize(this);
		}
	}
}
