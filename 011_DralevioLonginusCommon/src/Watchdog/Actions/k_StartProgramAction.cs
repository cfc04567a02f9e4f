using System;
using System.Collections.Generic;
using NLog;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Dralevio.Common;
using Dralevio.Common.Diagnostics;
using Dralevio.Common.TerminalServices;


namespace Dralevio.Longinus.Common.Watchdog.Actions
{


   /// <summary>
   ///  The action instantiates a process based on a given <see cref="k_StartProgramAction.mk_StartInfo"/>, 
   /// </summary>
   public class k_StartProgramAction : k_ActionBase
   {
      #region forced process method decision

      // called only once, due to readonly modifier on IsWow64Process
      private static bool GetISWOW64Process()
      {
         // already 64-bit, so skip the rest of this
         if (IntPtr.Size != 4)
         {
            // On a 64-bit process the file system is not redirected, so FilterPath never needs to
            // rewrite a path.
            return false;
         }

         // A 32-bit process on a 64-bit architecture runs under WOW64; only then is System32
         // redirected to the 32-bit system folder.
         return k_ProcessorInfo.GetForCurrentSystem(
            detailedInfo: false).Is64BitArchitecture;
      }

      /// <summary>
      /// Rewrites paths under the system directory to sysnative so that a 32-bit watchdog starts
      /// the native 64-bit program instead of the redirected 32-bit copy. Null, and any path on a
      /// non-WOW64 process, is returned unchanged.
      /// </summary>
      private static string FilterPath(string as_FileName)
      {
         if (as_FileName == null || !IsWOW64Process)
         {
            return as_FileName;
         }

         // Expanded first so that a path given as %SystemRoot%\System32\... matches the prefix
         // test below.
         as_FileName = Environment.ExpandEnvironmentVariables(as_FileName);

         string ls_System32Path = Environment.SystemDirectory;

         // The prefix must end in a separator, otherwise a folder such as System32x would also
         // match and be cut in the wrong place.
         if (ls_System32Path.Length != 0 && 
            ls_System32Path[ls_System32Path.Length - 1] != Path.DirectorySeparatorChar)
         {
            ls_System32Path += Path.DirectorySeparatorChar;
         }

         if (as_FileName.StartsWith(ls_System32Path, StringComparison.OrdinalIgnoreCase))
         {
            // For example, C:\Windows\System32\cmd.exe becomes C:\Windows\sysnative\cmd.exe. The
            // comparison ignores case because Windows paths are case-insensitive.
            as_FileName =
               Environment.ExpandEnvironmentVariables(@"%SystemRoot%\sysnative\") +
               as_FileName.Substring(ls_System32Path.Length);
         }

         return as_FileName;
      }

      #endregion

      /// <summary>
      /// Id of the action. Must be unique within the action repository of the watchdog.
      /// </summary>
      public static string ActionId
      {
         get
         {
            return "StartProgram";
         }
      }
      protected ProcessStartInfo mk_StartInfo;
      protected int mi_StartupTimeInMs;
      protected bool mb_AddProcessesToRule;
      protected bool mb_StartTopMost;
      protected bool mb_StartAsSystem;

      /// <summary>
      /// Evaluated once when the type is initialized, because the result cannot change while the
      /// process runs.
      /// </summary>
      private static readonly bool IsWOW64Process = GetISWOW64Process(); // called only once for performance. readonly by definition.

      private static Logger Log = LogManager.GetCurrentClassLogger();

      public void Initialize(IDictionary<string, string> ak_Arguments, string as_FileName, string as_WorkingDirectory,
         string as_Arguments, TimeSpan ar_StartupTime, bool ab_AddProcessesToRule)
      {
         Initialize(ak_Arguments, as_FileName, as_WorkingDirectory, as_Arguments, ar_StartupTime, ab_AddProcessesToRule, false, false, false);
      }

      public void Initialize(IDictionary<string, string> ak_Arguments, string as_FileName, string as_WorkingDirectory,
         string as_Arguments, TimeSpan ar_StartupTime, bool ab_AddProcessesToRule, bool ab_StartMaximized, bool ab_StartTopMost, bool ab_StartAsSystem)
      {
         base.Initialize(ak_Arguments);
         // The file name is filtered once here, so changing StartInfo.FileName afterwards bypasses
         // the sysnative rewrite.
         mk_StartInfo = new ProcessStartInfo(FilterPath(as_FileName), as_Arguments);
         mk_StartInfo.WorkingDirectory = as_WorkingDirectory;
         mk_StartInfo.WindowStyle = ab_StartMaximized ? ProcessWindowStyle.Maximized : ProcessWindowStyle.Normal;
         // The cast truncates fractional milliseconds, and it overflows for spans longer than
         // about 24.8 days.
         mi_StartupTimeInMs = (int) ar_StartupTime.TotalMilliseconds;
         mb_AddProcessesToRule = ab_AddProcessesToRule;
         mb_StartTopMost = ab_StartTopMost;
         // Set last so that IsInitialized only becomes true once every field holds its value.
         mb_StartAsSystem = ab_StartAsSystem;

         IsInitialized = true;
      }

  
      /// <summary>
      /// Arguments that are passed to the process.
      /// </summary>
      public string Arguments
      {
         set
         {
            if (mk_StartInfo == null)
            {
               throw new InvalidOperationException("Action is not initialized");
            }
            mk_StartInfo.Arguments = value;
         }
         get
         {
            if (mk_StartInfo == null)
            {
               throw new InvalidOperationException("Action is not initialized");
            }
            return mk_StartInfo.Arguments;
         }
      }


      /// <summary>
      /// The content of the start info that was built from the arguments in the call to <see cref="Initialize"/>.
      /// </summary>
      public ProcessStartInfo StartInfo
      {
         get
         {
            return mk_StartInfo;
         }
      }


      #region protected members 

      /// <summary>
      /// Starts the process and returns it.
      /// Can be overwritten my derived classes to apply special start up rules.
      /// </summary>
      /// <returns>the started process or null, if there was a problem. In the case a non-null Process is returned, the will not terminate if the application is closed.</returns>
      protected virtual Process StartProcess()
      {
         // The process always goes to the physical console session, never to the session of the
         // service itself.
         int li_SessionId = k_TerminalSession.GetIdForPhysicalConsole();
         try
         {
            return mb_StartAsSystem
               ? k_Process.StartVisibleAsSystemInSession(li_SessionId, mk_StartInfo)
               : k_Process.StartVisibleInSession(li_SessionId, mk_StartInfo);
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Tries to find the main window of the given process and if possible places it topmost.
      /// This call will block unitl either the main window of the process is found or <paramref name="ar_UtcEndTime"/> is reached.
      /// </summary>
      /// <param name="ak_StartedProcess">The process that was started by the action.</param>
      /// <param name="ar_UtcEndTime">The size time to wait for the main window.</param>
      protected virtual void MakeWindowTopMost(Process ak_StartedProcess, DateTime ar_UtcEndTime)
      {
         // A process that has already exited has no window, so this is not treated as an error.
         if (ak_StartedProcess.HasExited)
         {
            return;
         }
         // GetLastWin32Error is read straight after the failing call, before any other call can
         // overwrite it.
         if (k_Process.WaitForMainWindow(ak_StartedProcess, ar_UtcEndTime) == false)
         {
            throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to find process window for " + ak_StartedProcess);
         }
         if (k_Process.SetMainWindowTopMost(ak_StartedProcess) == false)
         {
            throw new Win32Exception(Marshal.GetLastWin32Error(), "Unable to set process window topmost for " + ak_StartedProcess);
         }
      }

      #endregion

      #region ActionBase implementation

      /// <summary>
      /// This call will block until the given startup time has elapsed. <see cref="k_ActionBase.Execute"/>.
      /// </summary>
      public override bool Execute()
      {
         Process k_StartedProcess = null;
         try
         {
            k_StartedProcess = StartProcess();
            if (k_StartedProcess == null)
            {
               Log.Trace("StartProgramAction failed to start \"{0}\" for rule \"{1}\".", mk_StartInfo.FileName, SafeRuleName);
               return false;
            }

            if (mb_AddProcessesToRule)
            {
               Log.Trace("StartProgramAction started \"{0}\" for rule \"{1}\" and added it to the rules process list.", mk_StartInfo.FileName, SafeRuleName);
               Rule.AddProcess(k_StartedProcess);
            }
            else
            {
               Log.Trace("StartProgramAction started \"{0}\" for rule \"{1}\".", mk_StartInfo.FileName, SafeRuleName);
            }

            // The deadline is measured from after the start, and it is shared by the topmost wait
            // and the sleep below. The whole action therefore blocks for roughly the startup time
            // in total, not for the startup time twice.
            DateTime k_EndTime = DateTime.UtcNow.AddMilliseconds(mi_StartupTimeInMs);

            if (mb_StartTopMost)
            {
               // A failure to set the window topmost is only logged; the action still counts as
               // successful.
               try
               {
                  MakeWindowTopMost(k_StartedProcess, k_EndTime);
               }
               catch (Exception ex)
               {
                  Log.DebugException("Exception setting window to topmost: " + ex.Message, ex);
               }
            }

            // This is the time left of the startup budget. It is zero or negative when the window
            // wait used up all of it, and then there is no sleep.
            int li_Millis = (int)((k_EndTime.Ticks - DateTime.UtcNow.Ticks) / TimeSpan.TicksPerMillisecond);
            if (li_Millis > 0)
            {
               Thread.Sleep(li_Millis);
            }
            return true;
         }
         catch (Exception ex)
         {
            Log.WarnException("StartProgramAction failed with exception: " + ex.Message, ex);
            return false;
         }
         finally
         {
            // When the process was handed to the rule, the rule owns it and disposes it in
            // ClearProcesses. Otherwise the handle is released here, and the program itself keeps
            // running.
            if (!mb_AddProcessesToRule && k_StartedProcess != null)
            {
               k_StartedProcess.Dispose();
            }
         }
      }

      /// <summary>
      /// Takes an id/value pair with the following entries:
      /// Id: "FileName", Type: string , Required: true, Purpose: The executable to start.
      /// Id: "WorkingDirectory", Type: string, Required: false, Purpose: The working directory of the process.
      /// Id: "Arguments", Type: string, Required: false, Purpose: The arguments the start up of the process.
      /// Id: "StartupTimeInMs", Type: UInt32, Required: true, Purpose: The time the watchdog waits after starting the process.
      /// Id: "IsMainProcess", Type: string, Required: false, Purpose: Specifies wether the process should be added to the process list of the rule. This is critical for process monitoring by the frontend. The process is added whenever the item is present.
      /// Id: "StartMaximized", Type: string, Required: false, Purpose: Specifies wether the process window shall be maximized. Valid values are: "True" and "False".
      /// Id: "StartTopMost", Type: string, Required: false, Purpose: Specifies wether the process window shall be set topmost after start. Valid values are: "True" and "False".
      /// Id: "AllowStartOnLogonScreen". Type: string, Required: false, Purpose: Specifies wether the process shall be started even if the login screen is shown. Valid values are: "True" and "False".
      /// Note: the item "FileName" is mandatory, if it is missing or no item with id "FileName" exists, the action will not be initialized.
      /// </summary>
      /// <param name="ak_Arguments">Id/value pairs that describe how the action must be initialized.</param>
      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         string ls_FileName;
         if (ak_Arguments.TryGetValue("FileName", out ls_FileName) == false)
         {
            throw new ArgumentException("Argument \"FileName\" is missing");
         }

         string ls_WorkingDirectory;
         ak_Arguments.TryGetValue("WorkingDirectory", out ls_WorkingDirectory);

         string ls_Arguments;
         if (ak_Arguments.TryGetValue("Arguments", out ls_Arguments) == false)
         {
            ls_Arguments = string.Empty;
         }

         string ls_IsMainProcess;
         // Only the presence of the key counts, so even "False" marks the process as the main
         // process.
         bool lb_IsMainProcess = ak_Arguments.TryGetValue("IsMainProcess", out ls_IsMainProcess);


         string ls_StartupTimeInMs;
         int li_StartupTimeInMs;
         if (ak_Arguments.TryGetValue("StartupTimeInMs", out ls_StartupTimeInMs) == false)
         {
            throw new ArgumentException("Argument \"StartupTimeInMs\" is missing.");
         }
         // Negative values parse without error, and they simply result in no wait.
         if (int.TryParse(ls_StartupTimeInMs, out li_StartupTimeInMs) == false)
         {
            throw new ArgumentException("Could not parse argument \"StartupTimeInMs\" as integer. Argument was: " + ls_StartupTimeInMs);
         }

         bool lb_StartMaximized = false;
         string ls_StartMaximized;
         if (ak_Arguments.TryGetValue("StartMaximized", out ls_StartMaximized))
         {
            // A present key with an empty value counts as true, and any other text except "true"
            // in any case counts as false.
            if (string.IsNullOrEmpty(ls_StartMaximized) || ls_StartMaximized.ToLowerInvariant() == "true")
            {
               lb_StartMaximized = true;
            }
         }

         bool lb_StartTopMost = false;
         string ls_StartTopMost;
         if (ak_Arguments.TryGetValue("StartTopMost", out ls_StartTopMost))
         {
            if (string.IsNullOrEmpty(ls_StartTopMost) || ls_StartTopMost.ToLowerInvariant() == "true")
            {
               lb_StartTopMost = true;
            }
         }

         // This value is passed on as ab_StartAsSystem, so the logon-screen flag selects the start
         // as system.
         bool lb_StartOnLogonScreen = false;
         string ls_StartOnLogonScreen;
         if (ak_Arguments.TryGetValue("AllowStartOnLogonScreen", out ls_StartOnLogonScreen))
         {
            if (string.IsNullOrEmpty(ls_StartOnLogonScreen) || ls_StartOnLogonScreen.ToLowerInvariant() == "true")
            {
               lb_StartOnLogonScreen = true;
            }
         }

         Initialize(ak_Arguments, ls_FileName, ls_WorkingDirectory, ls_Arguments,
            TimeSpan.FromMilliseconds(li_StartupTimeInMs), lb_IsMainProcess, lb_StartMaximized, lb_StartTopMost, lb_StartOnLogonScreen);
      }

      #endregion
   }
}
