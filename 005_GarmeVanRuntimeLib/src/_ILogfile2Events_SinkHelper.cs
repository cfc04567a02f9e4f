/*
 * Receives OnMessage calls from the COM object for one advised connection and passes them to the
 * single handler stored on it.
 */
using System;

namespace GarmeVanRuntimeLib {
	[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	public sealed class _ILogfile2Events_SinkHelper : _ILogfile2Events {
		/// <summary>
		/// The provider sets this after Advise; while it is null, incoming messages are dropped.
		/// </summary>
		public _ILogfile2Events_OnMessageEventHandler m_OnMessageDelegate;
		/// <summary>
		/// Cookie from Advise, which the provider uses to unadvise this sink.
		/// </summary>
		public int m_dwCookie;

		public void OnMessage(int messageType, DateTime time, short level, short facility, short category, string text, string source, ref object extra) {
			if (this.m_OnMessageDelegate != null) {
				// extra is passed by ref, so a change made by the handler reaches the caller.
				this.m_OnMessageDelegate(messageType, time, level, facility, category, text, source, ref extra);
				return;
			}
		}

		internal _ILogfile2Events_SinkHelper() {
			this.m_dwCookie = 0;
			this.m_OnMessageDelegate = null;
		}
	}
}
