/*
 * Receives the three slide callbacks from one advised connection and forwards each to its delegate
 * when that delegate is set. The provider sets just one delegate per sink, so a sink answers only
 * the event it was added for.
 */
namespace GarmeVanRuntimeLib {
	[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed class _ISmoothSlideEvents_SinkHelper : _ISmoothSlideEvents {
		/// <summary>
		/// Each of the three delegates stays null unless the provider assigns it.
		/// </summary>
		public _ISmoothSlideEvents_OnStartEventHandler m_OnStartDelegate;
		public _ISmoothSlideEvents_OnStopEventHandler m_OnStopDelegate;
		public _ISmoothSlideEvents_OnUpdatePositionEventHandler m_OnUpdatePositionDelegate;
		/// <summary>
		/// Cookie from Advise, kept for Unadvise.
		/// </summary>
		public int m_dwCookie;

		public void OnStart() {
			if (this.m_OnStartDelegate != null) {
				this.m_OnStartDelegate();
				return;
			}
		}

		public void OnStop() {
			if (this.m_OnStopDelegate != null) {
				this.m_OnStopDelegate();
				return;
			}
		}

		/// <summary>
		/// position is handed on unchanged.
		/// </summary>
		public void OnUpdatePosition(float position) {
			if (this.m_OnUpdatePositionDelegate != null) {
				this.m_OnUpdatePositionDelegate(position);
				return;
			}
		}

		internal _ISmoothSlideEvents_SinkHelper() {
			this.m_dwCookie = 0;
			this.m_OnStartDelegate = null;
			this.m_OnStopDelegate = null;
			this.m_OnUpdatePositionDelegate = null;
		}
	}
}
