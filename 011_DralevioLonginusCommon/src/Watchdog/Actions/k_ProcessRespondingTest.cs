/*
 * Checks whether any process of the rule responds, and fails only after a streak of unresponsive
 * calls that also exceeds a timeout since the last response.
 */
using System;
using NLog;
using System.Diagnostics;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public class k_ProcessRespondingTest : k_ActionBase
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string ms_ActionId = "ProcessRespondingTest";

      /// <summary>
      /// Stays at DateTime.MinValue until a response is seen, so without any response the timeout
      /// counts as elapsed and the second failing call already fails.
      /// </summary>
      private DateTime mr_LastResponseUtc;
      private int mi_NoResponseCount;
      private int mi_TimeoutSecs = 30;

      public void Initialize(IDictionary<string, string> ak_Arguments, int? ai_TimeoutSecs)
      {
         base.Initialize(ak_Arguments);
         // Without a value, the 30-second default stays.
         if (ai_TimeoutSecs != null) mi_TimeoutSecs = ai_TimeoutSecs.Value;
         IsInitialized = true;
      }

      public override bool Execute()
      {
         foreach (Process process in Rule.Processes)
         {
            if (process.Responding)
            {
               mr_LastResponseUtc = DateTime.UtcNow;
               mi_NoResponseCount = 0;
               return true;
            }
         }

         mi_NoResponseCount++;

         // Example with a 30 s timeout, the last response at 0 s and calls every 10 s: the calls
         // at 10 and 20 s pass and the call at 30 s fails. The counter is not reset, so each later
         // call keeps failing until a process responds. An empty process list counts as no
         // response.
         if (mi_NoResponseCount >= 2 && mr_LastResponseUtc.AddSeconds(mi_TimeoutSecs) <= DateTime.UtcNow)
         {
            Log.Trace("ProcessRespondingTest did not find any responding process in rule \"{0}\" during {1} tries since {2} UTC", this.SafeRuleName, this.mi_NoResponseCount, this.mr_LastResponseUtc);
            return false;
         }

         return true;
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         int? timeoutSecs = null;
         string timeoutSecsStr;
         if (ak_Arguments != null && ak_Arguments.TryGetValue("TimeoutSecs", out timeoutSecsStr))
         {
            int timeoutSecsTmp;
            if (!Int32.TryParse(timeoutSecsStr, out timeoutSecsTmp))
            {
               throw new ArgumentException("Could not parse \"TimeoutSecs\" as integer. TimeoutSecs is \"" + timeoutSecsStr + "\"");
            }
            timeoutSecs = timeoutSecsTmp;
         }
         this.Initialize(ak_Arguments, timeoutSecs);
      }
   }
}
