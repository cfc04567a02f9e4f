// The screen-saver configuration object of the kiosk's player that 018's ScreenSaverInfos opens.
namespace GarmeVanScreenSaverLib
{
    using System.Runtime.InteropServices;

    public interface ScreenSaverConfiguration
    {
        string XMLConfigString { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        void ShowConfigDialog([In] int hParentWnd);
    }
}
