/*
 * Closes every process of the rule, first by asking each one to close its main window and then by
 * killing whatever is still running, and finally empties the rule's process list.
 */
using NLog;
using System.Diagnostics;
using System.Threading;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// Eine IAction mit der Namenskonvention des Longinus-Frameworks,
   /// welche in der Watchdog die Logik für die Schliessen eines Programms darstellt.
   /// </summary>
   public class k_CloseProgramAction : k_ActionBase
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string ms_ActionId = "CloseProgram";

      public k_CloseProgramAction()
      { IsInitialized = true; }

      public override bool Execute()
      {
         // Fails when there is nothing to close.
         if (Rule.ProcessCount == 0) return false;

         bool wasClosingHandled = false;

         foreach (Process process in Rule.Processes)
         {
            try
            {
               if (!process.HasExited && process.CloseMainWindow())
               {
                  wasClosingHandled = true;
               }
            }
            catch
            { } // no rethrow
         }

         if (wasClosingHandled)
         {
            // Gives processes that accepted the close request five seconds to exit before they are
            // killed.
            Thread.Sleep(5 * 1000);
         }

         foreach (Process process in Rule.Processes)
         {
            try
            {
               if (!process.HasExited)
               {
                  process.Kill();
                  // Waits up to 60 seconds per process; exceptions are swallowed so that one
                  // process cannot stop the others from being handled.
                  process.WaitForExit(60 * 1000);
               }
            }
            catch
            { } // no rethrow
         }

         // The list is cleared and true is returned even if a kill failed.
         Rule.ClearProcesses();
         Log.Trace("CloseProgramAction closed all processes for rule \"{0}\".", this.SafeRuleName);
         return true;
      }
   
   
   }
}
