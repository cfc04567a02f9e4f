/*
 * Declares managed views of COM types that the runtime binds to by GUID. There is one zone
 * configuration interface and two dual interfaces for reading transaction and zone state and for
 * starting or cancelling pull requests. There are also three dispatch-only interfaces whose On
 * methods form callback sets. Every member is marked InternalCall and has no body here: the
 * runtime wrapper around the native object supplies it. Signatures, marshaling attributes, GUIDs
 * and DispIds must therefore match the registered type exactly.
 */
namespace SiteCashLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// There is no InterfaceType attribute, so the interface is treated as dual. Early-bound calls
    /// use vtable slots in declaration order, and each property accessor takes its own slot, getter
    /// before setter. Reordering these members makes a call reach a different native slot even
    /// though every DispId stays the same.
    /// </summary>
    [ComImport, Guid("B3843929-9818-4759-AD33-5AF8A0C1FDE8"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISiteCashZone
    {
        [DispId(1)]
        int ChargeMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] set; }
        [DispId(4)]
        bool CheckFrames { [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] set; }
        [DispId(7)]
        bool DefaultZone { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] set; }
        [DispId(6)]
        bool FreeWhileZeroBalance { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] set; }
        /// <summary>
        /// Multiplier and PricePerSecond are doubles (VT_R8), not the CURRENCY type used for the
        /// money values on IZoneDispatch2. They are therefore subject to binary floating-point
        /// rounding.
        /// </summary>
        [DispId(3)]
        double Multiplier { [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] set; }
        [DispId(5)]
        bool OverridesAlways { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] set; }
        /// <summary>
        /// This property is read-only and comes back as a raw IDispatch pointer wrapped in an
        /// object. Its members can be reached only late-bound, by name or DispId.
        /// </summary>
        [DispId(10)]
        object Patterns { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] get; }
        [DispId(2)]
        double PricePerSecond { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] set; }
        [DispId(8)]
        bool StartPage { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] set; }
        /// <summary>
        /// The setter passes the BSTR in only, and nothing is marshaled back to the caller.
        /// </summary>
        [DispId(9)]
        string ZoneName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; [param: MarshalAs(UnmanagedType.BStr)] [param: In] [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] set; }

        /// <summary>
        /// From here the DispIds are written in hex: 0x33 is 51, 0x34 is 52, 0x35 is 53 and 0x36 is
        /// 54. With AddPattern at 50 and the properties at 1 to 10, every id in this interface is
        /// distinct.
        /// </summary>
        [DispId(0x34), MethodImpl(MethodImplOptions.InternalCall)]
        void AddZone();
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall)]
        void AddPattern([In, MarshalAs(UnmanagedType.BStr)] string pattern);
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall)]
        void DeletePattern([In, MarshalAs(UnmanagedType.BStr)] string pattern);
        [DispId(0x35), MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteZone();
        [DispId(0x36), MethodImpl(MethodImplOptions.InternalCall)]
        void SetStringTableZoneName([In] int stringId);
    }

    /// <summary>
    /// Each state property returns a VARIANT boxed into object, so its runtime type is whatever the
    /// native side puts in it. Casting it to a different type throws InvalidCastException.
    /// </summary>
    [ComImport, Guid("2CEA2494-B93D-4EE2-AC85-F1E1EA2A7FAC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ITransactionDispatch2
    {
        [DispId(2)]
        object CurrentStatus { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }
        [DispId(3)]
        object MoneyNeeded { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
        [DispId(4)]
        object MoneyLeft { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }
        [DispId(5)]
        object MoneyPayed { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
        [DispId(6)]
        object TimeLeft { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }

        /// <summary>
        /// This method uses DispId 1, which the properties leave free because they start at 2.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        void CancelCurrent();
    }

    /// <summary>
    /// This interface is dual like ISiteCashZone, so the same rule applies: declaration order fixes
    /// the vtable slots. For late-bound callers, the DispIds run 1 to 8 with no gaps or repeats.
    /// </summary>
    [ComImport, Guid("94534222-967B-4354-9F8A-DC37A05EE4AC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IZoneDispatch2
    {
        /// <summary>
        /// CURRENCY is a 64-bit integer scaled by 10,000. A balance of 12.5 therefore travels as
        /// 125000 and comes back as decimal 12.5, and at most four fractional digits survive the
        /// crossing.
        /// </summary>
        [DispId(5)]
        decimal CurrentBalance { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }
        [DispId(8)]
        int DeviceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; }
        [DispId(1)]
        object PricePerHour { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }
        [DispId(3)]
        object RemainingTime { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }
        [DispId(4)]
        object ZoneName { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }

        /// <summary>
        /// The amount is converted to CURRENCY with the same scaling, so 3.75 is sent as 37500. The
        /// timeout is a plain 32-bit int, and its unit is not fixed by this declaration.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        int BeginPullRequest([In, MarshalAs(UnmanagedType.Currency)] decimal amount, [In] int timeout);
        /// <summary>
        /// The argument and the result are both VARIANTs, so a value read from PricePerHour can be
        /// passed straight in without conversion.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object FormatPrice([MarshalAs(UnmanagedType.Struct), In] object price);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void CancelPullRequest([In] int transactionId);
    }

    /// <summary>
    /// This is a pure dispinterface: its methods are invoked through IDispatch::Invoke by DispId,
    /// so declaration order does not matter but each id must match. The 14 ids run from 0x2328 to
    /// 0x2335, which is 9000 to 9013, and they are not in declaration order. For example,
    /// OnEscrowed is 0x2333 (9011) although it is listed ninth.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("9F33A909-3CF4-4EFC-AFC5-8C7B2BF616C4"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ISiteCashEvents
    {
        [DispId(0x2328), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnCreditStatusChange();
        [DispId(0x2329), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnDisplayTextChange();
        [DispId(0x232a), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnAccessStatusChanged();
        [DispId(0x232b), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnRunningOutOfCredit();
        /// <summary>
        /// By default, bool parameters on COM interfaces marshal as VARIANT_BOOL, where true is -1
        /// and false is 0.
        /// </summary>
        [PreserveSig, DispId(0x232c), MethodImpl(MethodImplOptions.InternalCall)]
        void OnPullRequestCompleted([In] int transId, [In] bool isSucceeded);
        [DispId(0x232d), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnZoneCrossing();
        [DispId(0x232e), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnSessionBegin();
        [DispId(0x232f), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnSessionEnd();
        /// <summary>
        /// The device argument arrives as an IDispatch object, usable only late-bound, and the
        /// amount arrives as CURRENCY with four fractional digits.
        /// </summary>
        [PreserveSig, DispId(0x2333), MethodImpl(MethodImplOptions.InternalCall)]
        void OnEscrowed([MarshalAs(UnmanagedType.IDispatch), In] object devInfoAdapter, [MarshalAs(UnmanagedType.Currency), In] decimal amount);
        /// <summary>
        /// Here OnBalanceChange is 0x2330 (9008), while _IZoneDispatchEvents2 gives the same name
        /// 0x2710 (10000). A sink must use the id of the interface it actually implements.
        /// </summary>
        [DispId(0x2330), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnBalanceChange();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall), DispId(0x2334)]
        void OnInpayment([MarshalAs(UnmanagedType.IDispatch), In] object devInfoAdapter, [MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [DispId(0x2331), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnZoneBecameInvalid();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2335), PreserveSig]
        void OnInpaymentFailed([MarshalAs(UnmanagedType.IDispatch), In] object devInfoAdapter);
        [PreserveSig, DispId(0x2332), MethodImpl(MethodImplOptions.InternalCall)]
        void OnNewSessionSettingsAvailable();
    }

    /// <summary>
    /// The ids 0x2710 and 0x2711 (10000 and 10001) are reused by _IZoneDispatchEvents2. This does
    /// not clash because each dispinterface has its own id space.
    /// </summary>
    [ComImport, Guid("4DFF31ED-C330-4219-AD94-8636C72CC717"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ITransactionEvents2
    {
        [DispId(0x2710), PreserveSig, MethodImpl(MethodImplOptions.InternalCall)]
        void OnStatusChange();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2711), PreserveSig]
        void OnTimeoutTimer();
    }

    [TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("C9ED2E6C-1595-4074-B9AF-C01B3D5EAD3C"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IZoneDispatchEvents2
    {
        [DispId(0x2710), MethodImpl(MethodImplOptions.InternalCall), PreserveSig]
        void OnBalanceChange();
        /// <summary>
        /// The same name and signature appear on _ISiteCashEvents at 0x232c (9004). On this
        /// interface the id is 0x2711 (10001).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), PreserveSig, DispId(0x2711)]
        void OnPullRequestCompleted([In] int transId, [In] bool isSucceeded);
    }
}
