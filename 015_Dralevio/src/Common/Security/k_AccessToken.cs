using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Security
{
  using RT;
  using Win32Api;

  /// <summary>Represents an access token.</summary>
  public partial class k_AccessToken : IDisposable
  {
    /// <summary>Predefined well-known privilege "breakpoints" to check the process's access level.</summary>
    static readonly Privilege[]         IntegrityLevelPrivileges;
    /// <summary>Levels of integrity for privilege checking.</summary>
    static readonly e_IntegrityLevel[]  PrivilegesCheckLevels;
    /// <summary>SID of the administrators group.</summary>
    static readonly SecurityIdentifier  AdministratorsSid;


    /// <summary>Specifies privileges that can be assigned to a process.</summary>
    public enum e_Privilege
    {
      /// <summary>
      /// Member names are looked up as "Se" + name + "Privilege", so a name must match a system
      /// privilege; for example, Debug becomes SeDebugPrivilege. LoadDriverPrivileg maps to
      /// SeLoadDriverPrivilege.
      /// </summary>
      CreateToken,
      AssignPrimaryToken,
      LockMemory,
      IncreaseQuota,
      UnsolicitedInput,
      MachineAccount,
      Tcb,
      Security,
      TakeOwnership,
      LoadDriverPrivileg,
      SystemProfile,
      Systemtime,
      ProfileSingleProcess,
      IncreaseBasePriority,
      CreatePagefile,
      CreatePermanent,
      Backup,
      Restore,
      Shutdown,
      Debug,
      Audit,
      SystemEnvironment,
      ChangeNotify,
      RemoteShutdown,
      Undock,
      SyncAgent,
      EnableDelegation,
      ManageVolume,
      Impersonate,
      CreateGlobal,
      TrustedCredManAccess,
      Relabel,
      IncreaseWorkingSet,
      TimeZone,
      CreateSymbolicLink,
    } // e_Privilege

    /// <summary>Specifies state of an LUID_AND_ATTRIBUTES.</summary>
    [Flags]
    public enum e_PrivilegeFlags : uint
    {
      /// <summary>
      /// These values match the native privilege attribute bits. EnabledMask selects the bits that
      /// equality compares.
      /// </summary>
      Disabled = 0x00000000,
      Enabled = 0x00000002,
      EnabledByDefault = 0x00000001,
      Removed = 0x00000004,
      EnabledMask = Enabled | Removed,
    } // e_PrivilegeFlags


    /// <summary>Aggregates LUID_AND_ATTRIBUTES.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct Privilege : IEquatable<Privilege>
    {
      /// <summary>
      /// The field order must stay: an 8-byte LUID, then the 4-byte attributes, matching the
      /// 12-byte native layout.
      /// </summary>
      private readonly AdvApi32Lib.LUID LUID;
      public readonly e_PrivilegeFlags Flags;

      public Privilege(e_Privilege privilege, e_PrivilegeFlags flags)
        : this(privilege == e_Privilege.LoadDriverPrivileg ? "SeLoadDriverPrivilege" : "Se" + privilege + "Privilege", flags)
      {}

      public Privilege(string name, e_PrivilegeFlags flags)
      {
        // The name is resolved on the local system; an unknown name throws ArgumentException.
        if (!AdvApi32Lib.LookupPrivilegeValue(null, name, out LUID))
          throw new ArgumentException("Unknown privilege name", "name");
        Flags = flags;
      } // .ctor
      
      /// <summary>The value (name) of the privilege.</summary>
      public uint Value
      {
        // Only LowPart is returned, so comparisons by Value ignore HighPart.
        get { return LUID.LowPart; }
      } // Value

      /// <summary>The category of the privilege.</summary>
      public int Category
      {
        get { return LUID.HighPart; }
      } // Category


      #region IEquatable<Privilege>, etc.

      public override bool Equals(object obj) 
      {
        return obj is Privilege && Equals((Privilege)obj);
      } 

      public override int GetHashCode()
      {
        return (LUID.HighPart << 16) ^ (int)LUID.LowPart;
      } 
      
      public bool Equals(Privilege privilege)
      {
        // Equal privileges need the same LUID and the same Enabled and Removed bits;
        // EnabledByDefault is ignored.
        return LUID.HighPart == privilege.LUID.HighPart && LUID.LowPart == privilege.LUID.LowPart
          && ((uint)Flags & (uint)e_PrivilegeFlags.EnabledMask) == (((uint)privilege.Flags & (uint)e_PrivilegeFlags.EnabledMask));
      } // Equals

      #endregion
    } // Privilege

    /// <summary>Calls CloseHandle on exit.</summary>
    readonly CriticalHandleNullIsInvalid _handle;

    public static explicit operator IntPtr(k_AccessToken token)
    {
      return (IntPtr)token._handle;
    } // operator IntPtr


    /// <summary>Returns effective level of integrity of the relative ID.</summary>
    private static e_IntegrityLevel GetIntegrityLevelForRID(uint RID)
    {
      // Each band is 0x1000 wide. For example, 0x2100 maps to Medium, and 0x53E8 or above maps to
      // Unknown.
      if (RID < 0x1000)
        return e_IntegrityLevel.Untrusted;
      else if (RID < 0x2000)
        return e_IntegrityLevel.Low;
      else if (RID < 0x3000)
        return e_IntegrityLevel.Medium;
      else if (RID < 0x4000)
        return e_IntegrityLevel.High;
      else if (RID < 0x5000)
        return e_IntegrityLevel.System;
      else if (RID < 0x53E8)
        return e_IntegrityLevel.ProtectedProcess;
      return e_IntegrityLevel.Unknown;
    } // GetIntegrityLevelForRID


    /// <summary>Closes the token handle.</summary>
    public void Dispose()
    {
      _handle.Dispose();
    } // Dispose


    static k_AccessToken()
    {
      // Entries pair by index with PrivilegesCheckLevels and must stay in that order. The empty
      // last entry is never compared.
      IntegrityLevelPrivileges = new[]
      {
        new Privilege(e_Privilege.Tcb, e_PrivilegeFlags.Enabled),
        new Privilege(e_Privilege.TakeOwnership, e_PrivilegeFlags.Enabled),
        new Privilege(e_Privilege.ChangeNotify, e_PrivilegeFlags.Enabled),
        new Privilege(),
      };

      PrivilegesCheckLevels = new[]
      {
        e_IntegrityLevel.System,
        e_IntegrityLevel.High,
        e_IntegrityLevel.Medium,
        e_IntegrityLevel.Untrusted,
      };
      
      AdministratorsSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
    } // .ctor


  } // k_AccessToken
} // Dralevio.Common.Security
