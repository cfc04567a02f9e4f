/*
 * Declares the extended COM dual interface of the same native object under its own GUID. Casting a
 * wrapped object to this type queries it for that GUID and throws InvalidCastException if the
 * native object does not implement it. The first twenty-five members copy the getters and action
 * calls of IGarmeVan with identical DispIds, signatures and marshalling, and only after them come
 * five new getters and three new actions without arguments. Through an IGarmeVan2 reference the
 * compiler binds to these redeclarations, which hide the inherited members of the same name, so
 * calls use this interface's own vtable.
 */
namespace GarmeVanRuntimeLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Derives from IGarmeVan, but a COM interface does not inherit its base's vtable through C#.
    /// Every base member is therefore redeclared here in the same order before the new ones.
    /// Adding, removing or reordering members shifts the vtable slots and breaks early-bound calls.
    /// </summary>
    [ComImport, Guid("00E9AB35-51E0-4CB6-808D-E8017F78A3A9"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    public interface IGarmeVan2 : IGarmeVan
    {
        /// <summary>
        /// Slots here match IGarmeVan one for one: Logfile at slot 7 through SiteSkin at slot 19,
        /// counting from zero after the seven IUnknown and IDispatch slots.
        /// </summary>
        [DispId(1)]
        object Logfile { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }
        [DispId(2)]
        object Dialup { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)] get; }
        [DispId(3)]
        object Email { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)] get; }
        [DispId(4)]
        object GarmeVanUI { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(4)] get; }
        [DispId(5)]
        object Scheduler { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(5)] get; }
        [DispId(6)]
        object Effects { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)] get; }
        [DispId(7)]
        object Keyboard { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(7)] get; }
        [DispId(8)]
        object URLs { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)] get; }
        [DispId(9)]
        object LocaleManager { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(9)] get; }
        [DispId(10)]
        object Printer { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10)] get; }
        [DispId(11)]
        object Version { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)] get; }
        [DispId(12)]
        object ScreenSaver { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)] get; }
        [DispId(13)]
        object SiteSkin { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(13)] get; }
        /// <summary>
        /// DispIds jump from 13 to 50 to stay the same as in IGarmeVan; the gap has no effect on
        /// vtable slot order.
        /// </summary>
        [DispId(50)]
        object Plugins { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(50)] get; }
        [DispId(51)]
        object ExternalApps { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(51)] get; }
        [DispId(52)]
        object WindowList { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52)] get; }
        /// <summary>
        /// GarmeVanDirectory here, and ComputerName further down, both come back as managed strings
        /// that the marshaller converts from BSTR.
        /// </summary>
        [DispId(100)]
        string GarmeVanDirectory { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(100)] get; }
        [DispId(101)]
        uint ProcessID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(101)] get; }
        /// <summary>
        /// The seven action calls occupy slots 25 to 31 exactly as in the base. The In-only
        /// IDispatch argument is passed to the native side, and nothing flows back through it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(150)]
        void AttachScriptInterfaces([In, MarshalAs(UnmanagedType.IDispatch)] object ak_WebBrowserDisp_);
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
        /// <summary>
        /// New members start here at slot 32, right after LogoffWindows. The DispId of Network, 14,
        /// continues the base range of 1 to 13, but its vtable position follows all inherited
        /// members, so DispId order and slot order differ; Multimedia follows at slot 33.
        /// </summary>
        [DispId(14)]
        object Network { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)] get; }
        [DispId(15)]
        object Multimedia { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(15)] get; }
        /// <summary>
        /// ComputerGUID is a BSTR getter at slot 34 whose DispId, 102, continues the base's 100 and
        /// 101.
        /// </summary>
        [DispId(102)]
        string ComputerGUID { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(102)] get; }
        /// <summary>
        /// ScriptDispatch returns one more IDispatch wrapper as a plain object at slot 35,
        /// reachable late-bound or by casting to an imported interface.
        /// </summary>
        [DispId(103)]
        object ScriptDispatch { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(103)] get; }
        [DispId(104)]
        string ComputerName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(104)] get; }
        /// <summary>
        /// The three new actions fill slots 37, 38 and 39 with DispIds 157 to 159, after the base's
        /// 150 to 156. A member added later belongs after ShowPasswordDialog so that no existing
        /// slot moves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(157)]
        void SaveLocalConfig();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(158)]
        void Restart();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(159)]
        void ShowPasswordDialog();
    }
}
