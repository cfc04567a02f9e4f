// Part of the kiosk host stand-in: the kiosk's script host (GarmeVanRuntimeLib.ISKScript), which
// runs the kiosk's scripts. The scripts run in the machine's shell (sh): the script text, or the
// script file; the result is the exit code and the error output.
using System;
using System.Diagnostics;
using GarmeVanRuntimeLib;

namespace KioskHost
{
    public class k_Script : ISKScript
    {
        Process mk_Process;
        string ms_Errors = "";

        public object Dispatch { get { return this; } }
        public string Filename { get; private set; }
        public void AddDispatch(string abs_Name, object ak_Dispatch_) { }

        public void Start(string abs_Filename, bool ab_Async)
        {
            Filename = abs_Filename;
            Run("\"" + abs_Filename + "\"", ab_Async);
        }

        public void StartScriptlet(string abs_ScriptText, string abs_Language, bool ab_Async)
        {
            Run("-c \"" + abs_ScriptText.Replace("\"", "\\\"") + "\"", ab_Async);
        }

        void Run(string as_Arguments, bool ab_Async)
        {
            mk_Process = Process.Start(new ProcessStartInfo("sh", as_Arguments) { UseShellExecute = false, RedirectStandardError = true });
            mk_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (this) ms_Errors += e.Data + "\n"; };
            mk_Process.BeginErrorReadLine();
            if (!ab_Async)
                mk_Process.WaitForExit();
        }

        public void Stop()
        {
            if (IsRunning)
                mk_Process.Kill();
        }

        public int WaitForComplete(int al_Timeout)
        {
            return mk_Process == null || mk_Process.WaitForExit(al_Timeout) ? 0 : 0x102; // WAIT_TIMEOUT
        }

        public bool IsRunning { get { return mk_Process != null && !mk_Process.HasExited; } }
        /// <summary>The error output, once the script has ended.</summary>
        public string ExecErrors { get { if (mk_Process != null) mk_Process.WaitForExit(); lock (this) return ms_Errors; } }
        public int ExecResult { get { return mk_Process == null ? 0 : mk_Process.ExitCode; } }
    }
}
