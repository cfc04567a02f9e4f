/*
 * Declares managed views of COM dual interfaces so .NET code can call into an object that lives in
 * native code. No type here has a managed body: the runtime forwards each call either through the
 * vtable or through IDispatch, using the Guid and DispId attributes to find the target. ISiteCash9
 * is the main entry point, and many of its properties hand back IDispatch objects typed as object,
 * which a caller reaches late-bound or casts to a ComImport interface, making the runtime call
 * QueryInterface. Money crosses the boundary as COM CURRENCY, text as BSTR, and sub-objects as
 * IDispatch pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SiteCashLib {

/// <summary>
/// The Guid must equal the interface ID the native object answers in QueryInterface, or casting its
/// runtime callable wrapper to ISiteCash9 throws InvalidCastException. FDual lets callers bind
/// early through the vtable or late through IDispatch::Invoke with the DispIds below. No member
/// uses PreserveSig, so a failure HRESULT from the native side surfaces as a COMException or a
/// mapped .NET exception rather than a return code.
/// </summary>
[ComImport()]
[Guid("D48BDD8F-E0B7-430C-89F0-B85A6F1EFFAC")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface ISiteCash9 : ISiteCash8, ISiteCash7, ISiteCash6, ISiteCash5, ISiteCash4
{
    /// <summary>
    /// Like the other object-typed getters, this wraps the returned IDispatch pointer in a runtime
    /// callable wrapper, and a null pointer comes back as null.
    /// </summary>
    [DispId(100)]
    object GarmeVan
    {
        [DispId(100)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(101)]
    object Devices
    {
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(102)]
    object ProgressBarSettings
    {
        [DispId(102)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(103)]
    object LastSessionInfo
    {
        [DispId(103)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(104)]
    object ZoneDispatch
    {
        [DispId(104)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(105)]
    object SessionSettings
    {
        [DispId(105)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// CURRENCY is a 64-bit integer scaled by 10,000, so amounts keep exactly four fractional
    /// digits across the boundary: 0.15 travels as 1500. Values beyond about ±922 trillion cannot
    /// be represented.
    /// </summary>
    [DispId(106)]
    decimal PricePerPage
    {
        [DispId(106)]
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(107)]
    bool ShowZoneInfo
    {
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(108)]
    decimal CurrentBalance
    {
        [DispId(108)]
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(109)]
    bool CreditStatus
    {
        [DispId(109)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(110)]
    bool PullMode
    {
        [DispId(110)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// Single-precision float, unlike the decimal amounts; no scale or range is declared for it.
    /// </summary>
    [DispId(111)]
    float TimePercentage
    {
        [DispId(111)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(112)]
    decimal PricePerHour
    {
        [DispId(112)]
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// The native BSTR is copied into a new managed string and freed by the marshaler.
    /// </summary>
    [DispId(113)]
    string PricePerHourAsString
    {
        [DispId(113)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(114)]
    string ZoneName
    {
        [DispId(114)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// A plain 32-bit int whose unit the declaration does not state.
    /// </summary>
    [DispId(115)]
    int RemainingSurftime
    {
        [DispId(115)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(116)]
    string DisplayText
    {
        [DispId(116)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// One of the few writable members. The setter shares DispId 117 with the getter, because
    /// IDispatch tells a property get from a put by the invoke flags, not by the id.
    /// </summary>
    [DispId(117)]
    bool CountDown
    {
        [DispId(117)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
        [DispId(117)]
        [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set;
    }
    /// <summary>
    /// The amount is converted to CURRENCY before the native code sees it, so digits past the
    /// fourth decimal place are rounded away. The managed side does no sign or range check.
    /// </summary>
    [DispId(200)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Credit([In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    [DispId(201)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Debit([In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    [DispId(202)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Logoff();
    [DispId(203)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void TerminateSession();
    [DispId(204)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    int BeginPullRequest([In][MarshalAs(UnmanagedType.Currency)] decimal amount, [In] int timeout);
    [DispId(205)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CancelPullRequest([In] int transactionId);
    [DispId(206)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CheckChange([In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    [DispId(207)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void PayOutChange([In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    /// <summary>
    /// Window identifiers travel as 32-bit ints, so a caller holding an IntPtr handle must convert
    /// it explicitly.
    /// </summary>
    [DispId(208)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ActionNotification([In] int wndId, [In] int type, [In][MarshalAs(UnmanagedType.BStr)] string reference);
    /// <summary>
    /// silently has no In attribute, but as a by-value bool on a COM interface it still marshals
    /// one way, as VARIANT_BOOL, where true is -1.
    /// </summary>
    [DispId(209)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void CheckAccess([In] int parentWnd, bool silently, [In] int type, [In][MarshalAs(UnmanagedType.BStr)] string reference);
    /// <summary>
    /// zoneName is an optional out VARIANT. It comes back as whatever COM type the native side
    /// stores, so callers should test its type before casting. It is null when the native side
    /// leaves it empty.
    /// </summary>
    [DispId(210)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Currency)]
    decimal GetPricePerHourForURL([In][MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame, [Optional][MarshalAs(UnmanagedType.Struct)] out object zoneName);
    [DispId(211)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ShowPaymentInfoDialog([In] int parentWnd, [In][MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame);
    [DispId(212)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    object CreateCurrencyFormatter();
    /// <summary>
    /// Member ids resume at 118 after the 200-series methods. For early binding, declaration order
    /// fixes each member's vtable slot, so this order must match the native layout. Moving or
    /// inserting a member shifts every later slot and calls the wrong native function, even though
    /// the DispIds still match.
    /// </summary>
    [DispId(118)]
    int WarningTime
    {
        [DispId(118)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// Writable like CountDown and RuntimeMenuShowing; each set is a separate COM call under the
    /// same DispId as the get.
    /// </summary>
    [DispId(119)]
    bool DiscardMoneyOnShutdown
    {
        [DispId(119)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
        [DispId(119)]
        [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set;
    }
    [DispId(120)]
    bool PayMediaMails
    {
        [DispId(120)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// The per-item prices from here to CDRecordingPrice are doubles, not CURRENCY like
    /// PricePerPage. Combining them with decimal amounts needs an explicit conversion, and binary
    /// floating-point rounding applies.
    /// </summary>
    [DispId(121)]
    double MediaMailPrice
    {
        [DispId(121)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(122)]
    bool PayApplications
    {
        [DispId(122)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(123)]
    double ApplicationPrice
    {
        [DispId(123)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(124)]
    bool PayDownloads
    {
        [DispId(124)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(125)]
    double DownloadPrice
    {
        [DispId(125)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(126)]
    bool PayCDRecordings
    {
        [DispId(126)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(127)]
    double CDRecordingPrice
    {
        [DispId(127)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(128)]
    bool AccessStatus
    {
        [DispId(128)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(129)]
    object Script
    {
        [DispId(129)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(130)]
    object Devices2
    {
        [DispId(130)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(131)]
    decimal AccountBalance
    {
        [DispId(131)]
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(132)]
    object Zones
    {
        [DispId(132)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// deviceName is passed as a BSTR copy, and a null string marshals as a null BSTR.
    /// </summary>
    [DispId(133)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Inpayment([In][MarshalAs(UnmanagedType.BStr)] string deviceName, [In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    [DispId(134)]
    [return: MarshalAs(UnmanagedType.IDispatch)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    object CreateZone();
    /// <summary>
    /// Three inputs select the file name: a code string, a CURRENCY value and a VARIANT_BOOL flag.
    /// The returned BSTR is copied into a managed string.
    /// </summary>
    [DispId(135)]
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetCoinImageFilename([In][MarshalAs(UnmanagedType.BStr)] string coinISOCode, [In][MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool isNote);
    /// <summary>
    /// Unlike CheckChange, which returns nothing, this variant hands back a CURRENCY amount for the
    /// same kind of input.
    /// </summary>
    [DispId(136)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Currency)]
    decimal CheckChange2([In][MarshalAs(UnmanagedType.Currency)] decimal amount);
    /// <summary>
    /// attachProperty is an optional by-reference VARIANT. C# callers of a COM interface may omit
    /// it; null is then passed and marshals as VT_EMPTY. Any value the native side writes back
    /// replaces the caller's variable.
    /// </summary>
    [DispId(137)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ShowRuntimeMenu([In][Optional][DefaultParameterValue(null)][MarshalAs(UnmanagedType.Struct)] ref object attachProperty);
    [DispId(138)]
    object RuntimeMenuSettings
    {
        [DispId(138)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(139)]
    object AccumulatedMoneyStorage
    {
        [DispId(139)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(140)]
    bool RuntimeMenuShowing
    {
        [DispId(140)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
        [DispId(140)]
        [param: In]
        [MethodImpl(MethodImplOptions.InternalCall)]
        set;
    }
    [DispId(141)]
    object ReceiptSettings
    {
        [DispId(141)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(142)]
    object Macromap
    {
        [DispId(142)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
}

/// <summary>
/// Exposes nine read-only values and no methods, so nothing reached through this interface can
/// change them.
/// </summary>
[ComImport()]
[Guid("7C51DE2C-C9F1-4AAB-AF6A-66F5F22085AD")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface ISiteCashReceiptSettings
{
    [DispId(1)]
    bool IsEnabled
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// Type and Condition are raw ints; no enum in this declaration names their values.
    /// </summary>
    [DispId(2)]
    int Type
    {
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(3)]
    int Condition
    {
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(4)]
    string PrinterName
    {
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(5)]
    string TemplateText
    {
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(6)]
    string TraiderName
    {
        [DispId(6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(7)]
    string TraiderPhone
    {
        [DispId(7)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(8)]
    string TraiderTaxNumber
    {
        [DispId(8)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(9)]
    bool IsPrinterRestricted
    {
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
}

/// <summary>
/// Seven read-only VARIANT_BOOL flags with DispIds 1 to 7, and no setters or methods.
/// </summary>
[ComImport()]
[Guid("F6650E3A-43B2-4F79-AD4E-B5C8A456D9DF")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface ISiteCashRuntimeMenuSettings
{
    [DispId(1)]
    bool IsCreditAccount
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(2)]
    bool IsResetAccount
    {
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(3)]
    bool IsSalesReport
    {
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(4)]
    bool IsAutoNotification
    {
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(5)]
    bool IsAutoNotificationPerDevice
    {
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(6)]
    bool IsShutdown
    {
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(7)]
    bool IsShowLastLogFile
    {
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
}

/// <summary>
/// Three getters plus Reset. Reset sits at DispId 50, apart from the property ids 1 to 3, so
/// late-bound callers must use that exact id.
/// </summary>
[ComImport()]
[Guid("7FA290B8-4544-4334-B616-B8DB0A58D07C")]
[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
public interface ISiteCashSessionInfo
{
    [DispId(1)]
    bool Valid
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// Sales is CURRENCY, so it has four fixed decimal places like the money properties on
    /// ISiteCash9.
    /// </summary>
    [DispId(2)]
    decimal Sales
    {
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    /// <summary>
    /// Duration is a plain int whose unit the declaration does not give.
    /// </summary>
    [DispId(3)]
    int Duration
    {
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }
    [DispId(50)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Reset();
}
}
