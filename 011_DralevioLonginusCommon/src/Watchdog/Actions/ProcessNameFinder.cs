/*
 * Locates a running process by its image name, with * and ? wildcards, through a WMI query on
 * Win32_Process. The query is built by the constructor or by LoadArguments, and Find opens the
 * process of the first result the query yields.
 */
using System;
using System.Management;
using System.Diagnostics;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The process finder implementing a way to get
   /// an process by the process's name.
   /// </summary>
   public class ProcessNameFinder : IProcessFinder
   {
      string query;

      public ProcessNameFinder()
      { }

      public ProcessNameFinder(string processNameWildcard)
      {
         if (processNameWildcard == null) throw new ArgumentNullException("processNameWildcard");
         SetProcessNameWildcard(processNameWildcard);
      }

      private void SetProcessNameWildcard(string processNameWildcard)
      {
         // Wildcards are converted before escaping, so the inserted % and _ stay active while
         // backslashes and single quotes are escaped for the quoted WQL literal.
         processNameWildcard = FindProcessAction.WildcardsToWQL(processNameWildcard).Replace(@"\", @"\\").Replace("'", @"\'");
         query = "SELECT ProcessId FROM Win32_Process WHERE Name LIKE '" + processNameWildcard + "'";
      }

      public Process Find()
      {
         int pid = -1;
         using (ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\cimv2", query))
         {
            mos.Options.Timeout = TimeSpan.FromSeconds(30);
            foreach (ManagementBaseObject mo in mos.Get())
            {
               // Only the first result is used; ProcessId arrives boxed as UInt32 and must be
               // unboxed to that type.
               pid = (Int32)(UInt32)mo.GetPropertyValue("ProcessId");
               break;
            }
         }

         if (pid <= 0) return null;

         return Process.GetProcessById(pid);
      }

      public void LoadArguments(IDictionary<string, string> arguments)
      {
         if (arguments == null) throw new ArgumentNullException("arguments");

         string processNameWildcard;
         if (!arguments.TryGetValue("ProcessNameWildcard", out processNameWildcard)) throw new ArgumentException("\"ProcessNameWildcard\" has to be set.");
         SetProcessNameWildcard(processNameWildcard);
      }
   }
}
