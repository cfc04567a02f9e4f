/*
 * Defines the severity levels and the numeric event codes that log entries carry.
 */
namespace SiteRemoteDll.ServiceClient
{
    using System.CodeDom.Compiler;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    /// <summary>
    /// Levels rise in steps of 10 from Noise to FatalError, so a threshold test such as level &gt;=
    /// Warning passes Warning (30), Error (40) and FatalError (50).
    /// </summary>
    public enum LogLevel
    {
        Noise = 0,
        Debug = 10,
        Info = 20,
        Warning = 30,
        Error = 40,
        FatalError = 50
    }

    /// <summary>
    /// Each product owns a block of codes. For example, GarmeVan starts at 0x3e8 (1000), SiteCash
    /// at 0x7d0 (2000) and SiteRemote at 0x1770 (6000), and the Generic entry is the base of each
    /// block.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Generic is zero, which is also the default for a LogType that has not been set.
        /// </summary>
        Generic = 0,
        GarmeVanGeneric = 0x3e8,
        GarmeVanStarted = 0x3e9,
        GarmeVanClosed = 0x3ea,
        GarmeVanCrashed = 0x3eb,
        Navigation = 0x3ec,
        FrameNavigation = 0x3ed,
        ScreensaverActivated = 0x3ee,
        ScreensaverDeactivated = 0x3ef,
        Printer = 0x3f0,
        EMail = 0x3f1,
        DialUpGeneric = 0x3f2,
        DialUpConnected = 0x3f3,
        DialUpDisconnected = 0x3f4,
        Script = 0x3f5,
        Custom = 0x3f6,
        EmergencyReboot = 0x3f7,
        StandBy = 0x3f8,
        StandByResume = 0x3f9,
        MonitorOff = 0x3fa,
        MonitorOn = 0x3fb,
        /// <summary>
        /// 0x44c is 1100, which falls inside the block that begins at 0x3e8 (1000).
        /// </summary>
        SiteSkinGeneric = 0x44c,
        SiteCashGeneric = 0x7d0,
        SiteCashStarted = 0x7d1,
        SiteCashClosed = 0x7d2,
        SiteCashSessionBegin = 0x7d3,
        SiteCashSessionEnd = 0x7d4,
        SiteCashCredit = 0x7d5,
        SiteCashDebit = 0x7d6,
        SiteCashManualClearance = 0x7d7,
        SiteCashAccAmount = 0x7d8,
        /// <summary>
        /// Device codes form a sub-block from 0x834 (2100) up to SiteCashLastDevice at 0x898
        /// (2200). Each device takes the next number, so Coin_RS at 0x84a is 2122.
        /// </summary>
        SiteCashDevicesGenric = 0x834,
        ACOSSmartCard = 0x835,
        EMP800 = 0x836,
        PCCredit = 0x837,
        DummyDevice = 0x838,
        GlobalBill = 0x839,
        SiteCafe = 0x83a,
        CCTalk = 0x83b,
        CodeAccess = 0x83c,
        MMICoinCollector = 0x83d,
        SmileyNV4 = 0x83e,
        HW200USB = 0x83f,
        CreditCard = 0x840,
        MobilHandel = 0x841,
        AVTKrone = 0x842,
        TimeLimitter = 0x843,
        Azkoyen = 0x844,
        LoeweIOCard = 0x845,
        MicrocoinTL4 = 0x846,
        PulseDevice = 0x847,
        CointUSBInterface = 0x848,
        BillValidator = 0x849,
        Coin_RS = 0x84a,
        SiteCashLastDevice = 0x898,
        /// <summary>
        /// The remaining blocks start at round thousands: 0xbb8 is 3000, 0xfa0 is 4000, 0x1388 is
        /// 5000, 0x1770 is 6000 and 0x1b58 is 7000.
        /// </summary>
        SiteCoachGeneric = 0xbb8,
        SiteDogGeneric = 0xfa0,
        SiteCamGeneric = 0x1388,
        SiteRemoteGeneric = 0x1770,
        SiteRemoteStartup = 0x1771,
        SiteRemoteShutdown = 0x1772,
        SiteRemoteInvalidTime = 0x1773,
        SitePhoneGeneric = 0x1b58,
        SitePhoneStartup = 0x1b59,
        SitePhoneShutdown = 0x1b5a,
        SitePhoneProviderUserLoginFailed = 0x1b5b,
        SitePhoneProviderNotRunning = 0x1b5c,
        SitePhoneProviderConnectionProblem = 0x1b5d,
        SitePhoneProviderLowBalance = 0x1b5e,
        SitePhoneProviderZeroBalance = 0x1b5f,
        /// <summary>
        /// Codes here skip 0x1b60 and 0x1b61, and SitePhoneSMSCompleted jumps to 0x1b6c, so a code
        /// cannot be worked out by counting members.
        /// </summary>
        SitePhoneCallStarted = 0x1b62,
        SitePhoneUserCallStarted = 0x1b63,
        SitePhoneCallCompleted = 0x1b64,
        SitePhoneCallNotAllowed = 0x1b65,
        SitePhoneSMSCompleted = 0x1b6c
    }
}
