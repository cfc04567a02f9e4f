/*
 * Counts its own invocations as failures and restarts the computer once enough of them fall within
 * a time window. Execute records a timestamp per call in a list kept across calls, prunes old
 * entries only once the threshold is reached, and raises OnReset before calling the restart
 * helper.
 */
using System;
using System.Collections.Generic;
using Dralevio.Common.Diagnostics;
using NLog;
using Dralevio.Longinus.Common;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public class k_ResetAction : k_ActionBase
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string ms_ActionId = "Reset";

      private int mi_MinErrorsInInterval;
      private TimeSpan mr_Interval;
      /// <summary>
      /// Timestamps in call order, oldest first, which the pruning loop relies on.
      /// </summary>
      private List<DateTime> mk_ErrorUtcTimes = new List<DateTime>();

      public void Initialize(IDictionary<string, string> ak_Arguments, int ai_MinErrorsInInterval, TimeSpan ar_Interval)
      {
         base.Initialize(ak_Arguments);
         mi_MinErrorsInInterval = ai_MinErrorsInInterval;
         mr_Interval = ar_Interval;
         IsInitialized = true;
      }

      public event Action<k_ActionBase> OnReset;

      public override bool Execute()
      {
         DateTime utcNow = DateTime.UtcNow;
         mk_ErrorUtcTimes.Add(utcNow);
         // Example with threshold 3 and a 600 s window: calls at 0, 100 and 700 s give a limit of
         // 100 s, only the entry at 0 s is dropped, two remain and no restart happens. A third
         // call at 500 s instead keeps all three and triggers the restart. A threshold of 0 or
         // less triggers on the first call.
         if (mk_ErrorUtcTimes.Count >= mi_MinErrorsInInterval)
         {
            DateTime limit = utcNow.Subtract(mr_Interval);
            while (mk_ErrorUtcTimes.Count > 0 && mk_ErrorUtcTimes[0] < limit)
            {
               mk_ErrorUtcTimes.RemoveAt(0);
            }
         }
         if (mk_ErrorUtcTimes.Count >= mi_MinErrorsInInterval)
         {
            Log.Warn("ResetAction counted " + mk_ErrorUtcTimes.Count + " failures in " + mr_Interval + ". Restarting computer.");
            // Subscribers are notified before the restart is requested.
            if (this.OnReset != null) this.OnReset(this);
            k_ShutdownHelper.RestartWindows(true);
            return true;
         }
         return false;
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         string minErrors;
         if (!ak_Arguments.TryGetValue("MinErrorsInInterval", out minErrors)) throw new ArgumentException("Argument \"MinErrorsInInterval\" missing.");
         int minErrorsInInterval;
         if (!int.TryParse(minErrors, out minErrorsInInterval)) throw new ArgumentException("Could not parse argument \"MinErrorsInInterval\" as integer. Argument was: " + minErrors);

         string intervalSecStr;
         if (!ak_Arguments.TryGetValue("IntervalInSecs", out intervalSecStr)) throw new ArgumentException("Argument \"IntervalInSecs\" missing.");
         int intervalSecs;
         if (!int.TryParse(intervalSecStr, out intervalSecs)) throw new ArgumentException("Could not parse argument \"IntervalInSecs\" as integer. Argument was: " + intervalSecStr);

         this.Initialize(ak_Arguments, minErrorsInInterval, TimeSpan.FromSeconds(intervalSecs));
      }
   }
}
