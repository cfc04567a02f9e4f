/*
 * Declares interfaces the SiteRemoteDll code works with: the standard IDispatchEx for looking up
 * dynamic members, a callback for asynchronous jobs, and ISiteRemote, which is exposed to COM with
 * three read-only properties.
 */
namespace SiteRemoteDll
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeLibType 0x1000 is FDispatchable. With no InterfaceType given, the interface defaults to
    /// dual, so the IDispatch slots come before these methods, and these methods must stay in
    /// IDispatchEx vtable order.
    /// </summary>
    [TypeLibType(((short) 0x1000)), Guid("A6EF9860-C720-11D0-9337-00A0C90DCAA9"), ComImport]
    public interface IDispatchEx
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDispID([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] uint grfdex, out int pid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InvokeEx([In] int id, [In] uint lcid, [In] uint dwFlags, [In] ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pdp, [MarshalAs(UnmanagedType.Struct)] out object pvarRes, out System.Runtime.InteropServices.ComTypes.EXCEPINFO pei, [In, MarshalAs(UnmanagedType.Interface)] System.IServiceProvider pspCaller);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteMemberByName([In, MarshalAs(UnmanagedType.BStr)] string bstrName, [In] uint grfdex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteMemberByDispID([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMemberProperties([In] int id, [In] uint grfdexFetch, out uint pgrfdex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetMemberName([In] int id, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNextDispID([In] uint grfdex, [In] int id, out int pid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetNameSpaceParent([MarshalAs(UnmanagedType.IUnknown)] out object ppunk);
    }

    // Interface für asynchrone verarbeitung
    public interface IJobCompleteCallback
    {
        /// <summary>
        /// Receives the finished job; ak_Job is the k_ClientJobBase instance that completed.
        /// </summary>
        void OnJobComplete(k_ClientJobBase ak_Job);
    }

    /// <summary>
    /// Uses the same GUID and the same DispIds 0x3d to 0x3f as SiteRemoteDllLib.ISiteRemote, so
    /// both declarations describe one COM interface. This one is IDispatch-only, so clients reach
    /// the properties by DispId.
    /// </summary>
    [Guid("343263BA-7C85-4713-A0A7-C08EDDC07290"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISiteRemote
    {
        bool IsRegistered { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3d)] get; }
        string UserServiceUrl { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e)] get; }
        string MachineGuid { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f)] get; }
    }
}
