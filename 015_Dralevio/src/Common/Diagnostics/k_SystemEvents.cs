using System;
using System.Runtime.InteropServices;

namespace Dralevio.Common.Diagnostics
{
    /// <summary>
    /// Called for each drive letter of a volume that arrived (added) or was removed.
    /// </summary>
    public delegate bool VolumeListChangedHandler(bool added, bool isMediaInDrive, bool isNetwork, char volumeLetter);

    /// <summary>
    /// System notifications from the message window of k_SystemMessages. Windows only.
    /// </summary>
    public static class k_SystemEvents
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 2;
        private const short DBTF_MEDIA = 1;
        private const short DBTF_NET = 2;

        private static bool mb_Registered;

        public static event VolumeListChangedHandler VolumeListChanged;

        public static bool IsMonitoring
        {
            get { return k_SystemMessages.IsMonitoring; }
        }

        public static bool StartMonitoring()
        {
            // The message window needs user32 (Windows); elsewhere (Mono on Linux) its thread would
            // fail, so nothing is monitored.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            lock (typeof(k_SystemEvents))
            {
                if (!mb_Registered)
                    k_SystemMessages.RegisterSyncHandler(WM_DEVICECHANGE, OnDeviceChange);
                mb_Registered = true;
            }
            return k_SystemMessages.StartMonitoring(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Reads DEV_BROADCAST_VOLUME: the device type at offset 4, the drive mask at 12 and the
        /// flags at 16.
        /// </summary>
        private static bool OnDeviceChange(IntPtr wParam, IntPtr lParam, ref IntPtr result)
        {
            int li_Event = wParam.ToInt32();
            if ((li_Event != DBT_DEVICEARRIVAL && li_Event != DBT_DEVICEREMOVECOMPLETE) || lParam == IntPtr.Zero
                || Marshal.ReadInt32(lParam, 4) != DBT_DEVTYP_VOLUME)
                return false;

            int li_UnitMask = Marshal.ReadInt32(lParam, 12);
            short lw_Flags = Marshal.ReadInt16(lParam, 16);
            VolumeListChangedHandler lk_Handler = VolumeListChanged;
            for (int li_Drive = 0; li_Drive < 26 && lk_Handler != null; li_Drive++)
            {
                if ((li_UnitMask & (1 << li_Drive)) != 0)
                    lk_Handler(li_Event == DBT_DEVICEARRIVAL, (lw_Flags & DBTF_MEDIA) != 0, (lw_Flags & DBTF_NET) != 0, (char)('A' + li_Drive));
            }
            return false;
        }
    }
}
