/*
 * Declares the COM contracts for a tree of configuration pages. Each page object reports its
 * identity, title, icons and display state, and is asked to validate and save its data. A sheet
 * object registers pages by Guid, moves between them, and loads, saves or resets the configuration
 * by file name. IGarmeVanCfgPage2 and IGarmeVanCfgPage3 extend the page contract in layers, and
 * IDialupSettings exposes read-only connection values. The runtime forwards every call to the
 * native object's vtable, so member order and signatures must match it exactly.
 */
namespace GarmeVanConfigLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Bound through the IUnknown vtable, so each member's slot comes from its position in this
    /// body, after IUnknown's three slots; DispId values do not route these calls. ComImport
    /// methods are not PreserveSig, so a failing HRESULT is raised as an exception and each
    /// property value returns through a hidden out parameter.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6402CAC1-7B79-4217-AB26-8281C6EC98EC"), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IGarmeVanCfgPage
    {
        /// <summary>
        /// A bool crosses a COM interface as a VARIANT_BOOL by default, so true and false map to -1
        /// and 0 on the native side.
        /// </summary>
        [DispId(0x60010000)]
        bool Activated { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010001)]
        bool AllowDisplay { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Picture and Icon come back as plain int values, not as image objects.
        /// </summary>
        [DispId(0x60010002)]
        int Picture { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010003)]
        int Icon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010004)]
        string ConfigTreeName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// The page is identified by a Guid here; IGarmeVanCfgPage3 also exposes a string form as
        /// PageID_2.
        /// </summary>
        [DispId(0x60010005)]
        Guid PageID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010006)]
        string PageTitle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// SaveData and ValidateData take no arguments and return nothing, so a rejected validation
        /// can only reach the caller as an exception raised from a failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveData();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ValidateData();
    }

    /// <summary>
    /// Redeclares every member of IGarmeVanCfgPage in the same order so that Enabled lands after
    /// them in the vtable.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0058F24D-6EE8-4F96-9B52-3165E8C8F8DD")]
    public interface IGarmeVanCfgPage2 : IGarmeVanCfgPage
    {
        /// <summary>
        /// If these members were dropped, Enabled's getter would take the first slot after
        /// IUnknown, and calling it would reach the native Activated getter.
        /// </summary>
        [DispId(0x60010000)]
        bool Activated { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010001)]
        bool AllowDisplay { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010002)]
        int Picture { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010003)]
        int Icon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010004)]
        string ConfigTreeName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60010005)]
        Guid PageID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010006)]
        string PageTitle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveData();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ValidateData();

        /// <summary>
        /// Enabled is the only writable member of the page contracts; its getter and setter take
        /// two consecutive slots in that order.
        /// </summary>
        [DispId(0x60020000)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
    }

    /// <summary>
    /// Repeats the full IGarmeVanCfgPage2 layout, including the Enabled pair, before adding
    /// InactiveIcon and PageID_2; any change to the repeated part would misroute every later call.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("3225C644-4A7D-4121-95DC-5E9426192691")]
    public interface IGarmeVanCfgPage3 : IGarmeVanCfgPage2, IGarmeVanCfgPage
    {
        /// <summary>
        /// Naming IGarmeVanCfgPage again as a base adds no slots; only the members declared in this
        /// body set the vtable layout.
        /// </summary>
        [DispId(0x60010000)]
        bool Activated { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010001)]
        bool AllowDisplay { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010002)]
        int Picture { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010003)]
        int Icon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010004)]
        string ConfigTreeName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60010005)]
        Guid PageID { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60010006)]
        string PageTitle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveData();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ValidateData();

        /// <summary>
        /// Both Enabled accessors are repeated so that InactiveIcon falls in the slot after the
        /// setter.
        /// </summary>
        [DispId(0x60020000)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

        /// <summary>
        /// The 0x6003 DispIds mark the members this interface adds, after 0x6001 for the base
        /// members and 0x6002 for Enabled.
        /// </summary>
        [DispId(0x60030000)]
        int InactiveIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(0x60030001)]
        string PageID_2 { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// Four read-only values in a fixed slot order; DispIds 1 to 4 play no part in these IUnknown
    /// calls, and each string arrives as a BSTR copied into a managed string.
    /// </summary>
    [ComImport, Guid("F17C27D6-9DAC-427C-A02F-9539D4B8B985"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDialupSettings
    {
        [DispId(1)]
        bool DialupEnabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [DispId(2)]
        string ConnectionName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        string UserName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(4)]
        string Password { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    /// <summary>
    /// Pages are keyed by Guid, the type a page reports through PageID. SetActivePage, GetPage and
    /// RegisterPage take that key as [In] ref, so the native side gets a pointer to the caller's
    /// Guid and nothing is copied back.
    /// </summary>
    [Guid("6B93F831-CA48-4C83-8B36-C8D61BACB6E6"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IGarmeVanCfgSheet
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        Guid GetActivePage();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetActivePage([In] ref Guid ar_PageID);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowNextPage();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowPreviousPage();
        /// <summary>
        /// GetPage returns a bare IUnknown as object; casting it to a page interface makes the
        /// runtime call QueryInterface, and the cast throws InvalidCastException if the native page
        /// lacks that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetPage([In] ref Guid ar_PageID);
        /// <summary>
        /// Taking the page as IUnknown lets an object implementing any of the three page interfaces
        /// be registered through this one slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RegisterPage([In, MarshalAs(UnmanagedType.IUnknown)] object ak_ConfigPage_, [In, Optional] ref Guid ar_ParentPageID_);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ResetConfig();
        /// <summary>
        /// LoadConfig and SaveConfig both take the file name as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadConfig([In, MarshalAs(UnmanagedType.BStr)] string abs_Filename);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveConfig([In, MarshalAs(UnmanagedType.BStr)] string abs_Filename);
    }
}
