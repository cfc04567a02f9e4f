/*
 * Declares an IUnknown-based COM interface for a VoIP provider object. Configure supplies account,
 * server, proxy, STUN, voice, parameter and device settings. Connect and Disconnect manage the
 * link, and the call, text-message and DTMF methods act on calls by int id. Read-only properties
 * report account, balance, reconnect and failure-reason text. Because the interface is
 * IUnknown-only, every call goes through the vtable in declaration order, so members must keep
 * their current order, and the DispIds do not select a slot.
 */
namespace SitePhoneDllLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// FOleAutomation marks the interface as using only Automation-compatible types. This is why
    /// strings travel as BSTR and money travels as CURRENCY.
    /// </summary>
    [ComImport, Guid("F8572052-4C4A-475B-863B-0980FF6ABDAB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IVoIPProvider
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CalleeIsUser([In, MarshalAs(UnmanagedType.BStr)] string callee);

        /// <summary>
        /// 1610678273 is 0x60010001 written in decimal, the first of the 0x6001xxxx ids that the
        /// other properties continue.
        /// </summary>
        [DispId(1610678273)]
        string ServerName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60010002)]
        string ClientVersion { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60010003)]
        string AccountName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// CURRENCY has four decimal places, so a raw 15000 arrives as 1.5. The currency's name is
        /// read separately from AccountBalanceCurrency.
        /// </summary>
        [DispId(0x60010004)]
        decimal AccountBalance { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] get; }

        [DispId(0x60010005)]
        string AccountBalanceCurrency { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Only the first six arguments are required; the rest default to null or 0 when a C#
        /// caller omits them. Ports are ushort, so their range is 0 to 65535, and notifyWnd travels
        /// as a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Configure([In] int notifyWnd, [In, MarshalAs(UnmanagedType.BStr)] string accountName, [In, MarshalAs(UnmanagedType.BStr)] string password, [In, MarshalAs(UnmanagedType.BStr)] string authName, [In, MarshalAs(UnmanagedType.BStr)] string serverName, [In] ushort serverPort, [In, MarshalAs(UnmanagedType.BStr)] string outboundProxy = null, [In] ushort outboundProxyPort = 0, [In, MarshalAs(UnmanagedType.BStr)] string stunServer = null, [In] ushort stunServerPort = 0, [In] ushort voiceOptions = 0, [In, MarshalAs(UnmanagedType.BStr)] string parameters = null, [In, MarshalAs(UnmanagedType.BStr)] string audioInDeviceName = null, [In, MarshalAs(UnmanagedType.BStr)] string audioOutDeviceName = null, [In, MarshalAs(UnmanagedType.BStr)] string videoInDevice = null);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetVoiceOptions(ushort voiceOptions);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect();
        [DispId(0x6001000a)]
        bool SupportsReconnect { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x6001000b)]
        int ReconnectPeriod { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x6001000c)]
        string ConnectionFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// StartCall returns an int. AnswerCall through ResumeCall, and SendCallDTMF, take an int
        /// id of the same type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int StartCall([In, MarshalAs(UnmanagedType.BStr)] string callee);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AnswerCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RejectCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FinishCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void HoldCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResumeCall([In] int id);
        [DispId(0x60010013)]
        string CallFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x60010014)]
        string IncomingCaller { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// There is no PreserveSig, so the int return is the COM out value, and a failing HRESULT
        /// throws instead of returning.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        int SendTextMessage([In, MarshalAs(UnmanagedType.BStr)] string phoneNumber, [In, MarshalAs(UnmanagedType.BStr)] string message);
        [DispId(0x60010016)]
        string TextMessageFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// This method takes the call id as well as the key, whereas IVoIPPlugin2.SendDTMF takes
        /// only the key.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SendCallDTMF([In] int id, [In] int dtmfKey);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ClearUsageHistory();
    }
}
