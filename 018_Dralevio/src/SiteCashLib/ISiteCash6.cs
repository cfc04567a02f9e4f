/*
 * Declares a dual COM interface through which managed code calls an existing native component
 * identified by its GUID. No member has a C# body: the runtime's COM interop layer carries out
 * each call, marshalling arguments and results according to the attributes on that member. Amounts
 * cross the boundary as COM currency or as doubles, text as BSTR, flags as VARIANT_BOOL, and
 * nested objects as IDispatch pointers that callers must bind late. Property DispIds run from 100
 * to 128 and method DispIds from 200 to 212, and late-bound callers reach members only through
 * these numbers.
 */
namespace SiteCashLib {

    /// <summary>
    /// Dual means callers can reach each member two ways: through vtable slots, taken in
    /// declaration order, and through IDispatch::Invoke by DispId. Reordering members, inserting
    /// new ones or renumbering DispIds breaks one of these paths without any compile-time error.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDual | System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("91E35EB4-652E-488E-9BA7-0B57888B1C08")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface ISiteCash6 : ISiteCash5, ISiteCash4 {
        
        /// <summary>
        /// Returns an IDispatch pointer wrapped as object. Its members are not declared here, so
        /// callers use dynamic or reflection to work with it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        object GarmeVan {
            // InternalCall tells the runtime it supplies this accessor's body, here by forwarding
            // the call to the COM object. Every member in this interface carries the same flag.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(100)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Like the other object-typed properties up to DispId 105, it returns a late-bound
        /// IDispatch object. A null COM pointer comes back as null, so check before using it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        object Devices {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(101)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        object ProgressBarSettings {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(102)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(103)]
        object LastSessionInfo {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(103)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(104)]
        object ZoneDispatch {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(104)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(105)]
        object SessionSettings {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(105)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Currency marshals the decimal as COM CY, a 64-bit integer scaled by 10,000, which gives
        /// four fractional digits and a range of about ±922 trillion. For example, 0.15 arrives as
        /// the integer 1500 and is scaled back on return.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(106)]
        decimal PricePerPage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(106)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        /// <summary>
        /// With no MarshalAs, a bool on a COM interface marshals as VARIANT_BOOL, where true is -1
        /// and false is 0. The runtime maps any nonzero value to true.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(107)]
        bool ShowZoneInfo {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(107)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(108)]
        decimal CurrentBalance {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(108)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(109)]
        bool CreditStatus {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(109)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(110)]
        bool PullMode {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(110)]
            get;
        }
        
        /// <summary>
        /// Marshalled as a four-byte float. This declaration enforces no range, so callers must
        /// check any bounds they need themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(111)]
        float TimePercentage {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(111)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(112)]
        decimal PricePerHour {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(112)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        /// <summary>
        /// BStr returns a length-prefixed COM string that the runtime turns into a managed string.
        /// Unlike PricePerHour, the value is already text, so any formatting was done by the
        /// component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(113)]
        string PricePerHourAsString {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(113)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(114)]
        string ZoneName {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(114)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// A 32-bit signed value. No unit or lower bound is given here, so callers should not
        /// assume it is never negative.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(115)]
        int RemainingSurftime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(115)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(116)]
        string DisplayText {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(116)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// One of only two properties with a setter. Assigning the property calls the put accessor,
        /// and reading it calls the get accessor. Both use DispId 117.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(117)]
        bool CountDown {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(117)]
            get;
            // InAttribute on the value marks it as input only, so the runtime does not marshal
            // anything back to the caller after the put.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(117)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        /// <summary>
        /// The amount is converted to COM currency before the call. For example, 2.50 is sent as
        /// 25000. A decimal outside the CY range cannot be converted, so the call does not reach
        /// the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(200)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Credit([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Debit([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// Without PreserveSig, the runtime checks the native HRESULT and throws a mapped
        /// exception, often COMException, when it signals failure. A void return therefore means
        /// the call succeeded.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Logoff();
        
        /// <summary>
        /// Takes no arguments. As with Logoff, a failure HRESULT from the component surfaces as an
        /// exception, not as a return value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(203)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void TerminateSession();
        
        /// <summary>
        /// The int result is the native method's out-retval value. The runtime consumes the HRESULT
        /// and throws if it reports failure, so the number is returned only when the call succeeds.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(204)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int BeginPullRequest([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount, [System.Runtime.InteropServices.InAttribute()] int timeout);
        
        /// <summary>
        /// Takes the identifier as a plain 32-bit int. Nothing in this declaration checks the value
        /// before it reaches the component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(205)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CancelPullRequest([System.Runtime.InteropServices.InAttribute()] int transactionId);
        
        /// <summary>
        /// Uses the same currency marshalling as Credit and Debit, so amounts are limited to four
        /// fractional digits.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(206)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CheckChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        [System.Runtime.InteropServices.DispIdAttribute(207)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PayOutChange([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// All three parameters are input only. The string goes to the component as a BSTR, and
        /// nothing is written back into it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(208)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ActionNotification([System.Runtime.InteropServices.InAttribute()] int wndId, [System.Runtime.InteropServices.InAttribute()] int type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reference);
        
        /// <summary>
        /// Unlike the other parameters, silently has no InAttribute. A by-value bool still moves
        /// only into the call, marshalled as VARIANT_BOOL, so the result is the same.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(209)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CheckAccess([System.Runtime.InteropServices.InAttribute()] int parentWnd, bool silently, [System.Runtime.InteropServices.InAttribute()] int type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string reference);
        
        /// <summary>
        /// zoneName is marshalled as a VARIANT. After the call it holds whatever the component
        /// wrote, converted to object, or null if the VARIANT was empty. OptionalAttribute lets
        /// late-bound callers leave it out, but C# callers must still supply an out variable. The
        /// price comes back as COM currency.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(210)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal GetPricePerHourForURL([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string url, [System.Runtime.InteropServices.InAttribute()] bool isFrame, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object zoneName);
        
        /// <summary>
        /// parentWnd crosses as a 32-bit int like the other window parameters. The url and isFrame
        /// arguments match those of GetPricePerHourForURL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(211)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ShowPaymentInfoDialog([System.Runtime.InteropServices.InAttribute()] int parentWnd, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string url, [System.Runtime.InteropServices.InAttribute()] bool isFrame);
        
        /// <summary>
        /// The result is another IDispatch object with no declared members here, so callers use
        /// late binding on the formatter.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(212)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CreateCurrencyFormatter();
        
        /// <summary>
        /// Its DispId continues the property sequence after 117, but it is declared after the
        /// methods, so its vtable slot follows CreateCurrencyFormatter. Both the slot position and
        /// the DispId must stay as they are for both calling paths to work.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(118)]
        int WarningTime {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(118)]
            get;
        }
        
        /// <summary>
        /// Has a setter like CountDown. Writing it sends a VARIANT_BOOL to the component through
        /// the put accessor for DispId 119.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(119)]
        bool DiscardMoneyOnShutdown {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(119)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(119)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(120)]
        bool PayMediaMails {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(120)]
            get;
        }
        
        /// <summary>
        /// Marshalled as a double, not as currency like PricePerPage. Converting between the two
        /// needs an explicit cast and can pick up binary rounding, because a value such as 0.1 has
        /// no exact double form.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        double MediaMailPrice {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(121)]
            get;
        }
        
        /// <summary>
        /// Each Pay flag from DispId 120 to 126 is followed by a double price at the next DispId.
        /// Keep both numbers of each pair when adding members.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(122)]
        bool PayApplications {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(122)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(123)]
        double ApplicationPrice {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(123)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(124)]
        bool PayDownloads {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(124)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(125)]
        double DownloadPrice {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(125)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(126)]
        bool PayCDRecordings {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(126)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(127)]
        double CDRecordingPrice {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(127)]
            get;
        }
        
        /// <summary>
        /// The last property. Any new member needs a DispId not already used, 129 or above for
        /// properties or 213 or above for methods, and must be declared at the end so existing
        /// vtable slots do not shift.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(128)]
        bool AccessStatus {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [System.Runtime.InteropServices.DispIdAttribute(128)]
            get;
        }
    }
}
