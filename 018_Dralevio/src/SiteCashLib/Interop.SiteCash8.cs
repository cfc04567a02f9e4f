/*
 * Declares a dual COM interface through which managed code reads properties from, and calls
 * methods on, an external COM object. No member has a managed body: each is marked InternalCall,
 * so the runtime forwards the call through the object's runtime callable wrapper. Money crosses as
 * COM CURRENCY, text as BSTR, and nested objects come back as IDispatch pointers typed object.
 * Bool parameters and results cross as VARIANT_BOOL, where true is -1.
 */
namespace SiteCashLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface id used when the runtime queries the COM object for this
    /// interface, so it must match the component's registration. FDual lets the same members be
    /// reached late-bound by dispatch id or early-bound by vtable slot, and slot order follows
    /// declaration order, so members should not be moved.
    /// </summary>
    [Guid("BF3915A7-E0C5-4D4C-9410-290A67749167"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ISiteCash8 : ISiteCash7, ISiteCash6, ISiteCash5, ISiteCash4
    {
        /// <summary>
        /// IDispatch results arrive as a plain object wrapper, so callers must use dynamic,
        /// reflection or a cast to another imported interface to reach their members.
        /// </summary>
        [DispId(100)]
        object GarmeVan { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(100)] get; }

        [DispId(0x65)]
        object Devices { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x65)] get; }

        [DispId(0x66)]
        object ProgressBarSettings { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x66)] get; }

        [DispId(0x67)]
        object LastSessionInfo { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x67)] get; }

        [DispId(0x68)]
        object ZoneDispatch { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x68)] get; }

        [DispId(0x69)]
        object SessionSettings { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0x69)] get; }

        /// <summary>
        /// Currency marshalling scales the decimal by 10,000 into a 64-bit integer, so 1.25 crosses
        /// as 12500 and only four decimal places can be carried.
        /// </summary>
        [DispId(0x6a)]
        decimal PricePerPage { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] [DispId(0x6a)] get; }

        [DispId(0x6b)]
        bool ShowZoneInfo { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x6b)] get; }

        [DispId(0x6c)]
        decimal CurrentBalance { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] [DispId(0x6c)] get; }

        [DispId(0x6d)]
        bool CreditStatus { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x6d)] get; }

        [DispId(110)]
        bool PullMode { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(110)] get; }

        [DispId(0x6f)]
        float TimePercentage { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x6f)] get; }

        [DispId(0x70)]
        decimal PricePerHour { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] [DispId(0x70)] get; }

        [DispId(0x71)]
        string PricePerHourAsString { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x71)] get; }

        [DispId(0x72)]
        string ZoneName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x72)] get; }

        [DispId(0x73)]
        int RemainingSurftime { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0x73)] get; }

        [DispId(0x74)]
        string DisplayText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x74)] get; }

        /// <summary>
        /// CountDown and DiscardMoneyOnShutdown are the only properties here with setters, and each
        /// setter shares its getter's dispatch id.
        /// </summary>
        [DispId(0x75)]
        bool CountDown { [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)] set; }

        /// <summary>
        /// Credit, Debit and the other void methods report nothing back, so a failure on the COM
        /// side reaches the caller only as an exception raised from a failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(200)]
        void Credit([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [DispId(0xc9), MethodImpl(MethodImplOptions.InternalCall)]
        void Debit([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [DispId(0xca), MethodImpl(MethodImplOptions.InternalCall)]
        void Logoff();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcb)]
        void TerminateSession();
        /// <summary>
        /// The int result comes back as a 32-bit value, and the timeout is passed as a raw int with
        /// no unit stated in this declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcc)]
        int BeginPullRequest([MarshalAs(UnmanagedType.Currency), In] decimal amount, [In] int timeout);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcd)]
        void CancelPullRequest([In] int transactionId);
        [DispId(0xce), MethodImpl(MethodImplOptions.InternalCall)]
        void CheckChange([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcf)]
        void PayOutChange([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [DispId(0xd0), MethodImpl(MethodImplOptions.InternalCall)]
        void ActionNotification([In] int wndId, [In] int type, [In, MarshalAs(UnmanagedType.BStr)] string reference);
        [DispId(0xd1), MethodImpl(MethodImplOptions.InternalCall)]
        void CheckAccess([In] int parentWnd, bool silently, [In] int type, [In, MarshalAs(UnmanagedType.BStr)] string reference);
        /// <summary>
        /// The zone name is a VARIANT out parameter marked optional. C# callers must still pass an
        /// out object, while late-bound callers may leave it out.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
        decimal GetPricePerHourForURL([In, MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame, [Optional, Out, MarshalAs(UnmanagedType.Struct)] out object zoneName);
        [DispId(0xd3), MethodImpl(MethodImplOptions.InternalCall)]
        void ShowPaymentInfoDialog([In] int parentWnd, [In, MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame);
        /// <summary>
        /// Each call returns a new IDispatch object, so callers get a wrapper they can release with
        /// Marshal.ReleaseComObject when they are done with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(0xd4)]
        object CreateCurrencyFormatter();

        /// <summary>
        /// WarningTime is declared after the methods, and this position fixes its vtable slot, so
        /// moving it up among the properties would change every later slot.
        /// </summary>
        [DispId(0x76)]
        int WarningTime { [DispId(0x76), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x77)]
        bool DiscardMoneyOnShutdown { [DispId(0x77), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(0x77), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(120)]
        bool PayMediaMails { [DispId(120), MethodImpl(MethodImplOptions.InternalCall)] get; }

        /// <summary>
        /// The price properties on this and the following lines are plain doubles, not Currency, so
        /// combining them with the decimal amounts needs an explicit conversion such as
        /// (decimal)MediaMailPrice.
        /// </summary>
        [DispId(0x79)]
        double MediaMailPrice { [DispId(0x79), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7a)]
        bool PayApplications { [DispId(0x7a), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7b)]
        double ApplicationPrice { [DispId(0x7b), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7c)]
        bool PayDownloads { [DispId(0x7c), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7d)]
        double DownloadPrice { [DispId(0x7d), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7e)]
        bool PayCDRecordings { [DispId(0x7e), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x7f)]
        double CDRecordingPrice { [DispId(0x7f), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x80)]
        bool AccessStatus { [DispId(0x80), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x81)]
        object Script { [DispId(0x81), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(130)]
        object Devices2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(130)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(0x83)]
        decimal AccountBalance { [DispId(0x83), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] get; }

        [DispId(0x84)]
        object Zones { [DispId(0x84), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// deviceName crosses as a BSTR, and the amount uses the same four-decimal Currency scaling
        /// as Credit and Debit.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x85)]
        void Inpayment([In, MarshalAs(UnmanagedType.BStr)] string deviceName, [MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [DispId(0x86), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateZone();
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x87)]
        string GetCoinImageFilename([MarshalAs(UnmanagedType.BStr), In] string coinISOCode, [In, MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool isNote);
        /// <summary>
        /// Unlike CheckChange, which returns nothing, this variant sends back a Currency value, so
        /// 2.5 passed in comes back as a decimal with at most four decimal places.
        /// </summary>
        [DispId(0x88)] [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall)]
        decimal CheckChange2([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        /// <summary>
        /// The argument is passed by reference as a VARIANT, so the COM side may replace it. Its
        /// default of null crosses as an empty VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x89)]
        void ShowRuntimeMenu([In, Optional, DefaultParameterValue(null), MarshalAs(UnmanagedType.Struct)] ref object attachProperty);
    }
}
