/*
 * Watches the working set of the rule's processes and reports failure once every tracked process
 * has stayed at or above a byte limit for a minimum time. The dictionary Initialize parses the two
 * settings and delegates to the typed Initialize. Between invocations, Execute keeps a counter of
 * consecutive over-limit calls and the time of the first such call.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// Represents an IAction of the longinus framework naming convention
   /// that makes sure that a one of the rules processes have an working set
   /// that is in a certain limit.
   /// </summary>
   internal class ProcessMemoryTest : k_ActionBase
   {
      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string actionId = "ProcessMemoryTest";

      private long memoryWorkingSetMaxLimit;
      /// <summary>
      /// Counts consecutive Execute calls in which no process was below the limit; any call that
      /// finds one below resets it.
      /// </summary>
      private int overMaxLimitCount = 0;
      /// <summary>
      /// Holds the time of the first over-limit call in the current streak.
      /// </summary>
      private DateTime lastUnderMaxLimitUtc;
      private TimeSpan minDuration;

      public void Initialize(IDictionary<string, string> arguments, long memoryWorkingSetMaxLimit, TimeSpan minDuration)
      {
         if(memoryWorkingSetMaxLimit <= 0)
         {
            throw new ArgumentOutOfRangeException("memoryWorkingSetMaxLimit");
         }
         base.Initialize(arguments);
         this.memoryWorkingSetMaxLimit = memoryWorkingSetMaxLimit;
         this.minDuration = minDuration;
         this.IsInitialized = true;
      }

      public override bool Execute()
      {
         // With no processes to measure, the test passes.
         if (Rule.ProcessCount == 0) return true;

         foreach (System.Diagnostics.Process process in Rule.Processes)
         {
            // Refresh discards cached values so that WorkingSet64 reflects the current size; a
            // size equal to the limit counts as over it.
            process.Refresh();
            if(process.WorkingSet64 < this.memoryWorkingSetMaxLimit)
            {
               this.overMaxLimitCount = 0;
               return true;
            }
         }

         if(this.overMaxLimitCount++ == 0)
         {
            this.lastUnderMaxLimitUtc = DateTime.UtcNow;
         }

         // Example with minDuration 60 s and calls every 20 s, all over the limit: the calls at 0,
         // 20 and 40 s pass, and the call at 60 s fails and resets the counter, so the next
         // over-limit call starts a new streak. A zero or negative minDuration fails on the second
         // consecutive call.
         if(this.overMaxLimitCount >= 2 && this.lastUnderMaxLimitUtc + this.minDuration <= DateTime.UtcNow)
         {
            this.overMaxLimitCount = 0;
            Log.Trace("ProcessMemoryTest found exeeding memory usage in rule \"{0}\" during {1} tries since {2} UTC", this.SafeRuleName, this.overMaxLimitCount, this.lastUnderMaxLimitUtc);
            return false;
         }

         return true;
      }

      public override void Initialize(IDictionary<string, string> arguments)
      {
         if(arguments == null)
         {
            throw new ArgumentNullException("arguments");
         }

         string argumentStr;
         if (!arguments.TryGetValue("MinDurationInSecs", out argumentStr))
         {
            throw new ArgumentException("Could not find MinDurationInSecs");
         }
         int minDurationInSecs;
         if(!int.TryParse(argumentStr, out minDurationInSecs))
         {
            throw new ArgumentException("Could not parse \"MinDurationInSecs\" as integer. Value is \"" + argumentStr + "\"");
         }

         if (!arguments.TryGetValue("MemoryWorkingSetMaxLimit", out argumentStr))
         {
            throw new ArgumentException("Could not find MemoryWorkingSetMaxLimit");
         }
         long memoryWorkingSetMaxLimit;
         // The limit is in bytes, the unit of WorkingSet64, and the typed Initialize rejects
         // values that are not positive.
         if(!long.TryParse(argumentStr, out memoryWorkingSetMaxLimit))
         {
            throw new ArgumentException("Could not parse \"MemoryWorkingSetMaxLimit\" as integer. Value is \"" + argumentStr + "\"");
         }

         this.Initialize(arguments, memoryWorkingSetMaxLimit, TimeSpan.FromSeconds(minDurationInSecs));
      }
   }
}
