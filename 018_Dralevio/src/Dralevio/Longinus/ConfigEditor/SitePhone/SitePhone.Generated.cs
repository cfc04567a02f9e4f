/*
 * Defines numeric codes for call failures, call states, connection failures, connection states,
 * and text message failures and states. The four call and connection enums are stored as short,
 * while the two text message enums are int, so a raw number must be cast at the matching width.
 * Every enum uses -1 for Unknown, and each failure-reason enum also uses -2 for InternalError.
 */
namespace Dralevio.Longinus.ConfigEditor.SitePhone {
    
    
    public enum CallFailureReason : short {
        
        InternalError = -2,
        
        Unknown = -1,
        
        /// <summary>
        /// 0 is a real error kind here, so default(CallFailureReason), the value of an unset field,
        /// reads as MiscError rather than as "no failure".
        /// </summary>
        MiscError = 0,
        
        CalleeNotFound = 1,
        
        UserIsOffline = 2,
        
        NoProxyFound = 3,
        
        SessionTerminated = 4,
        
        NoCommonCodec = 5,
        
        SoundIOError = 6,
        
        RemoteDeviceError = 7,
        
        BlockedByRecipient = 8,
        
        RecipientNotFriend = 9,
        
        SoundRecordingError = 10,
        
        NotAuthorizedByRecipient = 11,
        
        Forbidden = 12,
        
        EmptyPhoneNumber = 13,
        
        NotEnoughCredit = 14,
        
        NotEnoughProviderCredit = 15,
    }
    
    public enum CallState : short {
        
        Unknown = -1,
        
        /// <summary>
        /// Unplaced is 0 and so is the default of an unset field. The numbers follow no single
        /// lifecycle, so Failed is 3 and Ringing is 4.
        /// </summary>
        Unplaced = 0,
        
        Routing = 1,
        
        EarlyMedia = 2,
        
        Failed = 3,
        
        Ringing = 4,
        
        InProgress = 5,
        
        OnHold = 6,
        
        Finished = 7,
        
        Missed = 8,
        
        Refused = 9,
        
        Busy = 10,
        
        Cancelled = 11,
        
        LocalHold = 12,
        
        RemoteHold = 13,
        
        VoicemailBufferingGreeting = 14,
        
        VoicemailPlayingGreeting = 15,
        
        VoicemailRecording = 16,
        
        VoicemailUploading = 17,
        
        VoicemailSent = 18,
        
        VoicemailCancelled = 19,
        
        VoicemailFailed = 20,
        
        Transferring = 21,
        
        Transferred = 22,
        
        Finishing = 23,
        
        Incoming = 24,
    }
    
    public enum ConnectionFailedReason : short {
        
        InternalError = -2,
        
        Unknown = -1,
        
        /// <summary>
        /// Unlike the call and text message failure enums, where 0 is MiscError, 0 here means OK.
        /// </summary>
        OK = 0,
        
        AttachmentFailed = 1,
        
        AuthorizationRequired = 2,
        
        ServerNotFound = 3,
        
        ServiceUnavailable = 4,
        
        AccessDenied = 5,
        
        PaymentRequired = 6,
        
        SkypeIsNotRunning = 7,
    }
    
    public enum ConnectionState : short {
        
        Failed = -2,
        
        Unknown = -1,
        
        /// <summary>
        /// Offline is 0 and is the default. Failed sits at -2, below Unknown, so only Connecting,
        /// Disconnecting and Online are above zero.
        /// </summary>
        Offline = 0,
        
        Connecting = 1,
        
        Disconnecting = 2,
        
        Online = 3,
    }
    
    /// <summary>
    /// The same number means different things across these enums: 12 is CalleeNotFound here but
    /// Forbidden in CallFailureReason.
    /// </summary>
    public enum TextMessageFailureReason {
        
        InternalError = -2,
        
        Unknown = -1,
        
        MiscError = 0,
        
        ServerConnectFailed = 1,
        
        NoSmsCapability = 2,
        
        NotEnoughProviderCredit = 3,
        
        InvalidConfirmationCode = 4,
        
        UserBlocked = 5,
        
        IPBlocked = 6,
        
        NodeBlocked = 7,
        
        Forbidden = 8,
        
        NotEnoughCredit = 9,
        
        EmptyPhoneNumber = 10,
        
        EmptyText = 11,
        
        CalleeNotFound = 12,
    }
    
    public enum TextMessageState {
        
        Unknown = -1,
        
        Received = 0,
        
        Read = 1,
        
        Composing = 2,
        
        SendingToServer = 3,
        
        SentToServer = 4,
        
        Delivered = 5,
        
        SomeTargetsFailed = 6,
        
        Failed = 7,
    }
}
