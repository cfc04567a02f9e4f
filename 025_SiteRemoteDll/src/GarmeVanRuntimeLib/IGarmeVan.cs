/*
 * Declares, for managed callers, the COM dual interface of a native runtime object: sixteen
 * getters that hand back further IDispatch objects, a BSTR directory path, a process id, and seven
 * action calls. Each member is InternalCall with runtime code type, so the CLR supplies no body
 * and forwards each call through the runtime callable wrapper to the native object. No member uses
 * PreserveSig, so a failing HRESULT from any call surfaces as a COMException instead of a return
 * value. IGarmeVan2 extends it by repeating these members ahead of its own.
 */
namespace GarmeVanRuntimeLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base dual interface. Declaration order fixes the vtable slots, and the DispIds fix the
    /// late-bound names, so both must stay in step with the native type library and with the
    /// redeclared copy in IGarmeVan2.
    /// </summary>
    [ComImport, Guid("EC29EBA1-47D2-4A27-B4BB-C98F9DA957CC"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IGarmeVan
    {
        /// <summary>
        /// The IDispatch result arrives as a plain object wrapping the COM pointer, so its members
        /// are reached late-bound, for example through dynamic or Type.InvokeMember, or by casting
        /// to another imported interface. With no InterfaceType attribute the default dual layout
        /// applies: counting from zero, IUnknown and IDispatch fill vtable slots 0 to 6, so this
        /// getter is slot 7, Dialup slot 8, and so on in declaration order.
        /// </summary>
        [DispId(1)]
        object Logfile { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }
        [DispId(2)]
        object Dialup { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(3)]
        object Email { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(4)]
        object GarmeVanUI { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)] get; }
        [DispId(5)]
        object Scheduler { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(6)]
        object Effects { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(7)]
        object Keyboard { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)] get; }
        [DispId(8)]
        object URLs { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)] get; }
        [DispId(9)]
        object LocaleManager { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(10)]
        object Printer { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)] get; }
        [DispId(11)]
        object Version { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)] get; }
        [DispId(12)]
        object ScreenSaver { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)] get; }
        [DispId(13)]
        object SiteSkin { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)] get; }
        /// <summary>
        /// Late-bound callers reach this getter by DispId 50, while early-bound callers reach it at
        /// vtable slot 20, directly after SiteSkin at slot 19.
        /// </summary>
        [DispId(50)]
        object Plugins { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(50), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(51)]
        object ExternalApps { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(51)] get; }
        [DispId(52)]
        object WindowList { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52)] get; }
        /// <summary>
        /// The BSTR result is converted to a managed System.String by the interop marshaller.
        /// </summary>
        [DispId(100)]
        string GarmeVanDirectory { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)] get; }
        /// <summary>
        /// With no MarshalAs attribute the uint maps directly to an unsigned 32-bit value, so an id
        /// such as 4294967295 stays positive instead of reading as -1 the way an int would.
        /// </summary>
        [DispId(101)]
        uint ProcessID { [DispId(101), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// DispIds 150 to 156 are the action calls. Their values are shared with IGarmeVan2, so
        /// changing one here requires the same change there.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(150)]
        void AttachScriptInterfaces([In, MarshalAs(UnmanagedType.IDispatch)] object ak_WebBrowserDisp_);
        /// <summary>
        /// Quit and the action calls after it take no arguments and return nothing, so the only
        /// outcome a caller sees is normal return or a COMException built from the failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(151)]
        void Quit();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(152)]
        void Reset();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(153)]
        void Logout();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(154)]
        void ShutdownWindows();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(155)]
        void RebootWindows();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(156)]
        void LogoffWindows();
    }
}
