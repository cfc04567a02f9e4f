using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Text;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Security
{
  using RT;
  using Win32Api;

  /// <summary>
  /// Provides privilege manipulation and process management mechanisms 
  /// that can execute processes under different access tokens
  /// which possibly contain modified privilege sets.
  /// </summary>
  public partial class k_AccessToken
  {

    /// <summary>Returns effective level of integrity of the calling process.</summary>
    internal static e_IntegrityLevel GetCallerIntegrityLevel(bool isUACEnabled)
    {
      // Any failure opening or querying the token reports Untrusted, so callers get the lowest
      // level instead of an exception.
      try
      {
        using (var calleeToken = OpenCurrent(e_TokenAccess.Read))
          return calleeToken.GetRestrictionLevel(isUACEnabled);
      }
      catch
      {
        return e_IntegrityLevel.Untrusted;
      }
    } // GetCallerIntegrityLevel

    /// <summary>Returns TRUE if the calling process has administrative rights.</summary>                                               
    internal static bool CheckCallerIsAdmin()
    {
      try
      {
        // Duplicate access is needed because IsAdministrative copies this token before checking
        // membership; any failure yields false.
        using (var calleeToken = OpenCurrent(e_TokenAccess.Read | e_TokenAccess.Duplicate))
          return calleeToken.IsAdministrative;
      }
      catch
      {
        return false;
      }
    } // CheckCallerIsAdmin

    /// <summary>Logons a user with specified user name and password.</summary>
    public static k_AccessToken OpenForUser(string userName, string domainName, string password)
    {
      IntPtr value;
      
      // The logon is interactive; the returned handle becomes owned by the new token object and is
      // released on Dispose.
      if (!AdvApi32Lib.LogonUser(userName, domainName, password, AdvApi32Lib.LOGON_TYPE.Interactive, AdvApi32Lib.LOGON_PROVIDER.Default, out value))
        throw new Win32Exception();

      return new k_AccessToken(value);
    } // OpenForUser

    internal static k_AccessToken OpenForProcess(IntPtr processHandle, e_TokenAccess tokenAccess)
    {
      // A zero handle means the current process, which is reached through its pseudo-handle.
      if (processHandle == IntPtr.Zero)
        processHandle = Kernel32Lib.GetCurrentProcess();

      IntPtr value;

      if (!AdvApi32Lib.OpenProcessToken(processHandle, (uint)tokenAccess, out value))
        throw new Win32Exception();

      return new k_AccessToken(value);
    } // OpenForProcess

    public static k_AccessToken OpenForProcess(Process process, e_TokenAccess tokenAccess)
    {
      return OpenForProcess(process.Handle, tokenAccess);
    } // OpenForProcess

    public static k_AccessToken OpenCurrent(e_TokenAccess tokenAccess)
    {
      IntPtr value;

      if (!AdvApi32Lib.OpenProcessToken(Kernel32Lib.GetCurrentProcess(), (uint)tokenAccess, out value))
        throw new Win32Exception();

      return new k_AccessToken(value);
    } // OpenCurrent

    /// <summary>Wraps an existing token handle for internal usage.</summary>
    internal k_AccessToken(IntPtr handle)
    {
      // The wrapper takes ownership of the raw handle; it is released through _handle when this
      // token is disposed.
      _handle = new CriticalHandleNullIsInvalid(handle);
    } // .ctor

    /// <summary>Returns value of a token's information attribute.</summary>
    private void GetInfo<T>(ref T value, uint length, AdvApi32Lib.TOKEN_INFORMATION_CLASS infoClass)
    {
      // The value is boxed and the box is pinned so the native call can write into it by address.
      // The local is only a copy, so the result is read back from Target.
      var handle = System.Runtime.InteropServices.GCHandle.Alloc(value, System.Runtime.InteropServices.GCHandleType.Pinned);

      try
      {
        if (!AdvApi32Lib.GetTokenInformation((IntPtr)_handle, infoClass, handle.AddrOfPinnedObject(), length, out length))
          throw new Win32Exception();
      }
      finally
      {
        // This runs even when the call failed, so the pin is always freed before the exception
        // leaves.
        value = (T)handle.Target;
        handle.Free();
      }
    } // GetInfo

    /// <summary>Reads a token's information attribute into a buffer of the required size.</summary>
    private TResult ReadInfo<T, TResult>(AdvApi32Lib.TOKEN_INFORMATION_CLASS infoClass, Func<T, TResult> read)
    {
      uint length;
      AdvApi32Lib.GetTokenInformation((IntPtr)_handle, infoClass, IntPtr.Zero, 0, out length);
      var buffer = new byte[Math.Max((int)length, System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)))];
      var handle = System.Runtime.InteropServices.GCHandle.Alloc(buffer, System.Runtime.InteropServices.GCHandleType.Pinned);
      try
      {
        if (!AdvApi32Lib.GetTokenInformation((IntPtr)_handle, infoClass, handle.AddrOfPinnedObject(), (uint)buffer.Length, out length))
          throw new Win32Exception();
        return read((T)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T)));
      }
      finally
      {
        handle.Free();
      }
    } // ReadInfo


    public CriticalHandle Handle
    {
      get { return _handle; }
    }

    /// <summary>Returns TRUE if this token represents access that is not allowed to be impersonated.</summary>
    public bool IsPrimary
    {
      get 
      {
        int value = 0;
        GetInfo(ref value, sizeof(int), AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenType);
        return (value == (int)AdvApi32Lib.TOKEN_TYPE.TokenPrimary);
      }
    } // IsPrimary


    /// <summary>Returns a SID value that represents user of this token.</summary>
    public SecurityIdentifier User
    {
      get 
      {
        return ReadInfo<AdvApi32Lib.TOKEN_USER, SecurityIdentifier>(AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenUser, user => new SecurityIdentifier(user.User.Sid));
      }
    } // User

    /// <summary>Returns a SID value that represents owner of this token.</summary>
    public SecurityIdentifier Owner
    {
      get
      {
        return ReadInfo<AdvApi32Lib.TOKEN_OWNER, SecurityIdentifier>(AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenOwner, owner => new SecurityIdentifier(owner.Owner));
      }
    } // Owner

    /// <summary>Returns TRUE if the token is a member of the specified SID.</summary>
    public bool CheckMembership(SecurityIdentifier sid)
    {
      // The SID is copied to a byte array and pinned so native code can read it by address; the
      // pin is freed even when the call fails.
      var binary = new byte[sid.BinaryLength];
      sid.GetBinaryForm(binary, 0);

      var bytes = System.Runtime.InteropServices.GCHandle.Alloc(binary, System.Runtime.InteropServices.GCHandleType.Pinned);
      try
      {
        bool isMatch;
        if (!AdvApi32Lib.CheckTokenMembership((IntPtr)_handle, bytes.AddrOfPinnedObject(), out isMatch))
          throw new Win32Exception();

        return isMatch;
      }
      finally
      {
        bytes.Free();
      }
    }



    /// <summary>Returns TRUE if the token has administrative SID.</summary>
    public bool IsAdministrative
    {
      get 
      {
        try
        {
          // CheckTokenMembership takes an impersonation token, so membership is checked on an
          // impersonation copy rather than on this token. Any failure yields false.
          using (var currentThreadToken = CreateImpersonationCopy())
            return currentThreadToken.CheckMembership(AdministratorsSid);
        }
        catch
        {
          return false;
        }
      }
    } // IsAdministrative

    /// <summary>Returns id of a session the token belongs to.</summary>
    public int SessionId
    {
      get 
      {
        int value = -1;
        GetInfo(ref value, sizeof(int), AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenSessionId);
        return value;
      }
    } // SessionId


    /// <summary>Returns a list of privileges addigned to the token.</summary>
    public Privilege[] Privileges
    {
      get 
      {
        // The fixed array has room for 40 entries; only the first PrivilegeCount are the token's.
        return ReadInfo<AdvApi32Lib.TOKEN_PRIVILEGES_40, Privilege[]>(AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenPrivileges, value =>
        {
          var privileges = value.Privileges;
          Array.Resize(ref privileges, (int)Math.Min(value.PrivilegeCount, (uint)privileges.Length));
          return privileges;
        });
      }
    } // Privileges

    /// <summary>Returns elevation type of the caller token.</summary>
    internal AdvApi32Lib.TOKEN_ELEVATION_TYPE ElevationType
    {
      get 
      {
        int value = 0;
        GetInfo(ref value, sizeof(int), AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenElevationType);
        return (AdvApi32Lib.TOKEN_ELEVATION_TYPE)value;
      }
    } // ElevationType

    /// <summary>Returns TRUE if the caller session is running elevated.</summary>
    public bool IsElevated
    {
      get { return (ElevationType == AdvApi32Lib.TOKEN_ELEVATION_TYPE.TokenElevationTypeFull); }
    } // IsElevated

    /// <summary>Returns TRUE if the caller session is not running elevated.</summary>
    public bool IsLimited
    {
      get { return (ElevationType == AdvApi32Lib.TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited); }
    } // IsLimited

    /// <summary>Returns TRUE if the caller session has a split token.</summary>
    public bool IsSplitted
    {
      // Any type other than Default counts, so both Full and Limited tokens report true here.
      get { return (ElevationType != AdvApi32Lib.TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault); }
    } // IsSplitted

    /// <summary>Returns effective level of integrity of the token.</summary>
    public e_IntegrityLevel IntegrityLevel
    {
      get
      {
        // The last subauthority of the label SID is the RID that decides the level. For example,
        // 0x2000 maps to Medium.
        return ReadInfo<AdvApi32Lib.TOKEN_MANDATORY_LABEL, e_IntegrityLevel>(AdvApi32Lib.TOKEN_INFORMATION_CLASS.TokenIntegrityLevel, level => GetIntegrityLevelForRID(level.Sid.GetSubAuthority((int)level.Sid.SubAuthorityCount - 1)));
      }
    } // IntegrityLevel

    /// <summary>Returns effective level of integrity of the process as determined from privilege sets.</summary>
    public e_IntegrityLevel PrivilegeLevel
    {
      get 
      {
        var privileges = Privileges;
        
        // Breakpoints are tried in order: Tcb, then TakeOwnership, then ChangeNotify, giving
        // System, High or Medium. The first one held wins. The loop stops before the last entry,
        // so with no match the result is Unknown. Only presence is tested, so a disabled privilege
        // still counts.
        for (int i = 0; i != IntegrityLevelPrivileges.Length - 1; i++)
        {
          for (int j = 0; j != privileges.Length; j++)
          {
            if (privileges[j].Value == IntegrityLevelPrivileges[i].Value)
              return PrivilegesCheckLevels[i];
            // This exit takes the token's privileges to be in ascending order of Value. Once a
            // larger value is seen, the breakpoint is treated as absent.
            if (privileges[j].Value > IntegrityLevelPrivileges[i].Value)
              break;
          }
        }
        return e_IntegrityLevel.Unknown;
      }
    } // PrivilegeLevel

    /// <summary>Enables/disables a privilege with the specified name.</summary>
    public void ChangePrivilege(e_Privilege privilege, bool isEnabled)
    {
      // Only one privilege is changed, and no previous state is returned. Success is judged by the
      // return value and, when enabling, by the last error.
      var newPrivileges = new AdvApi32Lib.TOKEN_PRIVILEGES
      {
        PrivilegeCount = 1,
        Privileges = new Privilege(privilege, isEnabled ? e_PrivilegeFlags.Enabled : e_PrivilegeFlags.Disabled),
      };
      if (!AdvApi32Lib.AdjustTokenPrivileges((IntPtr)_handle, false, ref newPrivileges, 0, IntPtr.Zero, IntPtr.Zero))
        throw new Win32Exception();
      if (isEnabled && System.Runtime.InteropServices.Marshal.GetLastWin32Error() == 1300) // ERROR_NOT_ALL_ASSIGNED
        throw new Win32Exception(1300);
    } // ChangePrivilege

    /// <summary>Removes a privilege with the specified name.</summary>
    public void RemovePrivilege(e_Privilege privilege)
    {
      // The Removed flag deletes the privilege from this token, so it cannot be enabled again
      // afterwards.
      var newPrivileges = new AdvApi32Lib.TOKEN_PRIVILEGES 
      {
        PrivilegeCount = 1,
        Privileges = new Privilege(privilege, e_PrivilegeFlags.Removed),
      };
      if (!AdvApi32Lib.AdjustTokenPrivileges((IntPtr)_handle, false, ref newPrivileges, 0, IntPtr.Zero, IntPtr.Zero))
        throw new Win32Exception();
    } // RemovePrivilege


    /// <summary>Returns effective level of integrity depending on the integrity level.</summary>
    public e_IntegrityLevel GetRestrictionLevel(bool isUACEnabled)
    {
      // Without UAC the level is inferred from held privileges; with UAC it comes from the
      // mandatory integrity label.
      if (!isUACEnabled)
        return PrivilegeLevel;
      return IntegrityLevel;
    } // GetRestrictionLevel




    /// <summary>Clones the specified process token.</summary>
    public k_AccessToken CreateImpersonationCopy()
    {
      IntPtr duplicatedValue;

      // The copy is an impersonation token that the caller owns and must dispose. The source
      // handle needs Duplicate access.
      if (!AdvApi32Lib.DuplicateToken((IntPtr)_handle, AdvApi32Lib.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, out duplicatedValue))
        throw new Win32Exception();

      return new k_AccessToken(duplicatedValue);
    } // CreateImpersonationCopy 

    /// <summary>Clones the specified process token.</summary>
    public k_AccessToken CreatePrimaryCopy(e_TokenAccess tokenAccess)
    {
      IntPtr duplicatedValue;

      // CreateProcessAsUser takes a primary token. Null attributes give the copy default security
      // and a handle that cannot be inherited.
      if (!AdvApi32Lib.DuplicateTokenEx((IntPtr)_handle, (uint)tokenAccess, IntPtr.Zero, AdvApi32Lib.SECURITY_IMPERSONATION_LEVEL.SecurityAnonymous, AdvApi32Lib.TOKEN_TYPE.TokenPrimary, out duplicatedValue))
        throw new Win32Exception();

      return new k_AccessToken(duplicatedValue);
    } // CreatePrimaryCopy

    /// <summary>Clones the specified process token.</summary>
    public k_AccessToken CreateImpersonatedPrimaryCopy(e_TokenAccess tokenAccess)
    {
      IntPtr value;

      if (!AdvApi32Lib.DuplicateTokenEx((IntPtr)_handle, (uint)tokenAccess, IntPtr.Zero, AdvApi32Lib.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, AdvApi32Lib.TOKEN_TYPE.TokenPrimary, out value))
        throw new Win32Exception();

      return new k_AccessToken(value);
    } // CreateImpersonatedPrimaryCopy

    /// <summary>Clones the specified process token.</summary>
    public k_AccessToken CreatePrimaryCopy()
    {
      return CreatePrimaryCopy(e_TokenAccess.Maximum);
    } // CreatePrimaryCopy

    /// <summary>Expands user-defined environment variables.</summary>
    public string ExpandEnvironmentVariables(string source)
    {
      var result = new StringBuilder(260);

      // Variables are expanded from the environment of the token's user, not the caller's.
      if (!UserEnvLib.ExpandEnvironmentStringsForUser((IntPtr)_handle, source, result, (uint)(result.Capacity + 1)))
        throw new Win32Exception();

      return result.ToString();
    } // ExpandEnvironmentVariables

    /// <summary>Returns path of user's TEMP directory.</summary>
    public string GetUserTempPath()
    {
      var tempPath = ExpandEnvironmentVariables("%TEMP%");
      // TEMP is preferred; TMP is used only when TEMP expands to nothing.
      if (String.IsNullOrEmpty(tempPath))
        tempPath = ExpandEnvironmentVariables("%TMP%");
      return tempPath;
    } // GetUserTempPath

    /// <summary>Creates a new process and its primary thread.</summary>
    public Process StartProcess(string fileName, bool createWindow, ProcessWindowStyle windowStyle, string workingDirectory, string desktopName, bool inheritEnvironment)
    {
      var startInfo = new ProcessStartInfo(fileName)
      {
        CreateNoWindow = !createWindow,
        WindowStyle = windowStyle,
        WorkingDirectory = workingDirectory,
      };
      return StartProcess(startInfo, desktopName, inheritEnvironment);
    } // StartProcess

    /// <summary>Creates a new process and its primary thread.</summary>
    public int ExecuteProcess(ProcessStartInfo startInfo, string desktopName, bool inheritCallerEnvironment, TimeSpan timeout)
    {
      // This waits for the child and returns its exit code. On timeout a TimeoutException is
      // thrown and the child keeps running. For example, a 30-second TimeSpan waits 30000 ms.
      string commandLine;
      string workingDirectory;
      Kernel32Lib.STARTUPINFO startupInfo;
      uint creationFlags;
      IntPtr environmentBlock;

      GetProcessParams(startInfo, desktopName, inheritCallerEnvironment, out commandLine, out workingDirectory, out startupInfo, out creationFlags, out environmentBlock);
      int lastError = 0;

      Kernel32Lib.PROCESS_INFORMATION processInfo;
      // The error is captured at once so that DestroyEnvironmentBlock cannot overwrite it before
      // it is reported.
      if (!AdvApi32Lib.CreateProcessAsUser((IntPtr)_handle, null, commandLine, IntPtr.Zero, IntPtr.Zero, false, creationFlags, environmentBlock, workingDirectory, ref startupInfo, out processInfo))
        lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

      // The block is destroyed whether or not creation succeeded. A failure here is thrown in
      // place of any creation error.
      if (environmentBlock != IntPtr.Zero && !UserEnvLib.DestroyEnvironmentBlock(environmentBlock))
        throw new Win32Exception();
      if (lastError != 0)
        throw new Win32Exception(lastError);

      try
      {
        using (var process = System.Diagnostics.Process.GetProcessById((int)processInfo.dwProcessId))
        {
          process.StartInfo = startInfo;
          if (!process.WaitForExit((int)timeout.TotalMilliseconds))
            throw new TimeoutException();
        }
        
        uint exitCode;
        // The exit code is read through the handle returned by CreateProcessAsUser, which stays
        // open until the finally block.
        if (!Kernel32Lib.GetExitCodeProcess(processInfo.hProcess, out exitCode))
          throw new Win32Exception();

        return (int)exitCode;
      }
      finally
      {
        // Both handles from CreateProcessAsUser are closed on every path, including timeout.
        Kernel32Lib.CloseHandle(processInfo.hThread);
        Kernel32Lib.CloseHandle(processInfo.hProcess);
      }
    } // ExecuteProcess


    /// <summary>Creates a new process and its primary thread.</summary>
    public Process StartProcess(ProcessStartInfo startInfo, string desktopName, bool inheritCallerEnvironment)
    {
      string commandLine;
      string workingDirectory;
      Kernel32Lib.STARTUPINFO startupInfo;
      uint creationFlags;
      IntPtr environmentBlock;

      GetProcessParams(startInfo, desktopName, inheritCallerEnvironment, out commandLine, out workingDirectory, out startupInfo, out creationFlags, out environmentBlock);
      int lastError = 0;

      Kernel32Lib.PROCESS_INFORMATION processInfo;
      if (!AdvApi32Lib.CreateProcessAsUser((IntPtr)_handle, null, commandLine, IntPtr.Zero, IntPtr.Zero, false, creationFlags, environmentBlock, workingDirectory, ref startupInfo, out processInfo))
        lastError = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

      if (environmentBlock != IntPtr.Zero && !UserEnvLib.DestroyEnvironmentBlock(environmentBlock))
        throw new Win32Exception();
      if (lastError != 0)
        throw new Win32Exception(lastError);

      // The native handles are closed at once. The caller gets a Process found by id and is
      // responsible for disposing it.
      Kernel32Lib.CloseHandle(processInfo.hThread);
      Kernel32Lib.CloseHandle(processInfo.hProcess);

      var process = System.Diagnostics.Process.GetProcessById((int)processInfo.dwProcessId);
      // StartInfo is attached only for the caller's reference; the process has already been
      // started with the values built above.
      process.StartInfo = startInfo;
      return process;
    } // StartProcess


    /// <summary>Creates a new process and its primary thread.</summary>
    public Process StartProcess(string commandLine, string workingDirectory, string desktopName)
    {
      // The program ends at its closing quote, or at the first space when it is not quoted; the
      // rest of the line is its arguments.
      commandLine = commandLine.Trim();
      int programEnd = commandLine.StartsWith("\"") ? commandLine.IndexOf('"', 1) + 1 : commandLine.IndexOf(' ');
      if (programEnd <= 0)
        programEnd = commandLine.Length;
      return StartProcess(new ProcessStartInfo(commandLine.Substring(0, programEnd), commandLine.Substring(programEnd).TrimStart()) { WorkingDirectory = workingDirectory }, desktopName, false);
    } // StartProcess


    /// <summary>Creates a new process and its primary thread.</summary>
    public Process StartProcess(string commandLine, string workingDirectory)
    {
      return StartProcess(commandLine, workingDirectory, "");
    } // StartProcess


    private void GetProcessParams(ProcessStartInfo startInfo, string desktopName, bool inheritCallerEnvironment, out string commandLine, out string workingDirectory, out Kernel32Lib.STARTUPINFO startupInfo, out uint creationFlags, out IntPtr envBlock)
    {
      // Creation parameters
      commandLine = startInfo.FileName.Trim();
      // The file name is quoted unless it already starts or ends with a quote, so a path with
      // spaces parses as one token. For example, C:\Program Files\a.exe becomes "C:\Program
      // Files\a.exe". An empty name stays empty.
      if (commandLine.Length != 0 && commandLine[0] != '"' && commandLine[commandLine.Length - 1] != '"')
        commandLine = '"' + commandLine + '"';
      if (!String.IsNullOrEmpty(startInfo.Arguments))
        commandLine = commandLine + ' ' + startInfo.Arguments;

      workingDirectory = startInfo.WorkingDirectory;
      // An unset working directory falls back to the caller's current directory.
      if (workingDirectory.Length == 0)
        workingDirectory = Environment.CurrentDirectory;

      startupInfo = new Kernel32Lib.STARTUPINFO(desktopName, !startInfo.CreateNoWindow, startInfo.WindowStyle);
      
      // CREATE_UNICODE_ENVIRONMENT | DETACHED_PROCESS
      creationFlags = 0x00000400 | 0x00000008;
      // CREATE_NO_WINDOW keeps a console program from getting a window.
      if (startInfo.CreateNoWindow)
        creationFlags |= 0x08000000; // CREATE_NO_WINDOW

      envBlock = IntPtr.Zero;
      // When not inheriting, the environment comes from the token user's profile without merging
      // the caller's. The block is Unicode, which is why CREATE_UNICODE_ENVIRONMENT is set. A zero
      // block makes the child inherit the caller's environment. The caller destroys the block.
      if (!inheritCallerEnvironment && !UserEnvLib.CreateEnvironmentBlock(out envBlock, (IntPtr)_handle, false))
        throw new Win32Exception();
    } // GetProcessParams


  } // k_AccessToken
} // Dralevio.Common.Security
