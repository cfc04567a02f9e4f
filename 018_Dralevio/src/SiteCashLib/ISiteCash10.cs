/*
 * Declares a COM dual interface that .NET code uses to call an existing COM object: reading its
 * settings and balances, moving money amounts, running session, pull-request and change
 * operations, and opening its dialogs and menus. The type has no managed implementation. Casting
 * an RCW (runtime callable wrapper) to it makes the runtime ask the object for the interface by
 * its GUID, and each member call then goes through the interface's vtable slot. Money values
 * mostly cross as OLE CURRENCY, flags as VARIANT_BOOL, text as BSTR, and sub-objects as late-bound
 * IDispatch pointers. No member depends on another being called first, except that the attributes
 * and the order of declarations must match the server's interface.
 */
using System.Runtime.InteropServices;

namespace SiteCashLib {
      
    /// <summary>
    /// ComImport means this type can only wrap an existing COM object and cannot be created with
    /// new. The GUID below is the interface id used in QueryInterface. If the object does not
    /// answer to it, the cast throws InvalidCastException.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("641A709B-5C51-44B6-9BA2-171601FE0609")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDual | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface ISiteCash10 : ISiteCash9, ISiteCash8, ISiteCash7, ISiteCash6, ISiteCash5, ISiteCash4 {
        
        /// <summary>
        /// The DispId is used only for late-bound IDispatch::Invoke calls, for example through
        /// dynamic. Early-bound C# calls use the vtable slot instead. The id appears on the
        /// property and again on each accessor, and both must stay the same.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(100)]
        object GarmeVan {
            // InternalCall marks a member that has no IL body. The runtime supplies the stub that
            // forwards the call across the COM boundary.
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(100)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(101)]
        object Devices {
            // An IDispatch return comes back as a late-bound wrapper typed as object. Its members
            // can be reached only through dynamic, reflection InvokeMember or a cast to some other
            // imported interface. A null interface pointer becomes null.
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(101)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(102)]
        object ProgressBarSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(102)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(103)]
        object LastSessionInfo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(103)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(104)]
        object ZoneDispatch {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(104)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(105)]
        object SessionSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(105)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// UnmanagedType.Currency sends the decimal as an OLE CURRENCY: a 64-bit integer counting
        /// ten-thousandths. For example, 2.50 crosses as 25000, so at most four decimal places
        /// survive, and the range is about plus or minus 922 trillion.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(106)]
        decimal PricePerPage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(106)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        /// <summary>
        /// In a COM interface, bool defaults to VARIANT_BOOL: 0 is false and -1 is true. The
        /// marshaler maps any nonzero value to true.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(107)]
        bool ShowZoneInfo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(107)]
            get;
        }
        
        /// <summary>
        /// Every read of this property is a call into the COM object, so two reads can differ.
        /// Store the value in a local variable if one consistent figure is needed.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(108)]
        decimal CurrentBalance {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(108)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(109)]
        bool CreditStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(109)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(110)]
        bool PullMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(110)]
            get;
        }
        
        /// <summary>
        /// A float crosses as a 4-byte single, about seven significant digits. Its range and scale
        /// are whatever the server returns, because this declaration does not constrain them.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(111)]
        float TimePercentage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(111)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(112)]
        decimal PricePerHour {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(112)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        /// <summary>
        /// The marshaler copies the returned BSTR into a managed string and frees the BSTR. Callers
        /// never handle the native string.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(113)]
        string PricePerHourAsString {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(113)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(114)]
        string ZoneName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(114)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// The value is a plain 32-bit int. Its unit comes from the server, not from this
        /// declaration.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(115)]
        int RemainingSurftime {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(115)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(116)]
        string DisplayText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(116)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// This is one of the few properties with a setter. Its get and put accessors take two
        /// consecutive vtable slots in the order written, get first, so swapping them changes the
        /// slots.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(117)]
        bool CountDown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(117)]
            get;
            // For a by-value argument, In is already the default. The value goes to the server,
            // and nothing is copied back.
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(117)]
            [param: In()]
            set;
        }
        
        /// <summary>
        /// DispIds jump from 117 to 200 here, but the vtable slot follows declaration order, not
        /// DispId order. A decimal outside the CURRENCY range fails to marshal with an overflow
        /// before the server is called.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(200)]
        void Credit([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// A failing HRESULT returned by the server is rethrown on the managed side as an
        /// exception, so callers see errors as exceptions rather than as return codes.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(201)]
        void Debit([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// This call and the next take no arguments and return nothing. Their only results are side
        /// effects in the COM object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(202)]
        void Logoff();
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(203)]
        void TerminateSession();
        
        /// <summary>
        /// The amount crosses as CURRENCY, and the timeout crosses as a 32-bit int whose unit the
        /// server defines. The int result is returned as-is, with no translation.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(204)]
        int BeginPullRequest([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount, [In()] int timeout);
        
        /// <summary>
        /// The id is passed by value as a 32-bit int. Nothing here ties it to a particular earlier
        /// call, and any int will marshal.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(205)]
        void CancelPullRequest([In()] int transactionId);
        
        /// <summary>
        /// The amount is sent and nothing is returned. CheckChange2 further down takes the same
        /// CURRENCY argument but also returns a CURRENCY result, and it has its own DispId and
        /// slot.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(206)]
        void CheckChange([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(207)]
        void PayOutChange([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// All three arguments are by value. A null string is sent as a null BSTR pointer, not as
        /// an empty BSTR, so the server can tell the two apart.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(208)]
        void ActionNotification(
                            [In()] int wndId, 
                            [In()] int type, 
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string reference);
        
        /// <summary>
        /// silently has no In attribute, but a by-value argument travels only into the call either
        /// way. It is sent as VARIANT_BOOL, while the two ints go as 32-bit values.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(209)]
        void CheckAccess(
                            [In()] int parentWnd, 
                            bool silently, 
                            [In()] int type, 
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string reference);
        
        /// <summary>
        /// The price comes back as CURRENCY, which gives four decimal places at most. zoneName is
        /// an out VARIANT. C# callers still have to pass an out variable, and what lands in it is
        /// an object whose runtime type depends on the VARIANT type the server sets.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(210)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal GetPricePerHourForURL(
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string url, 
                            [In()] bool isFrame, 
                            [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] out object zoneName);
        
        /// <summary>
        /// The same url and isFrame pair as in GetPricePerHourForURL is passed here by value,
        /// together with a 32-bit int parent argument.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(211)]
        void ShowPaymentInfoDialog(
                            [In()] int parentWnd, 
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string url, 
                            [In()] bool isFrame);
        
        /// <summary>
        /// The result is a late-bound IDispatch wrapper. Only its runtime members decide how it can
        /// be used.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(212)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CreateCurrencyFormatter();
        
        /// <summary>
        /// DispIds go back to 118 after 212, yet this property still takes the slot after
        /// CreateCurrencyFormatter. Keep the source order when editing.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(118)]
        int WarningTime {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(118)]
            get;
        }
        
        /// <summary>
        /// This is a read and write flag, so like CountDown it takes a get slot and then a put
        /// slot. The value crosses as VARIANT_BOOL in both directions.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(119)]
        bool DiscardMoneyOnShutdown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(119)]
            get;
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(119)]
            [param: In()]
            set;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(120)]
        bool PayMediaMails {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(120)]
            get;
        }
        
        /// <summary>
        /// Unlike the CURRENCY properties, this price crosses as an 8-byte double, so an amount
        /// such as 0.1 is not exact. Converting it with a cast to decimal rounds to at most 15
        /// significant digits. For example, 0.1 becomes 0.1m.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(121)]
        double MediaMailPrice {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(121)]
            get;
        }
        
        /// <summary>
        /// Each flag from here through PayCDRecordings is followed by a double price property. Both
        /// properties of a pair are read-only, each is read in its own call, and nothing here keeps
        /// a flag and its price consistent between reads.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(122)]
        bool PayApplications {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(122)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(123)]
        double ApplicationPrice {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(123)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(124)]
        bool PayDownloads {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(124)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(125)]
        double DownloadPrice {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(125)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(126)]
        bool PayCDRecordings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(126)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(127)]
        double CDRecordingPrice {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(127)]
            get;
        }
        
        /// <summary>
        /// This is a read-only VARIANT_BOOL. The interface has no setter for it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(128)]
        bool AccessStatus {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(128)]
            get;
        }
        
        /// <summary>
        /// The result is another IDispatch object and is usable only late-bound, like the other
        /// object properties.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(129)]
        object Script {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(129)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Devices2 has its own DispId and slot, separate from Devices at DispId 101. The two calls
        /// are independent, and nothing here ties their results together.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(130)]
        object Devices2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(130)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// This is a read-only CURRENCY value read through its own DispId and slot, separate from
        /// CurrentBalance, so the two reads are separate calls.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(131)]
        decimal AccountBalance {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(131)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(132)]
        object Zones {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(132)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// Argument order is fixed by the server's signature: the device name as a BSTR first, then
        /// the amount as CURRENCY. Swapping them in source breaks the call.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(133)]
        void Inpayment([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string deviceName, [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// This call takes no arguments. The returned IDispatch is a new wrapper reference that the
        /// caller holds like any other COM object.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(134)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CreateZone();
        
        /// <summary>
        /// The first argument goes as a BSTR, the value as CURRENCY (for example 0.5 crosses as
        /// 5000), and isNote as VARIANT_BOOL. The returned BSTR is copied into a managed string.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(135)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetCoinImageFilename(
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string coinISOCode, 
                            [In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal value, 
                            [In()] bool isNote);
        
        /// <summary>
        /// Unlike CheckChange, this variant returns a result, also marshalled as CURRENCY and
        /// therefore limited to four decimal places.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(136)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)]
        decimal CheckChange2([In()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Currency)] decimal amount);
        
        /// <summary>
        /// The argument is a VARIANT passed by reference, so the server may write a new value back
        /// into it. Optional and DefaultParameterValue(null) let callers leave it out, and a null
        /// object is sent as an empty VARIANT.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(137)]
        void ShowRuntimeMenu(
                            [In()] [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] [global::System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] ref object attachProperty);
        
        [global::System.Runtime.InteropServices.DispIdAttribute(138)]
        object RuntimeMenuSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(138)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(139)]
        object AccumulatedMoneyStorage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(139)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// This is a read and write VARIANT_BOOL whose get and put slots sit in the order written.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(140)]
        bool RuntimeMenuShowing {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(140)]
            get;
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(140)]
            [param: In()]
            set;
        }
        
        [global::System.Runtime.InteropServices.DispIdAttribute(141)]
        object ReceiptSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(141)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// This property returns an IDispatch wrapper that is reachable only through late binding.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(142)]
        object Macromap {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(142)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.IDispatch)]
            get;
        }
        
        /// <summary>
        /// DispIds 143 and 144 are not declared here, and this member takes the slot right after
        /// Macromap. The gap affects only late-bound lookups, not the vtable.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(145)]
        bool PayPrinterOn {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(145)]
            get;
        }
        
        /// <summary>
        /// This price crosses as a double, not as CURRENCY like PricePerPage, so converting between
        /// the two can lose or round digits.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(146)]
        double PrinterOnPricePerPage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(146)]
            get;
        }
        
        /// <summary>
        /// The BSTR result is copied into a managed string. Its format is whatever text the server
        /// returns.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(147)]
        string PrinterOnPDSUri {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(147)]
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// This is a read-only VARIANT_BOOL and the last slot of the interface. New members must be
        /// added after it to keep the existing slots stable.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(148)]
        bool PrinterOnChargeCoverPage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [global::System.Runtime.InteropServices.DispIdAttribute(148)]
            get;
        }
    }
}
