/*
 * Declares a managed view of a COM dual interface made of read-only properties (integers,
 * booleans, BSTR strings, CURRENCY amounts and IDispatch objects) followed by methods that take
 * BSTR or integer arguments and return a flag, amount, string or object, or nothing. A caller
 * obtains the interface by casting a COM object that exposes it. The runtime's COM interop layer
 * then forwards each property read or method call, converting arguments and results by the
 * MarshalAs rules on each member. Every read goes to the COM object at the moment of the call, so
 * values are not cached on the managed side.
 */
namespace SitePhoneDllLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid is the interface ID the runtime passes to QueryInterface when a COM object is cast
    /// to this type, so it must match the ID the COM side exposes. The dual flags allow calls
    /// either through the vtable or by DispId through IDispatch. Vtable calls bind by slot
    /// position, so the members below must keep their declared order; inserting, removing or
    /// reordering one shifts every later slot.
    /// </summary>
    [ComImport, Guid("9CB08742-5653-48F3-805A-74F789596205"), TypeLibType((TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
    public interface IVoIPPlugin
    {
        /// <summary>
        /// Each DispId must equal the one the COM type publishes, because late-bound callers look
        /// members up by these numbers. InternalCall with the Runtime code type marks the getter as
        /// having no managed body. Integer codes such as this one and State are passed through
        /// unchanged, and their meanings come from the COM side.
        /// </summary>
        [DispId(1)]
        int ProviderType { [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(2)]
        string IncomingAddress { [DispId(2)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// IDispatch results arrive as runtime callable wrappers typed object, so the returned
        /// object's members can only be reached by late binding, for example through dynamic or
        /// reflection.
        /// </summary>
        [DispId(3)]
        object SystemCountry { [DispId(3)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(4)]
        object Countries { [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
        [DispId(5)]
        bool PhoneCallsEnabled { [DispId(5)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(6)]
        bool UserCallsEnabled { [DispId(6)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(7)]
        bool TextMessagingEnabled { [DispId(7)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(8)]
        int State { [DispId(8)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(9)]
        int OfflineStateReason { [DispId(9)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(10)]
        string CallAddress { [DispId(10)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(11)]
        int CallDuration { [DispId(11)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(12)]
        int CallStatus { [DispId(12)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(13)]
        int CallType { [DispId(13)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(14)]
        int CallFailureReason { [DispId(14)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// CURRENCY is a 64-bit integer scaled by 10,000, so amounts carry exactly four decimal
        /// places: a raw value of 525 arrives as the decimal 0.0525. The same conversion applies to
        /// CallPrice, MessagePrice and the three callee pricing methods.
        /// </summary>
        [DispId(15)]
        decimal CallRate { [DispId(15)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        [DispId(16)]
        decimal CallPrice { [DispId(16)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        [DispId(20)]
        int MessageDeliveryStatus { [DispId(20)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(21)]
        int MessageDeliveryFailureReason { [DispId(21)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(22)]
        decimal MessagePrice { [DispId(22)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        /// <summary>
        /// The DispIds jump here and earlier (16 to 20, 22 to 30); late binding only needs each
        /// number to match, not to be contiguous.
        /// </summary>
        [DispId(30)]
        string Title { [DispId(30)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(31)]
        bool AccessFromSkin { [DispId(31)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(32)]
        bool AccessFromStartMenu { [DispId(32)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(33)]
        bool StartAsDialog { [DispId(33)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(34)]
        bool ShowDialPad { [DispId(34)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        [DispId(35)]
        bool ShowServicePad { [DispId(35)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Every property declares only a getter, so managed code can read but never assign any of
        /// these values.
        /// </summary>
        [DispId(36)]
        object Services { [DispId(36)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

        /// <summary>
        /// With [In] BStr, the marshaler allocates a BSTR copy of the managed string for the call
        /// and frees it afterwards. A null string travels as a null BSTR, and how that is handled
        /// is up to the COM object.
        /// </summary>
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool CalleeIsUser([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        /// <summary>
        /// The marshaler converts the returned BSTR to a managed string and frees the native one,
        /// so callers get an ordinary string with no cleanup to do.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(51)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string NormalizePhoneNumber([In, MarshalAs(UnmanagedType.BStr)] string countryCode, [In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(52)]
        bool IsCalleeAllowed([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(53)]
        bool IsCalleeAllowedForSMS([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        /// <summary>
        /// No member declares PreserveSig, so a failing HRESULT from any call, including these
        /// pricing lookups, is thrown as an exception rather than returned. Callers that want a
        /// fallback must catch it.
        /// </summary>
        [DispId(54), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleeRateForCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(55)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleeFeeForCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(56), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleePriceForSMS([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(57)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCalleeCountryCode([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(58)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetCalleeCountry([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);

        /// <summary>
        /// These call-control methods return nothing, so success shows only as the absence of an
        /// exception. Any resulting state has to be read separately, for instance through
        /// CallStatus or CallFailureReason.
        /// </summary>
        [DispId(60), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void StartCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(61), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AnswerCall();
        [DispId(62), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RejectCall();
        [DispId(63), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void FinishCall();
        [DispId(64), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void HoldCall();
        [DispId(65), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ResumeCall();
        /// <summary>
        /// Both arguments are BSTRs of the same type, so the compiler cannot catch them being
        /// swapped at a call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(66)]
        void SendTextMessage([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber, [In, MarshalAs(UnmanagedType.BStr)] string message);
        /// <summary>
        /// The key is sent as a plain 32-bit integer with no managed validation; the COM object
        /// decides which values it accepts.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(67)]
        void SendDTMF([In] int dtmfKey);
    }
}
