using System.Diagnostics;
using NLog;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The c# logic of the ProcessRunningTest
   /// </summary>
   public class k_ProcessRunningTest : k_ActionBase
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string ms_ActionId = "ProcessRunningTest";

      public k_ProcessRunningTest()
      { IsInitialized = true; }

      public override bool Execute()
      {
         // No tracked processes means the program is not running.
         if (Rule.ProcessCount == 0) return false;
         // Collect exited processes in a seperate list because we can't
         // rely on the changeable Process[]-references from the Rule.Processes-Property.
         List<Process> exitedProcesses = new List<Process>();
         // Search for exited processes
         foreach (Process process in Rule.Processes)
         {
            if (process.HasExited)
            {
               // Exited processes are removed after the loop, because the rule's process list must
               // not change while it is being iterated.
               exitedProcesses.Add(process);
               Log.Trace("ProcessRunningTest found a process that exited: Process {0} will be removed from the process list of rule \"{1}\".", process.Id, this.SafeRuleName);
               // The process is disposed here, before it is removed from the rule.
               process.Dispose();
            }
         }
         // Remove the exited processes from the Rule process list.
         foreach (Process process in exitedProcesses)
         {
            Rule.RemoveProcess(process);
         }
         // Check if the processlist is empty
         if (Rule.ProcessCount == 0)
         {
            Log.Trace("ProcessRunningTest did not find any running process for rule \"{0}\"", this.SafeRuleName);
            return false;
         }
         return true;
      }
   }
}
