/*
 * Declares two COM dual interfaces that let managed code call an unmanaged object either
 * early-bound through its vtable or late-bound through IDispatch by DispId. ISiteCash5 extends
 * ISiteCash4, repeats every inherited member with the same DispIds and marshaling, and appends one
 * property, WarningTime. Money crosses the boundary as OLE Currency, text as BSTR and sub-objects
 * as IDispatch pointers, so the runtime converts each argument and result on every call. Nothing
 * here holds state; all behaviour lives in the COM object that implements the interfaces.
 */
namespace SiteCashLib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;


    /// <summary>
    /// The Guid is the interface ID the runtime passes to QueryInterface on the COM object, so it
    /// must match the unmanaged definition exactly; FDual with FDispatchable marks the interface as
    /// callable both through its vtable and through IDispatch::Invoke. Members map to vtable slots
    /// in the order declared, so inserting or reordering a member shifts every later slot and
    /// breaks early-bound calls.
    /// </summary>
    [ComImport,
    Guid("3A270C92-C608-41D4-AB1E-6995BFEDCED1"),
    TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISiteCash4
    {
        /// <summary>
        /// Property DispIds run from 100 through 0x75 (117) without gaps, with 110 written in
        /// decimal standing for 0x6e; late-bound callers pass these numbers to Invoke, so changing
        /// one breaks them even if the vtable order is kept.
        /// </summary>
        [DispId(100)]
        object GarmeVan { [return: MarshalAs(UnmanagedType.IDispatch)][MethodImpl(MethodImplOptions.InternalCall), DispId(100)]get; }
        [DispId(0x65)]
        object Devices { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(0x65), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x66)]
        object ProgressBarSettings { [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        [DispId(0x67)]
        object LastSessionInfo { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(0x67), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x68)]
        object ZoneDispatch { [DispId(0x68), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        [DispId(0x69)]
        object SessionSettings { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x69)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        /// <summary>
        /// Currency marshaling converts between decimal and the OLE CY type, a 64-bit integer
        /// scaled by 10,000, so only four fractional digits survive; for example a price of 0.15
        /// travels as 1500.
        /// </summary>
        [DispId(0x6a)]
        decimal PricePerPage { [DispId(0x6a), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Currency)]get; }
        [DispId(0x6b)]
        bool ShowZoneInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6b)]get; }
        [DispId(0x6c)]
        decimal CurrentBalance { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6c)][return: MarshalAs(UnmanagedType.Currency)]get; }
        [DispId(0x6d)]
        bool CreditStatus { [DispId(0x6d), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(110)]
        bool PullMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(110)]get; }
        [DispId(0x6f)]
        float TimePercentage { [DispId(0x6f), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x70)]
        decimal PricePerHour { [DispId(0x70), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Currency)]get; }
        [DispId(0x71)]
        string PricePerHourAsString { [DispId(0x71), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]get; }
        [DispId(0x72)]
        string ZoneName { [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x72)]get; }
        [DispId(0x73)]
        int RemainingSurftime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x73)]get; }
        [DispId(0x74)]
        string DisplayText { [return: MarshalAs(UnmanagedType.BStr)][DispId(0x74), MethodImpl(MethodImplOptions.InternalCall)]get; }
        /// <summary>
        /// CountDown is the only property with a setter in ISiteCash4; both accessors share DispId
        /// 0x75 and IDispatch tells them apart as property get versus property put.
        /// </summary>
        [DispId(0x75)]
        bool CountDown { [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)]get; [param: In][DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)]set; }

        /// <summary>
        /// Method DispIds form a separate block starting at 200 and running to 0xd4 (212), with 210
        /// in decimal being 0xd2, so the property and method ranges never collide.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(200)]
        void Credit([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xc9)]
        void Debit([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xca)]
        void Logoff();
        [DispId(0xcb), MethodImpl(MethodImplOptions.InternalCall)]
        void TerminateSession();
        /// <summary>
        /// The return attribute marshals the result as a 4-byte signed integer, and timeout travels
        /// the same way, while amount uses Currency like Credit and Debit.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [DispId(0xcc), MethodImpl(MethodImplOptions.InternalCall)]
        int BeginPullRequest([MarshalAs(UnmanagedType.Currency), In] decimal amount, [MarshalAs(UnmanagedType.I4), In] int timeout);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcd)]
        void CancelPullRequest([MarshalAs(UnmanagedType.I4), In] int transactionId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xce)]
        void CheckChange([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcf)]
        void PayOutChange([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        /// <summary>
        /// Window identifiers travel as plain 4-byte integers and reference as a BSTR, which the
        /// marshaler allocates before the call and frees after it since the parameter is In only.
        /// </summary>
        [DispId(0xd0), MethodImpl(MethodImplOptions.InternalCall)]
        void ActionNotification([MarshalAs(UnmanagedType.I4), In] int wndId, [MarshalAs(UnmanagedType.I4), In] int type, [MarshalAs(UnmanagedType.BStr), In] string reference);
        /// <summary>
        /// silently carries no MarshalAs, so it uses the runtime's default bool marshaling, whereas
        /// isFrame in the URL methods is pinned explicitly to VARIANT_BOOL, where true is -1 and
        /// false is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd1)]
        void CheckAccess([MarshalAs(UnmanagedType.I4), In] int parentWnd, bool silently, [MarshalAs(UnmanagedType.I4), In] int type, [MarshalAs(UnmanagedType.BStr), In] string reference);
        /// <summary>
        /// zoneName is an out VARIANT marked Optional, so late-bound callers may omit it; managed
        /// callers must still supply an out object variable, which receives the VARIANT's content
        /// converted to a managed object.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Currency)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(210)]
        decimal GetPricePerHourForURL([MarshalAs(UnmanagedType.BStr), In] string url, [MarshalAs(UnmanagedType.VariantBool), In] bool isFrame, [Out, MarshalAs(UnmanagedType.Struct), Optional] out object zoneName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd3)]
        void ShowPaymentInfoDialog([MarshalAs(UnmanagedType.I4), In] int parentWnd, [MarshalAs(UnmanagedType.BStr), In] string url, [MarshalAs(UnmanagedType.VariantBool), In] bool isFrame);
        /// <summary>
        /// The result comes back as an IDispatch pointer wrapped in a runtime callable wrapper, so
        /// managed code reaches its members late-bound or by casting to an interface the object
        /// implements.
        /// </summary>
        [DispId(0xd4)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        object CreateCurrencyFormatter();
    }
    /// <summary>
    /// Every ISiteCash4 member is declared again because the runtime does not build a derived COM
    /// interface's vtable from its managed base; each inherited slot must be listed again in the
    /// same order, with new members appended after them.
    /// </summary>
    [ComImport]
    [Guid("01DD16D4-D456-48E3-B5D7-C0F2D99F0E6E")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ISiteCash5 : ISiteCash4
    {
        /// <summary>
        /// These declarations hide the base ones and must repeat their DispIds and marshaling one
        /// for one; changing any of them here alone makes the two managed views of the same COM
        /// slot disagree.
        /// </summary>
        [DispId(100)]
        object GarmeVan { [DispId(100), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        [DispId(0x65)]
        object Devices { [return: MarshalAs(UnmanagedType.IDispatch)][MethodImpl(MethodImplOptions.InternalCall), DispId(0x65)]get; }
        [DispId(0x66)]
        object ProgressBarSettings { [DispId(0x66), MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        [DispId(0x67)]
        object LastSessionInfo { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(0x67), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x68)]
        object ZoneDispatch { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x68)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
        [DispId(0x69)]
        object SessionSettings { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(0x69), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x6a)]
        decimal PricePerPage { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6a)][return: MarshalAs(UnmanagedType.Currency)]get; }
        [DispId(0x6b)]
        bool ShowZoneInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6b)]get; }
        [DispId(0x6c)]
        decimal CurrentBalance { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6c)][return: MarshalAs(UnmanagedType.Currency)]get; }
        [DispId(0x6d)]
        bool CreditStatus { [DispId(0x6d), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(110)]
        bool PullMode { [DispId(110), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x6f)]
        float TimePercentage { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x6f)]get; }
        [DispId(0x70)]
        decimal PricePerHour { [return: MarshalAs(UnmanagedType.Currency)][DispId(0x70), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x71)]
        string PricePerHourAsString { [return: MarshalAs(UnmanagedType.BStr)][DispId(0x71), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x72)]
        string ZoneName { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x72)][return: MarshalAs(UnmanagedType.BStr)]get; }
        [DispId(0x73)]
        int RemainingSurftime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x73)]get; }
        [DispId(0x74)]
        string DisplayText { [return: MarshalAs(UnmanagedType.BStr)][DispId(0x74), MethodImpl(MethodImplOptions.InternalCall)]get; }
        [DispId(0x75)]
        bool CountDown { [DispId(0x75), MethodImpl(MethodImplOptions.InternalCall)]get; [param: In][MethodImpl(MethodImplOptions.InternalCall), DispId(0x75)]set; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(200)]
        void Credit([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xc9)]
        void Debit([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xca)]
        void Logoff();
        [DispId(0xcb), MethodImpl(MethodImplOptions.InternalCall)]
        void TerminateSession();
        [DispId(0xcc), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.I4)]
        int BeginPullRequest([In, MarshalAs(UnmanagedType.Currency)] decimal amount, [In, MarshalAs(UnmanagedType.I4)] int timeout);
        [DispId(0xcd), MethodImpl(MethodImplOptions.InternalCall)]
        void CancelPullRequest([MarshalAs(UnmanagedType.I4), In] int transactionId);
        [DispId(0xce), MethodImpl(MethodImplOptions.InternalCall)]
        void CheckChange([MarshalAs(UnmanagedType.Currency), In] decimal amount);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xcf)]
        void PayOutChange([In, MarshalAs(UnmanagedType.Currency)] decimal amount);
        [DispId(0xd0), MethodImpl(MethodImplOptions.InternalCall)]
        void ActionNotification([In, MarshalAs(UnmanagedType.I4)] int wndId, [In, MarshalAs(UnmanagedType.I4)] int type, [In, MarshalAs(UnmanagedType.BStr)] string reference);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0xd1)]
        void CheckAccess([MarshalAs(UnmanagedType.I4), In] int parentWnd, bool silently, [MarshalAs(UnmanagedType.I4), In] int type, [In, MarshalAs(UnmanagedType.BStr)] string reference);
        [DispId(210), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetPricePerHourForURL([MarshalAs(UnmanagedType.BStr), In] string url, [MarshalAs(UnmanagedType.VariantBool), In] bool isFrame, [Optional, Out, MarshalAs(UnmanagedType.Struct)] out object zoneName);
        [DispId(0xd3), MethodImpl(MethodImplOptions.InternalCall)]
        void ShowPaymentInfoDialog([MarshalAs(UnmanagedType.I4), In] int parentWnd, [In, MarshalAs(UnmanagedType.BStr)] string url, [MarshalAs(UnmanagedType.VariantBool), In] bool isFrame);
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(0xd4), MethodImpl(MethodImplOptions.InternalCall)]
        object CreateCurrencyFormatter();
        /// <summary>
        /// WarningTime is the only member ISiteCash5 adds; its DispId 0x76 (118) continues the
        /// property range right after CountDown's 0x75, and it sits last so every inherited vtable
        /// slot keeps its position.
        /// </summary>
        [DispId(0x76)]
        int WarningTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x76)]get; }
    }
}
