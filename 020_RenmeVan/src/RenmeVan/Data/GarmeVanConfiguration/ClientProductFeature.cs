/*
 * Byte-based feature ordinals: RemoteManagement is 0 through Telephony at 15, and Mobile is pinned
 * at 20. ClientProductFeatures uses each value as a bit position.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    public enum ClientProductFeature : byte
    {
        RemoteManagement,

        AppMonitoring,

        InputMonitoring,

        DesktopMonitoring,
        
        UserRestriction,

        WindowsShell,
        
        SystemMaintenance,

        PrinterManagement,

        Browser,

        EMailClient,

        DigitalSignagePlayer,

        PaymentOperations,

        TouchScreenKeyboard,

        InternetContentFilter,

        VideoMail,

        Telephony,

        Mobile = 20,

    }
}
