/*
 * Runs an external program hidden and judges the check by its exit code, in one of two modes: with
 * an error code, any other exit code passes, and with a success code, only that code passes. The
 * dictionary Initialize parses and validates the settings and delegates to the typed Initialize,
 * which stores them for Execute.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public class k_ExternalProgramTest : k_ActionBase
   {
      public static string ms_ActionId = "ExternalProgramTest";
      private string ms_FileName;
      private string ms_WorkingDirectory;
      private string ms_Arguments;
      private int? mi_ErrorCode;
      private int? mi_SuccessCode;

      public void Initialize(IDictionary<string, string> ak_Arguments, string as_FileName, string as_WorkingDirectory, string as_Arguments, int? ai_ErrorCode, int? ai_SuccessCode)
      {
         // Only one of the two modes may be configured.
         if (ai_ErrorCode.HasValue && ai_SuccessCode.HasValue) throw new ArgumentException("Arguments ai_ErrorCode and ai_SuccessCode set, but only one may be set.");

         base.Initialize(ak_Arguments);

         ms_FileName = as_FileName;
         ms_WorkingDirectory = as_WorkingDirectory;
         ms_Arguments = as_Arguments;
         mi_ErrorCode = ai_ErrorCode;
         mi_SuccessCode = ai_SuccessCode;

         IsInitialized = true;
      }      

      public override bool Execute()
      {
         ProcessStartInfo processStartInfo = new ProcessStartInfo(ms_FileName, ms_Arguments);
         processStartInfo.WorkingDirectory = ms_WorkingDirectory;
         processStartInfo.CreateNoWindow = true;
         processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

         using (Process process = Process.Start(processStartInfo))
         {
            // Wait 30 seconds for process to complete.
            if (!process.WaitForExit(30 * 1000))
            {
               // A program that outlives the wait is killed, where an InvalidOperationException
               // means it has already exited, and the check then throws instead of returning a
               // result.
               try { process.Kill(); } catch (InvalidOperationException) { }
               throw new Exception("External program timed out.");
            }
            // Example with ErrorCode 1: exit codes 0 and 2 pass and 1 fails; with SuccessCode 0,
            // only exit code 0 passes.
            if (mi_ErrorCode.HasValue) return process.ExitCode != mi_ErrorCode.Value;
            return process.ExitCode == mi_SuccessCode.Value;            
         }         
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         string  fileName;
         if (!ak_Arguments.TryGetValue("FileName", out fileName)) throw new ArgumentException("Argument \"FileName\" is missing");
         string workingDirectory = string.Empty;
         // TryGetValue sets its out value to null when the key is missing, so an absent
         // WorkingDirectory or Arguments ends up null, not empty.
         ak_Arguments.TryGetValue("WorkingDirectory", out workingDirectory);
         string arguments = string.Empty;
         ak_Arguments.TryGetValue("Arguments", out arguments);
         string errorCodeStr, successCodeStr;
         // The single & evaluates both lookups, so both code strings are assigned before the next
         // line reads them; the check throws only when neither key is present.
         if (!ak_Arguments.TryGetValue("ErrorCode", out errorCodeStr) & !ak_Arguments.TryGetValue("SuccessCode", out successCodeStr)) throw new ArgumentException("Neither \"ErrorCode\" nor \"SuccessCode\" defined.");
         if (errorCodeStr != null && successCodeStr != null) throw new ArgumentException("\"ErrorCode\" and \"SuccessCode\" defined. Only one is allowed.");
         int? errorCode = null;
         if (errorCodeStr != null)
         {
            int errorCodeTmp;
            if (!int.TryParse(errorCodeStr, out errorCodeTmp)) throw new ArgumentException("Could not parse \"ErrorCode\" as integer.");
            errorCode = errorCodeTmp;
         }
         int? successCode = null;
         if (successCodeStr != null)
         {
            int successCodeTmp;
            if (!int.TryParse(successCodeStr, out successCodeTmp)) throw new ArgumentException("Could not parse \"SuccessCode\" as integer.");
            successCode = successCodeTmp;
         }
         this.Initialize(ak_Arguments, fileName, workingDirectory, arguments, errorCode, successCode);
      }
   }
}
