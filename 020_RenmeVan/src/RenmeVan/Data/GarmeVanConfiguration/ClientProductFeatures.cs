/*
 * A 64-bit flag set built from ClientProductFeature ordinals. Each single flag is 1 shifted left
 * by its feature's ordinal, and the named groups are ORs of those bits. Each group extends the
 * previous one, ending in a mask of the low sixteen bits. Test a feature with a bitwise AND or
 * HasFlag against these values.
 */
using System;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [Flags]
    public enum ClientProductFeatures : ulong
    {
        None = 0,
        /// <summary>
        /// Sets bits 0 through 62, so it contains every defined flag and group, and HasFlag returns
        /// true for any of them.
        /// </summary>
        Unknown = 0x7FFFFFFFFFFFFFFF,

        /// <summary>
        /// Example: RemoteManagement is 1 &lt;&lt; 0 = 0x1, Browser is 1 &lt;&lt; 8 = 0x100 and
        /// Mobile is 1 &lt;&lt; 20 = 0x100000. A ClientProductFeature value of 64 or more would
        /// wrap, because C# uses only the low six bits of a ulong shift count.
        /// </summary>
        RemoteManagement = 1uL << (int)ClientProductFeature.RemoteManagement,
        AppMonitoring = 1uL << (int)ClientProductFeature.AppMonitoring,
        InputMonitoring = 1uL << (int)ClientProductFeature.InputMonitoring,
        DesktopMonitoring = 1uL << (int)ClientProductFeature.DesktopMonitoring,
        UserRestriction = 1uL << (int)ClientProductFeature.UserRestriction,
        WindowsShell = 1uL << (int)ClientProductFeature.WindowsShell,
        SystemMaintenance = 1uL << (int)ClientProductFeature.SystemMaintenance,
        PrinterManagement = 1uL << (int)ClientProductFeature.PrinterManagement,
        Browser = 1uL << (int)ClientProductFeature.Browser,
        EMailClient = 1uL << (int)ClientProductFeature.EMailClient,
        DigitalSignagePlayer = 1uL << (int)ClientProductFeature.DigitalSignagePlayer,
        PaymentOperations = 1uL << (int)ClientProductFeature.PaymentOperations,
        TouchScreenKeyboard = 1uL << (int)ClientProductFeature.TouchScreenKeyboard,
        InternetContentFilter = 1uL << (int)ClientProductFeature.InternetContentFilter,
        VideoMail = 1uL << (int)ClientProductFeature.VideoMail,
        Telephony = 1uL << (int)ClientProductFeature.Telephony,
        Mobile = 1uL << (int)ClientProductFeature.Mobile,


        // Virtual Feature Groups

        UserMonitoring = (1uL << (int)ClientProductFeature.AppMonitoring) |
                         (1uL << (int)ClientProductFeature.InputMonitoring) |
                         (1uL << (int)ClientProductFeature.DesktopMonitoring) |
                         (1uL << (int)ClientProductFeature.UserRestriction),
        
        SystemMonitoring = (1uL << (int)ClientProductFeature.SystemMaintenance) |
                           (1uL << (int)ClientProductFeature.PrinterManagement),
        
        /// <summary>
        /// Bits 0–4, 6 and 7, which gives 0xDF; the next group adds bit 10, giving 0x4DF.
        /// </summary>
        ThinClient = RemoteManagement | UserMonitoring | SystemMonitoring,

        DigitalSignageClient = ThinClient | (1uL << (int)ClientProductFeature.DigitalSignagePlayer),

        /// <summary>
        /// Adding WindowsShell, Browser and EMailClient fills bits 0–10, so this equals 0x7FF.
        /// </summary>
        RichClientStandard = DigitalSignageClient | (1uL << (int)ClientProductFeature.WindowsShell) |
                             (1uL << (int)ClientProductFeature.Browser) | (1uL << (int)ClientProductFeature.EMailClient),

        /// <summary>
        /// Adds bits 11–13, giving 0x3FFF.
        /// </summary>
        RichClientExtended = RichClientStandard | (1uL << (int)ClientProductFeature.PaymentOperations) |
                             (1uL << (int)ClientProductFeature.TouchScreenKeyboard) | (1uL << (int)ClientProductFeature.InternetContentFilter),

        /// <summary>
        /// 0xFFFF adds VideoMail and Telephony to the extended set but not Mobile, which sits at
        /// bit 20.
        /// </summary>
        RichClientUltimate = (ulong)0xFFFF,

        /// <summary>
        /// Has the same value as RichClientStandard, 0x7FF.
        /// </summary>
        RemoteClientStandardMask = RichClientStandard,
        


    }
}
