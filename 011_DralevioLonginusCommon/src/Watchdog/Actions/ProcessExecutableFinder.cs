/*
 * Locates a running process by its executable path through a WMI query on Win32_Process and, when
 * program arguments are configured, also by the argument text on its command line. The query text
 * is built once, either by a constructor or by LoadArguments, and Find runs it and opens the first
 * process that matches.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The process finder implementing a way to get
   /// an process by the process's executable path and
   /// program arguments.
   /// </summary>
   public class ProcessExecutableFinder : IProcessFinder
   {
      string query = null;
      string arguments = null;

      public ProcessExecutableFinder()
      { }

      public ProcessExecutableFinder(string executablePath)
         : this (executablePath, null)
      { }

      public ProcessExecutableFinder(string executablePath, string arguments)
      {
         if (executablePath == null) throw new ArgumentNullException("executablePath");
         SetExecutablePath(executablePath, arguments);
      }

      private void SetExecutablePath(string executablePath, string arguments)
      {
         // Strips surrounding double and single quotes from the configured path, then doubles
         // backslashes and escapes single quotes so the path fits inside the quoted WQL literal,
         // e.g. C:\app\a.exe becomes C:\\app\\a.exe.
         executablePath = executablePath.Trim(new char[] { '"', '\'' }).Replace(@"\", @"\\").Replace("'", @"\'");

         this.arguments = arguments;
         // CommandLine is selected only when it will be compared against the configured arguments.
         if (!string.IsNullOrEmpty(this.arguments))
            query = "SELECT ProcessId, CommandLine FROM Win32_Process WHERE ExecutablePath LIKE '" + executablePath + "'";
         else
            query = "SELECT ProcessId FROM Win32_Process WHERE ExecutablePath LIKE '" + executablePath + "'";
      }

      public Process Find()
      {
         int pid = -1;
         using (ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\cimv2", this.query))
         {
            mos.Options.Timeout = TimeSpan.FromSeconds(30);
            foreach (ManagementBaseObject mo in mos.Get())
            {
               if (!string.IsNullOrEmpty(this.arguments))
               {
                  String s = (String)mo.GetPropertyValue("CommandLine");
                  if (s == null) continue;
                  // Skips the executable part of the command line. For "C:\Program Files\a.exe" -x
                  // in quotes, the first space lies inside the quotes, so the search restarts
                  // after the closing quote and the trimmed remainder is -x. For an unquoted
                  // C:\a.exe -x the first space is used directly. Command lines without any text
                  // after the executable are skipped.
                  int p = s.IndexOf('"');
                  int pp = s.IndexOf(' ');
                  if (p != -1 && pp > p)
                  {
                     p = s.IndexOf('"', p + 1);
                     if (p == -1) continue;
                     pp = s.IndexOf(' ', p);
                     if (pp == -1) continue;
                  }
                  if (pp == -1) continue;
                  s = s.Substring(pp).Trim();
                  // The comparison is exact and case-sensitive.
                  if (s != this.arguments) continue;
               }
               // WMI returns ProcessId boxed as a UInt32, so it must be unboxed to that type
               // before the conversion to Int32.
               pid = (Int32)(UInt32)mo.GetPropertyValue("ProcessId");
               break;
            }
         }

         // No match leaves pid at -1 and yields null.
         if (pid <= 0) return null;

         return Process.GetProcessById(pid);
      }

      public void LoadArguments(IDictionary<string, string> arguments)
      {
         if (arguments == null) throw new ArgumentNullException("arguments");

         string executablePath;
         if (!arguments.TryGetValue("executablePath", out executablePath)) throw new ArgumentException("\"executablePath\" has to be set.");

         string programArguments = null;
         arguments.TryGetValue("programArguments", out programArguments);

         SetExecutablePath(executablePath, programArguments);
      }
   }
}
