// The handler type of _ISessionActivityEvents.OnActivity, which SessionActivityEvents.cs names
// and no file held.
namespace SiteRemoteDllLib
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ISessionActivityEvents_OnActivityEventHandler([System.Runtime.InteropServices.In] e_SessionActivityEvent ae_Event, [System.Runtime.InteropServices.In] System.DateTime ad_UtcTime, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ak_Parameters_);
}
