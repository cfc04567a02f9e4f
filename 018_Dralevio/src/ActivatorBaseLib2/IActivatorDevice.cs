// The screen-saver activator device interfaces that 018's ScreenSaverActivators forwards to:
// ActivatorBaseLib2.IActivatorDevice and the older ActivatorBaseLib pair. Members are those it calls.
namespace ActivatorBaseLib2
{
    using System.Runtime.InteropServices;

    public interface IActivatorDevice
    {
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile, [In] int hMainWnd);
        void Exit();
        void Activate();
        void Deactivate();
        void ShowConfigDialog([In] int hParentWnd);
        void SetLCID([In] int iLCID);
        string DeviceName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool IsActive { get; }
        bool IsConfigurable { get; }
        int InactivityTime { get; }
    }
}

namespace ActivatorBaseLib
{
    using System.Runtime.InteropServices;

    public interface IActivatorDevice
    {
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pLogfile, [In] int hMainWnd);
        void Exit();
        void Activate();
        void Deactivate();
        void ShowConfigDialog([In] int hParentWnd);
        void SetLCID([In] int iLCID);
        string DeviceName { [return: MarshalAs(UnmanagedType.BStr)] get; }
        bool IsActive { get; }
        bool IsConfigurable { get; }
        int InactivityTime { get; }
    }

    public interface IActivatorDeviceData
    {
        void Load([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
        void Save([In, MarshalAs(UnmanagedType.IDispatch)] object xmlDomNode);
        void LoadDefaultSettings();
        bool Enabled { get; set; }
    }
}
