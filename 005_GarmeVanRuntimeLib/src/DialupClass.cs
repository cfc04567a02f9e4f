/*
 * Wraps a COM object with one call, RequestConnection, which the runtime forwards to COM; its
 * events come through the _IDialupEvents source interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GarmeVanRuntimeLib
{
    [Guid("36136334-8DE3-43FD-9459-CAC918D57950")]
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("GarmeVanRuntimeLib._IDialupEvents\0\0")]
    public class DialupClass : IDialup, Dialup, _IDialupEvents_Event
    {
        /// <summary>
        /// The reason is passed as a BSTR and the result comes back as an IDispatch object, which
        /// callers must cast to the interface they need.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public extern virtual object RequestConnection([In][MarshalAs(UnmanagedType.BStr)] string abs_ConnectReason, [In] bool avb_WaitForConnection, [In] bool avb_NoIdleReset);
    }
}
