/*
 * Holds one pinging application's data as plain get/set properties with no validation or locking:
 * a nullable last ping time, a ping counter and a process. k_PingTimeoutTest reads Pings through
 * IPingingApp and subtracts its previous reading, so if the counter goes down, that test fails.
 */
using System;
using System.Diagnostics;

namespace Dralevio.Longinus.Common.Watchdog
{
   /// <summary>
   /// Internal implementation of IPingingApp.
   /// </summary>
   internal class k_PingingApp : IPingingApp
   {
      #region IPingingApp Members

      public DateTime? LastPingUtc
      {
         get
         {
            return mr_LastPingUtc;
         }
         set
         {
            mr_LastPingUtc = value;
         }
      }
      public int Pings
      {
         get
         {
            return mi_PingsSinceLastReset;
         }
         set
         {
            mi_PingsSinceLastReset = value;
         }
      }
      public Process Process
      {
         get
         {
            return mk_Process;
         }
         set
         {
            mk_Process = value;
         }
      }

      #endregion

      private DateTime? mr_LastPingUtc;
      private int mi_PingsSinceLastReset;
      private Process mk_Process;
   }
}
