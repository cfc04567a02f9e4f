/*
 * Declares COM interop types for two VoIP provider components: two dispatch-only event interfaces
 * and two creatable classes, SkypeProvider and SipProvider. Every class member is extern with
 * InternalCall and has no managed body, so the runtime forwards each call to the registered COM
 * object. Configure takes account, server, proxy, STUN and device settings, and Connect and
 * Disconnect act on the connection. Calls are driven by methods that pick a call by an int id, and
 * text messages by SendTextMessage. Results come back through getter properties such as the
 * failure reason texts, or through the event interfaces, whose call and message callbacks carry
 * the same kind of int id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace SitePhoneDllLib
{
    /// <summary>
    /// Dispatch-only outgoing interface. The Guid identifies it to COM, and each DispId is the
    /// number a COM source uses to invoke a handler, so changing either breaks the binding. Its
    /// five callbacks, numbered 9001 to 9005, carry no arguments and report only which kind of
    /// change occurred.
    /// </summary>
    [ComImport, Guid("092ABC80-C679-4F4E-9896-EF813546A91E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IVoIPPluginEvents
    {
        /// <summary>
        /// PreserveSig keeps the declared signature, so the runtime does not turn a failing HRESULT
        /// from the handler into an exception.
        /// </summary>
        [DispId(9001)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnStateChanged();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9002)]
        void OnCallStateChanged();
        [DispId(9003), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCallPriceChanged();
        [DispId(9004), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCallDurationChanged();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9005)]
        void OnMessageStateChanged();
    }

    /// <summary>
    /// ComImport class bound to a COM class id. Constructing it with new asks COM to create the
    /// registered object, and ClassInterfaceType.None means no extra class interface is generated
    /// for it. Unlike SipProvider, it names no event source interface here.
    /// </summary>
    [ComImport, Guid("66BE78B3-EDDA-43C7-A890-6136746599BC"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SkypeProvider : IVoIPProvider
    {
        /// <summary>
        /// InternalCall members have no managed body; the runtime dispatches each one to the COM
        /// object, and the int id parameter selects the call to act on.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void AnswerCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void CalleeIsUser([MarshalAs(UnmanagedType.BStr), In] string callee);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void ClearUsageHistory();
        /// <summary>
        /// Strings cross as BSTRs, and the trailing settings are optional. Omitted strings pass
        /// null, and omitted ports and voiceOptions pass 0, so a minimal call supplies only
        /// notifyWnd, account name, password, auth name, server name and server port.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Configure([In] int notifyWnd, [MarshalAs(UnmanagedType.BStr), In] string accountName, [MarshalAs(UnmanagedType.BStr), In] string password, [MarshalAs(UnmanagedType.BStr), In] string authName, [MarshalAs(UnmanagedType.BStr), In] string serverName, [In] ushort serverPort, [MarshalAs(UnmanagedType.BStr), In] string outboundProxy = null, [In] ushort outboundProxyPort = 0, [MarshalAs(UnmanagedType.BStr), In] string stunServer = null, [In] ushort stunServerPort = 0, [In] ushort voiceOptions = 0, [MarshalAs(UnmanagedType.BStr), In] string parameters = null, [MarshalAs(UnmanagedType.BStr), In] string audioInDeviceName = null, [MarshalAs(UnmanagedType.BStr), In] string audioOutDeviceName = null, [MarshalAs(UnmanagedType.BStr), In] string videoInDevice = null);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Disconnect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void FinishCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void HoldCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void RejectCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void ResumeCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void SendCallDTMF([In] int id, [In] int dtmfKey);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern int SendTextMessage([MarshalAs(UnmanagedType.BStr), In] string phoneNumber, [MarshalAs(UnmanagedType.BStr), In] string message);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void SetVoiceOptions(ushort voiceOptions);
        /// <summary>
        /// Returns an int from the COM object; the call-control methods here and the call events in
        /// _IVoIPProviderEvents all identify a call by an int id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern int StartCall([MarshalAs(UnmanagedType.BStr), In] string callee);
        /// <summary>
        /// Read-only properties whose DispIds are what late-bound callers use to find each getter.
        /// These numbers differ from the ones SipProvider declares for the same property names, so
        /// they cannot be swapped between the two classes.
        /// </summary>
        [DispId(1610678276)]
        public extern decimal AccountBalance { [return: MarshalAs(UnmanagedType.Currency)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678277)]
        public extern string AccountBalanceCurrency { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(1610678275)]
        public extern string AccountName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678291)]
        public extern string CallFailureReasonText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678274)]
        public extern string ClientVersion { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678284)]
        public extern string ConnectionFailureReasonText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678292)]
        public extern string IncomingCaller { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678283)]
        public extern int ReconnectPeriod { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678273)]
        public extern string ServerName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678282)]
        public extern bool SupportsReconnect { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(1610678294)]
        public extern string TextMessageFailureReasonText { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    /// <summary>
    /// Dispatch-only event interface with DispIds 0x3e9 to 0x3ef. State and reason codes arrive as
    /// short values whose meaning the COM component defines, and the call and text-message events
    /// identify their subject by an int id.
    /// </summary>
    [ComImport, Guid("81384BDA-7DA5-445D-AF06-ACE3B14F6426"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IVoIPProviderEvents
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3e9)]
        void OnConnectionStateChanged([In] short state);
        [DispId(0x3ea), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnConnectionFailed([In] short reason, [MarshalAs(UnmanagedType.BStr), In] string reasonDescription = "0");
        [DispId(0x3eb), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnCallStateChanged([In] int id, [In] short state, [MarshalAs(UnmanagedType.BStr), In] string callee = "0");
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x3ec)]
        void OnCallFailed([In] int id, [In] short reason, [MarshalAs(UnmanagedType.BStr), In] string reasonDescription = "0");
        [DispId(0x3ed), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTextMessageStateChanged([In] int id, [In] short state);
        [DispId(0x3ee), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnTextMessageFailed([In] int id, [In] short reason, [MarshalAs(UnmanagedType.BStr), In] string reasonDescriptionText = "0");
        /// <summary>
        /// When the event is raised without coordinates, posX and posY are -1.
        /// </summary>
        [DispId(0x3ef), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void DisplayInfo([In] bool show, [In] int posX = -1, [In] int posY = -1);
    }

    /// <summary>
    /// Creatable COM class like SkypeProvider, but ComSourceInterfaces names _IVoIPProviderEvents
    /// as its event source. The string is a null-terminated list of interface type names, so
    /// another source interface would be appended before the terminator.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("26A16409-30C8-4FDD-8964-01EC6F393270"), ComSourceInterfaces("SitePhoneDllLib._IVoIPProviderEvents\0"), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class SipProvider : IVoIPProvider
    {
        /// <summary>
        /// Same optional-parameter defaults as SkypeProvider.Configure: omitted strings are null,
        /// and omitted ports and voiceOptions are 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Configure([In] int notifyWnd, [MarshalAs(UnmanagedType.BStr), In] string accountName, [MarshalAs(UnmanagedType.BStr), In] string password, [MarshalAs(UnmanagedType.BStr), In] string authName, [MarshalAs(UnmanagedType.BStr), In] string serverName, [In] ushort serverPort, [MarshalAs(UnmanagedType.BStr), In] string outboundProxy = null, [In] ushort outboundProxyPort = 0, [MarshalAs(UnmanagedType.BStr), In] string stunServer = null, [In] ushort stunServerPort = 0, [In] ushort voiceOptions = 0, [MarshalAs(UnmanagedType.BStr), In] string parameters = null, [MarshalAs(UnmanagedType.BStr), In] string audioInDeviceName = null, [MarshalAs(UnmanagedType.BStr), In] string audioOutDeviceName = null, [MarshalAs(UnmanagedType.BStr), In] string videoInDevice = null);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void SendCallDTMF([In] int id, [In] int dtmfKey);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void AnswerCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void HoldCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void ResumeCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void RejectCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void SetVoiceOptions(ushort voiceOptions);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void CalleeIsUser([MarshalAs(UnmanagedType.BStr), In] string callee);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern int StartCall([MarshalAs(UnmanagedType.BStr), In] string callee);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void FinishCall([In] int id);
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void ClearUsageHistory();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern void Disconnect();
        /// <summary>
        /// Returns an int; OnTextMessageStateChanged and OnTextMessageFailed report text messages
        /// by an int id.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        public extern int SendTextMessage([MarshalAs(UnmanagedType.BStr), In] string phoneNumber, [MarshalAs(UnmanagedType.BStr), In] string message);
        /// <summary>
        /// Currency marshalling works as in SkypeProvider: the 64-bit CURRENCY value is divided by
        /// 10,000 to form the decimal.
        /// </summary>
        [DispId(0x60010d04)]
        public extern decimal AccountBalance { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Currency)] get; }
        [DispId(0x60010d05)]
        public extern string AccountBalanceCurrency { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d03)]
        public extern string AccountName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d13)]
        public extern string CallFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d02)]
        public extern string ClientVersion { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d0c)]
        public extern string ConnectionFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d14)]
        public extern string IncomingCaller { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d0b)]
        public extern int ReconnectPeriod { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        [DispId(0x60010d01)]
        public extern string ServerName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(0x60010d0a)]
        public extern bool SupportsReconnect { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// The three FailureReasonText getters give text for connection, call and text-message
        /// failures, next to the short reason codes that the failure events carry.
        /// </summary>
        [DispId(0x60010d16)]
        public extern string TextMessageFailureReasonText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
