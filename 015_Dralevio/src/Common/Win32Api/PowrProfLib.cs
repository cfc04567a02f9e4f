using System;
using System.Runtime.InteropServices;

namespace Dralevio.Common.Win32Api
{
    /// <summary>
    /// powrprof.dll: suspend and the power schemes. Windows only.
    /// </summary>
    public static class PowrProfLib
    {
        public static readonly Guid NO_SUBGROUP_GUID = new Guid("fea3413e-7e05-4911-9a71-700331f1c294");
        public static readonly Guid REQUIRE_PASSWORD_ON_WAKEUP_GUID = new Guid("0e796bdb-100d-47d6-a2d5-f7d2daa51f51");

        public enum POWER_DATA_ACCESSOR
        {
            ACCESS_AC_POWER_SETTING_INDEX = 0,
            ACCESS_SCHEME = 16,
            ACCESS_ACTIVE_SCHEME = 19,
        }

        [Flags]
        public enum GlobalPowerPolicyFlags : uint
        {
            EnablePasswordAtLogon = 0x04,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GLOBAL_USER_POWER_POLICY
        {
            public uint Revision;
            /// <summary>
            /// The power button, sleep button and lid actions (AC and DC), 12 bytes each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
            public byte[] ButtonAndLidActions;
            /// <summary>
            /// The four battery discharge levels, 24 bytes each.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 96)]
            public byte[] DischargePolicy;
            public GlobalPowerPolicyFlags GlobalFlags;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GLOBAL_MACHINE_POWER_POLICY
        {
            public uint Revision;
            public int LidOpenWakeAc;
            public int LidOpenWakeDc;
            public uint BroadcastCapacityResolution;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GLOBAL_POWER_POLICY
        {
            public GLOBAL_USER_POWER_POLICY user;
            public GLOBAL_MACHINE_POWER_POLICY mach;
        }

        [DllImport("powrprof.dll", SetLastError = true)]
        public static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);

        [DllImport("powrprof.dll", EntryPoint = "PowerGetActiveScheme")]
        private static extern uint PowerGetActiveSchemePtr(IntPtr UserRootPowerKey, out IntPtr ActivePolicyGuid);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// The GUID of the active scheme; the buffer that powrprof allocates for it is freed.
        /// </summary>
        public static uint PowerGetActiveScheme(IntPtr UserRootPowerKey, out Guid ActivePolicyGuid)
        {
            IntPtr lp_Guid;
            uint lu_Result = PowerGetActiveSchemePtr(UserRootPowerKey, out lp_Guid);
            ActivePolicyGuid = lu_Result == 0 ? (Guid)Marshal.PtrToStructure(lp_Guid, typeof(Guid)) : Guid.Empty;
            if (lp_Guid != IntPtr.Zero)
                LocalFree(lp_Guid);
            return lu_Result;
        }

        [DllImport("powrprof.dll")]
        public static extern uint PowerReadACValueIndex(IntPtr RootPowerKey, [MarshalAs(UnmanagedType.LPStruct)] Guid SchemeGuid,
            [MarshalAs(UnmanagedType.LPStruct)] Guid SubGroupOfPowerSettingsGuid, [MarshalAs(UnmanagedType.LPStruct)] Guid PowerSettingGuid, out uint AcValueIndex);

        [DllImport("powrprof.dll")]
        public static extern uint PowerWriteACValueIndex(IntPtr RootPowerKey, [MarshalAs(UnmanagedType.LPStruct)] Guid SchemeGuid,
            [MarshalAs(UnmanagedType.LPStruct)] Guid SubGroupOfPowerSettingsGuid, [MarshalAs(UnmanagedType.LPStruct)] Guid PowerSettingGuid, uint AcValueIndex);

        [DllImport("powrprof.dll")]
        public static extern uint PowerSetActiveScheme(IntPtr UserRootPowerKey, [MarshalAs(UnmanagedType.LPStruct)] Guid SchemeGuid);

        [DllImport("powrprof.dll")]
        public static extern uint PowerSettingAccessCheck(POWER_DATA_ACCESSOR AccessFlags, [MarshalAs(UnmanagedType.LPStruct)] Guid PowerGuid);

        [DllImport("powrprof.dll", SetLastError = true)]
        public static extern bool ReadGlobalPwrPolicy(out GLOBAL_POWER_POLICY pGlobalPowerPolicy);

        [DllImport("powrprof.dll", SetLastError = true)]
        public static extern bool GetActivePwrScheme(out uint puiID);

        [DllImport("powrprof.dll", SetLastError = true)]
        public static extern bool SetActivePwrScheme(uint uiID, ref GLOBAL_POWER_POLICY pGlobalPowerPolicy, IntPtr pPowerPolicy);

        [DllImport("powrprof.dll")]
        public static extern bool CanUserWritePwrScheme();
    }

    /// <summary>
    /// ole32.dll: the structured storage types the shell property enumerator uses. Windows only.
    /// </summary>
    public static class Ole32Lib
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct STATPROPSETSTG
        {
            public Guid fmtid;
            public Guid clsid;
            public uint grfFlags;
            public System.Runtime.InteropServices.ComTypes.FILETIME mtime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ctime;
            public System.Runtime.InteropServices.ComTypes.FILETIME atime;
            public uint dwOSVersion;
        }

        [ComImport, Guid("0000013B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEnumSTATPROPSETSTG
        {
            [PreserveSig]
            int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] STATPROPSETSTG[] rgelt, out int pceltFetched);
            [PreserveSig]
            int Skip(int celt);
            [PreserveSig]
            int Reset();
            void Clone(out IEnumSTATPROPSETSTG ppenum);
        }
    }

    /// <summary>
    /// Stores and deletes the LSA secrets of the local machine (advapi32.dll). Windows only.
    /// </summary>
    public static class k_LsaHelper
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public string Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        private const uint POLICY_CREATE_SECRET = 0x00000020;

        [DllImport("advapi32.dll")]
        private static extern uint LsaOpenPolicy(IntPtr SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, uint DesiredAccess, out IntPtr PolicyHandle);

        [DllImport("advapi32.dll")]
        private static extern uint LsaStorePrivateData(IntPtr PolicyHandle, ref LSA_UNICODE_STRING KeyName, IntPtr PrivateData);

        [DllImport("advapi32.dll")]
        private static extern uint LsaStorePrivateData(IntPtr PolicyHandle, ref LSA_UNICODE_STRING KeyName, ref LSA_UNICODE_STRING PrivateData);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr ObjectHandle);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint Status);

        private static LSA_UNICODE_STRING ToLsaString(string as_Value)
        {
            return new LSA_UNICODE_STRING { Buffer = as_Value, Length = (ushort)(as_Value.Length * 2), MaximumLength = (ushort)((as_Value.Length + 1) * 2) };
        }

        /// <summary>
        /// Stores the secret under the key; a null value deletes it.
        /// </summary>
        public static void SetValue(string as_Key, string as_Value)
        {
            var lr_Attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
            IntPtr lp_Policy;
            uint lu_Status = LsaOpenPolicy(IntPtr.Zero, ref lr_Attributes, POLICY_CREATE_SECRET, out lp_Policy);
            if (lu_Status != 0)
                throw new System.ComponentModel.Win32Exception(LsaNtStatusToWinError(lu_Status));
            try
            {
                LSA_UNICODE_STRING lr_Key = ToLsaString(as_Key);
                if (as_Value == null)
                {
                    lu_Status = LsaStorePrivateData(lp_Policy, ref lr_Key, IntPtr.Zero);
                }
                else
                {
                    LSA_UNICODE_STRING lr_Value = ToLsaString(as_Value);
                    lu_Status = LsaStorePrivateData(lp_Policy, ref lr_Key, ref lr_Value);
                }
                if (lu_Status != 0)
                    throw new System.ComponentModel.Win32Exception(LsaNtStatusToWinError(lu_Status));
            }
            finally
            {
                LsaClose(lp_Policy);
            }
        }
    }
}
