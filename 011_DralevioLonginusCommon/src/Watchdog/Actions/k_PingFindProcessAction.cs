/*
 * Attaches to the rule the process reported by a pinging application, which is looked up in the
 * watchdog by a unique name, when the rule tracks no process yet. The action passes on every call.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public class k_PingFindProcessAction : k_ActionBase
   {
      public static string ms_ActionId = "PingFindProcess";

      private string ms_UniqueAppName;

      public void Initialize(IDictionary<string, string> ak_Arguments, string as_UniqueAppName)
      {
         base.Initialize(ak_Arguments);         
         ms_UniqueAppName = as_UniqueAppName;
         IsInitialized = true;
      }

      public override bool Execute()
      {
         // Nothing to do once the rule already tracks a process.
         if (Rule.ProcessCount > 0) return true;

         IPingingApp pingingApp = this.Watchdog.GetPingingApp(ms_UniqueAppName);

         if (pingingApp == null)
         {
            // An unknown name is registered so that later calls can find it; the call still passes
            // in the meantime.
            this.Watchdog.AddPingingApp(ms_UniqueAppName);
            return true;

         }
         if(pingingApp.Process != null)
         {
             Rule.AddProcess(pingingApp.Process);
         }
         return true;
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         string uniqueAppName;
         // The key "UniqueAppName" is required.
         if (!ak_Arguments.TryGetValue("UniqueAppName", out uniqueAppName)) throw new ArgumentException("Argument \"ProgramName\" missing.");
         this.Initialize(ak_Arguments, uniqueAppName);
      }
   }
}
