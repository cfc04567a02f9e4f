/*
 * Declares a dual COM interface that .NET code uses to drive a plugin object. Read-only properties
 * report the provider type, connection state, call and message results and prices, and display
 * settings. Methods check and price a callee, start, answer, reject, hold, resume and finish a
 * call, send a text message or DTMF key, and reset call or SMS status. Every member is
 * InternalCall, so the runtime forwards each call to the COM object rather than running a .NET
 * body. Late-bound IDispatch callers reach each member through the DispId shown on it.
 */
namespace SitePhoneDllLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The dual flags let callers bind two ways: through the vtable, where declaration order fixes
    /// each slot, or through IDispatch by DispId. Reordering members or changing a DispId breaks
    /// binding to the existing COM object. The Guid is the interface ID requested from that object.
    /// </summary>
    [ComImport, Guid("050BAFF9-7AA4-4CD6-A04B-71CF774614F1"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IVoIPPlugin2 : IVoIPPlugin
    {
        /// <summary>
        /// Property DispIds run from 1 to 16, then from 20 to 22, then from 0x1e to 0x24 (30 to
        /// 36). The numbers in the gaps are not assigned to any member of this interface.
        /// </summary>
        [DispId(1)]
        int ProviderType { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        [DispId(2)]
        string IncomingAddress { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] get; }

        /// <summary>
        /// IDispatch returns arrive as object wrappers around COM objects. Use them through late
        /// binding or by casting to a matching interface.
        /// </summary>
        [DispId(3)]
        object SystemCountry { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(3)] get; }

        [DispId(4)]
        object Countries { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(4)] get; }

        [DispId(5)]
        bool PhoneCallsEnabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(5)] get; }

        [DispId(6)]
        bool UserCallsEnabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(6)] get; }

        [DispId(7)]
        bool TextMessagingEnabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(7)] get; }

        [DispId(8)]
        int State { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; }

        [DispId(9)]
        int OfflineStateReason { [MethodImpl(MethodImplOptions.InternalCall), DispId(9)] get; }

        [DispId(10)]
        string CallAddress { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(10)] get; }

        [DispId(11)]
        int CallDuration { [MethodImpl(MethodImplOptions.InternalCall), DispId(11)] get; }

        [DispId(12)]
        int CallStatus { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] get; }

        [DispId(13)]
        int CallType { [MethodImpl(MethodImplOptions.InternalCall), DispId(13)] get; }

        [DispId(14)]
        int CallFailureReason { [MethodImpl(MethodImplOptions.InternalCall), DispId(14)] get; }

        /// <summary>
        /// Currency marshals as the COM 64-bit fixed-point type with four decimal places. For
        /// example, a raw value of 12345 arrives as decimal 1.2345.
        /// </summary>
        [DispId(15)]
        decimal CallRate { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(15)] get; }

        [DispId(16)]
        decimal CallPrice { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(16)] get; }

        [DispId(20)]
        int MessageDeliveryStatus { [MethodImpl(MethodImplOptions.InternalCall), DispId(20)] get; }

        [DispId(21)]
        int MessageDeliveryFailureReason { [MethodImpl(MethodImplOptions.InternalCall), DispId(21)] get; }

        [DispId(22)]
        decimal MessagePrice { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall), DispId(22)] get; }

        /// <summary>
        /// 0x1e is 30, the first id after the message properties at 20 to 22.
        /// </summary>
        [DispId(0x1e)]
        string Title { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1e)] get; }

        [DispId(0x1f)]
        bool AccessFromSkin { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x1f)] get; }

        [DispId(0x20)]
        bool AccessFromStartMenu { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x20)] get; }

        [DispId(0x21)]
        bool StartAsDialog { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x21)] get; }

        [DispId(0x22)]
        bool ShowDialPad { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x22)] get; }

        [DispId(0x23)]
        bool ShowServicePad { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x23)] get; }

        [DispId(0x24)]
        object Services { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0x24)] get; }

        /// <summary>
        /// None of these methods has PreserveSig. A failing HRESULT is therefore raised as an
        /// exception, and the declared return value comes from the COM out-parameter. DispIds 50 to
        /// 0x3a (58) cover checking, pricing and country lookup for a callee.
        /// </summary>
        [DispId(50), MethodImpl(MethodImplOptions.InternalCall)]
        bool CalleeIsUser([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        /// <summary>
        /// Both arguments go in as BSTRs, and the BSTR that comes back is converted to a .NET
        /// string.
        /// </summary>
        [DispId(0x33), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string NormalizePhoneNumber([In, MarshalAs(UnmanagedType.BStr)] string countryCode, [In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);
        [DispId(0x34), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsCalleeAllowed([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(0x35), MethodImpl(MethodImplOptions.InternalCall)]
        bool IsCalleeAllowedForSMS([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(0x36), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleeRateForCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(0x37), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleeFeeForCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(0x38), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)]
        decimal GetCalleePriceForSMS([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(0x39), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetCalleeCountryCode([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);
        [DispId(0x3a), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetCalleeCountry([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber);
        /// <summary>
        /// The call-control methods use DispIds 60 to 66. Unlike the matching IVoIPProvider
        /// methods, they take no call id.
        /// </summary>
        [DispId(60), MethodImpl(MethodImplOptions.InternalCall)]
        void StartCall([In, MarshalAs(UnmanagedType.BStr)] string userOrPhoneNumber);
        [DispId(61), MethodImpl(MethodImplOptions.InternalCall)]
        void AnswerCall();
        [DispId(62), MethodImpl(MethodImplOptions.InternalCall)]
        void RejectCall();
        [DispId(63), MethodImpl(MethodImplOptions.InternalCall)]
        void FinishCall();
        [DispId(64), MethodImpl(MethodImplOptions.InternalCall)]
        void HoldCall();
        [DispId(65), MethodImpl(MethodImplOptions.InternalCall)]
        void ResumeCall();
        [DispId(66), MethodImpl(MethodImplOptions.InternalCall)]
        void SendTextMessage([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber, [In, MarshalAs(UnmanagedType.BStr)] string message);
        /// <summary>
        /// dtmfKey is passed as a plain int, and this interface places no range on it.
        /// </summary>
        [DispId(67), MethodImpl(MethodImplOptions.InternalCall)]
        void SendDTMF([In] int dtmfKey);

        /// <summary>
        /// 0x44 is 68, which follows SendDTMF at 67. ResetCallStatus takes 0x45 (69) and
        /// ResetSmsStatus takes 70.
        /// </summary>
        [DispId(0x44)]
        bool InternalNumbersEnabled { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x44)] get; }

        [DispId(0x45), MethodImpl(MethodImplOptions.InternalCall)]
        void ResetCallStatus();
        [DispId(70), MethodImpl(MethodImplOptions.InternalCall)]
        void ResetSmsStatus();
    }
}
