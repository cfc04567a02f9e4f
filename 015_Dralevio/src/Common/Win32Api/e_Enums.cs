namespace Dralevio.Common
{
    /// <summary>
    /// Windows versions in the order of their release; All stands for any version.
    /// </summary>
    public enum e_WindowsVersion
    {
        Unknown = 0,
        Win95,
        Win98,
        WinME,
        WinNT,
        Win2000,
        WinXP,
        Win2003,
        WinVista,
        Win2008,
        Win7,
        Win7Server,
        Win8,
        Win2012,
        All,
    }

    /// <summary>
    /// The product types of GetProductInfo (PRODUCT_*); Home is the consumer edition of XP.
    /// </summary>
    public enum e_WindowsProductType : byte
    {
        Unknown = 0x00,
        Ultimate = 0x01,
        Home_Basic = 0x02,
        Home_Premium = 0x03,
        Enterprise = 0x04,
        Home_Basic_N = 0x05,
        Business = 0x06,
        Standard_Server = 0x07,
        Datacenter_Server = 0x08,
        Small_Business_Server = 0x09,
        Enterprise_Server = 0x0A,
        Starter = 0x0B,
        Business_N = 0x10,
        Cluster_Server = 0x12,
        Storage_Standard_Server = 0x15,
        Home_Premium_N = 0x1A,
        Enterprise_N = 0x1B,
        Ultimate_N = 0x1C,
        Professional = 0x30,
        Home = 0x65,
    }

    /// <summary>
    /// The PROCESSOR_ARCHITECTURE_* values of SYSTEM_INFO.
    /// </summary>
    public enum e_ProcessorArchitecture : ushort
    {
        Intel = 0,
        Alpha = 2,
        PPC = 3,
        ARM = 5,
        IA64 = 6,
        Alpha64 = 7,
        AMD64 = 9,
        Unknown = 0xFFFF,
    }

    /// <summary>
    /// The PROCESSOR_* value of SYSTEM_INFO.dwProcessorType, such as 586 for a Pentium.
    /// </summary>
    public enum e_ProcessorType : uint
    {
    }
}

namespace Dralevio.Common.Security
{
    /// <summary>
    /// Mandatory integrity levels, lowest first.
    /// </summary>
    public enum e_IntegrityLevel
    {
        Unknown = -1,
        Untrusted = 0,
        Low,
        Medium,
        High,
        System,
        ProtectedProcess,
    }

    /// <summary>
    /// Access rights of a token (TOKEN_*).
    /// </summary>
    [System.Flags]
    public enum e_TokenAccess : uint
    {
        Duplicate = 0x0002,
        ChangePrivileges = 0x0020,
        Read = 0x00020008,
        Maximum = 0x02000000,
    }
}

namespace Dralevio.Common.RT
{
    using System;
    using System.Runtime.InteropServices;
    using Dralevio.Common.Win32Api;

    /// <summary>
    /// A Win32 handle that is closed with CloseHandle when disposed; zero is invalid.
    /// </summary>
    public sealed class CriticalHandleNullIsInvalid : CriticalHandle
    {
        public CriticalHandleNullIsInvalid(IntPtr ap_Handle) : base(IntPtr.Zero)
        {
            SetHandle(ap_Handle);
        }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            return Kernel32Lib.CloseHandle(handle);
        }

        public static explicit operator IntPtr(CriticalHandleNullIsInvalid ak_Handle)
        {
            return ak_Handle.handle;
        }
    }
}
