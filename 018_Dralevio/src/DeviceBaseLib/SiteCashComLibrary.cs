/*
 * Declares managed bindings for a family of IUnknown-based COM device interfaces, whose calls the
 * runtime forwards to the COM object behind each reference. ISiteCashDevice carries the Init,
 * Activate, Deactivate, Poll and ShutDown calls, error text and configuration dialogs.
 * ISiteCashDevice2 and ISiteCashDevice3 extend it by repeating every inherited member in the same
 * order and then appending new dialog methods. The two settings interfaces follow the same
 * pattern, and the e-cash interface adds money operations whose amounts cross as COM CURRENCY.
 * Slot order, not names, binds each early-bound call, so the declaration order is part of the
 * contract.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DeviceBaseLib
{
    /// <summary>
    /// No method here has PreserveSig, so a failing HRESULT from the COM object is raised as an
    /// exception instead of being returned.
    /// </summary>
    [ComImport, Guid("756E29E6-A3C3-4F76-83A5-469E72B1D5EF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ISiteCashAccessControlDevice
    {
        /// <summary>
        /// The integer is passed by value unchanged; any check of its range is up to the COM
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CheckAccess([In] int type);
        /// <summary>
        /// The bool is the COM [out, retval] result, and seconds comes back through a separate out
        /// pointer. Both are valid only after a call that did not throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool GetTimeInfo(out int seconds);
    }

    [ComImport, Guid("CD02F2F5-D343-4984-B399-69A44EF9B19D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ISiteCashDevice
    {
        /// <summary>
        /// The two host objects cross as raw IUnknown pointers rather than VARIANTs, and the window
        /// handle crosses as a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pHostingAccount, [In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile, [In] int hMainWnd);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShutDown();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Deactivate();
        /// <summary>
        /// DateTime marshals as an OLE Automation DATE, a double counting days whose fraction is
        /// the time of day, so six hours past midnight adds 0.25 to the day count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Poll([In] DateTime curDateTime);
        /// <summary>
        /// The marshaler turns the returned BSTR into a string and frees the native copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string StringFromErrorCode([In] int iErrCode);
        /// <summary>
        /// siteCash crosses as a VARIANT, and [Optional] lets callers leave it out; the other
        /// values pass through as plain ints and a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog([In] int hParentWnd, [In, MarshalAs(UnmanagedType.BStr)] string sCurrency, [In] int iDigits, [In] int iSymPlacement, [Optional, In, MarshalAs(UnmanagedType.Struct)] object siteCash);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LogoffButtonPressed();

        /// <summary>
        /// These DispIds are used only by late-bound callers; early-bound code reaches each getter
        /// by its vtable position. The same numbers recur in the derived interfaces, so both paths
        /// find the same property.
        /// </summary>
        [DispId(0x60010008)]
        string HtmlDialogSnippet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010009)]
        object ExternalDispatch { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x6001000a)]
        string ScriptDeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000b)]
        string DeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000c)]
        int DeviceType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000d)]
        bool Active { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000e)]
        int ErrorCode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000f)]
        int DeviceIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x60010010)]
        object SessionSettings { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }
        /// <summary>
        /// The getter and the setter of this read-write property each occupy a slot, getter first,
        /// so swapping them changes the layout.
        /// </summary>
        [DispId(0x60010011)]
        bool MayDisplayUI { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
    }

    /// <summary>
    /// Every base member is declared again in the base's order before the new method. A ComImport
    /// interface's vtable is built only from its own declarations, so dropping a repeated member
    /// would shift ShowConfigDialog2 into the wrong slot. In C# the repeated members hide the
    /// inherited ones.
    /// </summary>
    [ComImport, Guid("4C3662F2-E692-427F-B751-0CFFE93441A6"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISiteCashDevice2 : ISiteCashDevice
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pHostingAccount, [In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile, [In] int hMainWnd);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShutDown();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Deactivate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Poll([In] DateTime curDateTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string StringFromErrorCode([In] int iErrCode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog([In] int hParentWnd, [In, MarshalAs(UnmanagedType.BStr)] string sCurrency, [In] int iDigits, [In] int iSymPlacement, [Optional, In, MarshalAs(UnmanagedType.Struct)] object siteCash);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LogoffButtonPressed();

        [DispId(0x60010008)]
        string HtmlDialogSnippet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010009)]
        object ExternalDispatch { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x6001000a)]
        string ScriptDeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000b)]
        string DeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000c)]
        int DeviceType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000d)]
        bool Active { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000e)]
        int ErrorCode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000f)]
        int DeviceIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x60010010)]
        object SessionSettings { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }
        [DispId(0x60010011)]
        bool MayDisplayUI { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

        /// <summary>
        /// Appended after all repeated members, this method takes the first slot past the
        /// ISiteCashDevice layout. The formatter crosses as IDispatch and siteCash as a required
        /// IUnknown rather than an optional VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog2([In] int hParentWnd, [In, MarshalAs(UnmanagedType.IDispatch)] object currencyFormatter, [In, MarshalAs(UnmanagedType.IUnknown)] object siteCash);
    }

    /// <summary>
    /// Both bases are listed, but the layout comes from the members declared here: the full
    /// ISiteCashDevice2 sequence followed by ShowConfigDialog3.
    /// </summary>
    [ComImport, Guid("B17F3CC5-66B5-4456-8B85-A1C642F5941A"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISiteCashDevice3 : ISiteCashDevice2, ISiteCashDevice
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pHostingAccount, [In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile, [In] int hMainWnd);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShutDown();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Deactivate();
        /// <summary>
        /// Parameter names such as CurDateTime and av_SiteCash_ differ from the bases without
        /// affecting binding, because vtable calls match by position and type alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Poll([In] DateTime CurDateTime);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string StringFromErrorCode([In] int iErrCode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog([In] int hParentWnd, [In, MarshalAs(UnmanagedType.BStr)] string sCurrency, [In] int iDigits, [In] int iSymPlacement, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_SiteCash_);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LogoffButtonPressed();

        [DispId(0x60010008)]
        string HtmlDialogSnippet { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010009)]
        object ExternalDispatch { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(0x6001000a)]
        string ScriptDeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000b)]
        string DeviceName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x6001000c)]
        int DeviceType { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000d)]
        bool Active { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000e)]
        int ErrorCode { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x6001000f)]
        int DeviceIcon { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(0x60010010)]
        object SessionSettings { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }
        [DispId(0x60010011)]
        bool MayDisplayUI { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }

        /// <summary>
        /// ShowConfigDialog2 must stay directly before ShowConfigDialog3 so that the slots shared
        /// with ISiteCashDevice2 line up.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog2([In] int hParentWnd, [In, MarshalAs(UnmanagedType.IDispatch)] object CurrencyFormatter, [In, MarshalAs(UnmanagedType.IUnknown)] object SiteCash);
        /// <summary>
        /// This takes ShowConfigDialog's parameters with sISOcode inserted before sCurrency.
        /// Because it is declared last, all earlier slots still match ISiteCashDevice2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ShowConfigDialog3([In] int hParentWnd, [In, MarshalAs(UnmanagedType.BStr)] string sISOcode, [In, MarshalAs(UnmanagedType.BStr)] string sCurrency, [In] int iDigits, [In] int iSymPlacement, [Optional, In, MarshalAs(UnmanagedType.Struct)] object av_SiteCash_);
    }

    /// <summary>
    /// The settings interface exposes LoadDefaultSettings and two read-write properties whose
    /// getter and setter slots follow in declaration order.
    /// </summary>
    [ComImport, Guid("1B78EDA0-06BC-4209-A5E4-685A4F5B9078"), TypeLibType(TypeLibTypeFlags.FOleAutomation), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISiteCashDeviceData
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadDefaultSettings();

        [DispId(0x60010001)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        /// <summary>
        /// The setter hands the COM object a BSTR built from the string, and the getter's BSTR is
        /// converted back and freed by the marshaler.
        /// </summary>
        [DispId(0x60010003)]
        string BasePath { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }

    /// <summary>
    /// LoadDefaultSettings, Enabled and BasePath are repeated in the base's order and DispIds so
    /// the inherited slots line up. Load and Save are then added after them.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1317B559-337E-4DFF-999A-4EF72CD2F816"), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ISiteCashDeviceDataXML : ISiteCashDeviceData
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void LoadDefaultSettings();

        [DispId(0x60010001)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        [DispId(0x60010003)]
        string BasePath { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The DOM node crosses as IDispatch, the same shape IActivatorDeviceData uses for its Load
        /// and Save.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Load([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
    }

    /// <summary>
    /// Each amount marshals as COM CURRENCY, a 64-bit integer scaled by 10,000, so 12.5 crosses as
    /// 125000. Digits past the fourth decimal place cannot be carried exactly, and values beyond
    /// roughly 922 trillion in either sign cannot be represented at all.
    /// </summary>
    [ComImport, Guid("1C105C52-8B1A-4A8E-9511-9B3FB3B7D20B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface ISiteCashECashMonetaryDevice : ISiteCashMonetaryDevice
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DebitTrial([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        /// <summary>
        /// The CURRENCY result is converted back to decimal by undoing the 10,000 scale, so a
        /// native 30000 reads as 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)]
        decimal CheckChange([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void PayOutChange([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EnterPullMode([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        /// <summary>
        /// eatMoney crosses as a VARIANT_BOOL, the default for bool parameters on COM interfaces.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ExitPullMode([In] bool eatMoney);

        /// <summary>
        /// These read-only properties are returned as CURRENCY and converted to decimal the same
        /// way; their DispIds 0x60010005 to 0x60010007 serve late binding only.
        /// </summary>
        [DispId(0x60010005)]
        decimal MoneyBeingInLimbo { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        [DispId(0x60010006)]
        decimal AvailablePullMoney { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        [DispId(0x60010007)]
        bool Volatile { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
    }
}
