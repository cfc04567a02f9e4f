/*
 * Declares for the .NET runtime a dual COM interface, identified by its GUID, so managed code can
 * call the properties and methods of a COM object that implements it. Every member is an
 * InternalCall stub, so the runtime forwards each call across COM interop and converts arguments
 * and results as the MarshalAs attributes specify. Money values cross as COM CURRENCY, text as
 * BSTR, and sub-objects come back as IDispatch pointers wrapped as plain objects. The declaration
 * order of members, not their DispId numbers, fixes the slot each one occupies, so that order must
 * stay as it is.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SiteCashLib
{
    /// <summary>
    /// ComImport tells the runtime that a COM class implements this type, not managed code. With no
    /// InterfaceType attribute the interface is treated as dual, so early-bound calls go through
    /// vtable slots in declaration order while the DispIds serve late-bound IDispatch callers.
    /// Inserting, removing or reordering members shifts every later slot, and calls then land on
    /// the wrong native method.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("C6052E3D-D87F-4C93-8613-742A24460C46")]
    public interface ISiteCash7 : ISiteCash6, ISiteCash5, ISiteCash4
    {
        /// <summary>
        /// Because the result is typed only as object, the wrapper around the returned IDispatch
        /// shows no members at compile time, so callers reach them late-bound, for example through
        /// dynamic.
        /// </summary>
        [DispId(100)]
        object GarmeVan
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(100)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(101)]
        object Devices
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(101)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(102)]
        object ProgressBarSettings
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(102)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(103)]
        object LastSessionInfo
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(103)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(104)]
        object ZoneDispatch
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(104)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(105)]
        object SessionSettings
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(105)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// UnmanagedType.Currency maps the decimal to a COM CURRENCY, a 64-bit integer scaled by
        /// 10,000. For example, 1.25 travels as 12500, and at most four decimal places can be
        /// represented.
        /// </summary>
        [DispId(106)]
        decimal PricePerPage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(106)]
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
        }

        /// <summary>
        /// A bool on a COM interface member without MarshalAs marshals as VARIANT_BOOL, where true
        /// is -1 and false is 0.
        /// </summary>
        [DispId(107)]
        bool ShowZoneInfo
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(107)]
            get;
        }

        [DispId(108)]
        decimal CurrentBalance
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(108)]
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
        }

        [DispId(109)]
        bool CreditStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(109)]
            get;
        }

        [DispId(110)]
        bool PullMode
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(110)]
            get;
        }

        [DispId(111)]
        float TimePercentage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(111)]
            get;
        }

        [DispId(112)]
        decimal PricePerHour
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(112)]
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
        }

        /// <summary>
        /// The marshaler copies the returned BSTR into a new managed string and frees the native
        /// BSTR, so the caller owns no native memory afterwards.
        /// </summary>
        [DispId(113)]
        string PricePerHourAsString
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(113)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(114)]
        string ZoneName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(114)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(115)]
        int RemainingSurftime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(115)]
            get;
        }

        [DispId(116)]
        string DisplayText
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(116)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// CountDown and DiscardMoneyOnShutdown are the only properties here with setters, and
        /// [param: In] marks the new value as flowing only into the COM object.
        /// </summary>
        [DispId(117)]
        bool CountDown
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(117)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(117)]
            [param: In]
            set;
        }

        /// <summary>
        /// Credit and Debit pass the amount as CURRENCY. A decimal beyond CURRENCY's range of about
        /// ±922 trillion, or one with more than four decimal places, cannot be carried exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(200)]
        void Credit([In] [MarshalAs(UnmanagedType.Currency)] decimal amount);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(201)]
        void Debit([In] [MarshalAs(UnmanagedType.Currency)] decimal amount);

        /// <summary>
        /// Without PreserveSig, a failing HRESULT returned by the COM object is thrown as a managed
        /// exception instead of being returned, which also applies to these void methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(202)]
        void Logoff();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(203)]
        void TerminateSession();

        /// <summary>
        /// BeginPullRequest sends a CURRENCY amount and an int timeout and returns a 32-bit int.
        /// CancelPullRequest likewise takes a 32-bit int, named transactionId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(204)]
        int BeginPullRequest([In] [MarshalAs(UnmanagedType.Currency)] decimal amount, [In] int timeout);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(205)]
        void CancelPullRequest([In] int transactionId);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(206)]
        void CheckChange([In] [MarshalAs(UnmanagedType.Currency)] decimal amount);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(207)]
        void PayOutChange([In] [MarshalAs(UnmanagedType.Currency)] decimal amount);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(208)]
        void ActionNotification([In] int wndId, [In] int type, [In] [MarshalAs(UnmanagedType.BStr)] string reference);

        /// <summary>
        /// silently has no [In] attribute, but a by-value parameter marshals into the call only in
        /// any case, so it behaves like the other inputs and travels as VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(209)]
        void CheckAccess([In] int parentWnd, bool silently, [In] int type, [In] [MarshalAs(UnmanagedType.BStr)] string reference);

        /// <summary>
        /// UnmanagedType.Struct on an object parameter means a VARIANT. COM callers may omit the
        /// optional zoneName, but a C# caller must still supply an out variable, and whatever the
        /// COM object stores, whether a string, a number or an empty VARIANT, arrives boxed there
        /// or as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(210)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetPricePerHourForURL([In] [MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame, [Optional] [MarshalAs(UnmanagedType.Struct)] out object zoneName);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(211)]
        void ShowPaymentInfoDialog([In] int parentWnd, [In] [MarshalAs(UnmanagedType.BStr)] string url, [In] bool isFrame);

        /// <summary>
        /// Each returned wrapper holds a COM reference until the wrapper is garbage-collected or
        /// released through Marshal.ReleaseComObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(212)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateCurrencyFormatter();

        /// <summary>
        /// The members with DispIds 118 onward are declared after the 200-range methods, so their
        /// vtable slots come after those methods. DispId numbering does not give vtable position.
        /// </summary>
        [DispId(118)]
        int WarningTime
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(118)]
            get;
        }

        [DispId(119)]
        bool DiscardMoneyOnShutdown
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(119)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(119)]
            [param: In]
            set;
        }

        [DispId(120)]
        bool PayMediaMails
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(120)]
            get;
        }

        /// <summary>
        /// The media-mail, application, download and CD-recording prices come back as 8-byte
        /// doubles rather than CURRENCY. Unlike PricePerHour, they are binary floating point and
        /// may not hold an amount such as 0.10 exactly.
        /// </summary>
        [DispId(121)]
        double MediaMailPrice
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(121)]
            get;
        }

        [DispId(122)]
        bool PayApplications
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(122)]
            get;
        }

        [DispId(123)]
        double ApplicationPrice
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(123)]
            get;
        }

        [DispId(124)]
        bool PayDownloads
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(124)]
            get;
        }

        [DispId(125)]
        double DownloadPrice
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(125)]
            get;
        }

        [DispId(126)]
        bool PayCDRecordings
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(126)]
            get;
        }

        [DispId(127)]
        double CDRecordingPrice
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(127)]
            get;
        }

        [DispId(128)]
        bool AccessStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(128)]
            get;
        }

        /// <summary>
        /// Script, Devices2 and Zones return IDispatch wrappers like the earlier object properties,
        /// so their members are also reachable only late-bound.
        /// </summary>
        [DispId(129)]
        object Script
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(129)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(130)]
        object Devices2
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(130)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(131)]
        decimal AccountBalance
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(131)]
            [return: MarshalAs(UnmanagedType.Currency)]
            get;
        }

        [DispId(132)]
        object Zones
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(132)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Inpayment, CreateZone and GetCoinImageFilename are methods whose DispIds, 133 to 135,
        /// lie in the property range rather than the 200 range. Late-bound callers must use these
        /// exact numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(133)]
        void Inpayment([In] [MarshalAs(UnmanagedType.BStr)] string deviceName, [In] [MarshalAs(UnmanagedType.Currency)] decimal amount);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(134)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateZone();

        /// <summary>
        /// The coin code arrives as a BSTR, value as CURRENCY and isNote as VARIANT_BOOL. The
        /// returned BSTR is copied into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(135)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCoinImageFilename([In] [MarshalAs(UnmanagedType.BStr)] string coinISOCode, [In] [MarshalAs(UnmanagedType.Currency)] decimal value, [In] bool isNote);
    }
}
