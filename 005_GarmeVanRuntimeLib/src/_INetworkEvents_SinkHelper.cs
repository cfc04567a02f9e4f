/*
 * Receives CheckInternetConnectionComplete calls for one advised connection and forwards result
 * and requestId to its stored handler.
 */
namespace GarmeVanRuntimeLib {
	[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
	[global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed class _INetworkEvents_SinkHelper : _INetworkEvents {
		/// <summary>
		/// Null until the provider sets it after Advise; calls that arrive while it is null are
		/// ignored.
		/// </summary>
		public _INetworkEvents_CheckInternetConnectionCompleteEventHandler m_CheckInternetConnectionCompleteDelegate;
		/// <summary>
		/// Advise cookie, which the provider passes to Unadvise.
		/// </summary>
		public int m_dwCookie;

		public void CheckInternetConnectionComplete(int result, int requestId) {
			if (this.m_CheckInternetConnectionCompleteDelegate != null) {
				this.m_CheckInternetConnectionCompleteDelegate(result, requestId);
				return;
			}
		}

		internal _INetworkEvents_SinkHelper() {
			this.m_dwCookie = 0;
			this.m_CheckInternetConnectionCompleteDelegate = null;
		}
	}
}
