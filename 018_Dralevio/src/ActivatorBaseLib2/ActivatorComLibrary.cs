/*
 * Declares .NET views of two COM interfaces so managed code can call COM objects that implement
 * them. The first is vtable-bound and loads, saves and defaults device settings through an XML DOM
 * node passed as IDispatch. The second is dispatch-only and carries a single event that is bound
 * by its DispId.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ActivatorBaseLib2
{
    /// <summary>
    /// Early-bound calls use the declaration order of these members as vtable slots after IUnknown,
    /// so reordering or inserting a member moves every later slot and sends calls to the wrong COM
    /// method.
    /// </summary>
    [ComImport, Guid("57590063-2117-403B-BE0C-DC57CA52AECF"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IActivatorDeviceData
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Load([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadDefaultSettings();

        /// <summary>
        /// The getter and setter of Enabled each take a slot, getter first; DispId 50 matters only
        /// to late-bound callers.
        /// </summary>
        [DispId(50)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
    }

    [ComImport, Guid("7E341FDB-A14F-4C39-94B8-3D9F5109B03B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IActivatorTransitionEvents
    {
        /// <summary>
        /// Calls come through IDispatch::Invoke keyed by DispId 100, so the number, not the method
        /// name or its position, must match the source that fires it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)]
        void ScreenSaverStatusTransition(bool avb_Activate, [MarshalAs(UnmanagedType.BStr)] string abs_Clsid);
    }
}
