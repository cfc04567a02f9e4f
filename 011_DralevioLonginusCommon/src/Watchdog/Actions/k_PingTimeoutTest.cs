using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The action returns false if a pinging app did not ping enough during the last interval of the watchdog.
   /// </summary>
   public class k_PingTimeoutTest : k_ActionBase
   {
      #region Member usage

      public static string ms_ActionId = "PingTimeoutTest";

      private string ms_UniqueAppName;
      private int mi_MinPings;
      /// <summary>
      /// This is null until the first execution that finds the app, so that execution only records
      /// a baseline.
      /// </summary>
      private int? mi_PreviousPings;

      #endregion

      /// <summary>
      /// Initializes the action.
      /// </summary>
      /// <param name="ak_Arguments">The arguments that were passed into <see cref="k_ActionBase.Initialize"/>.</param>
      /// <param name="as_UniqueAppName"> Name of the uniquely pinging application that will be used to compare the pings. </param>
      /// <param name="ai_MinPings"> Required amount of pings per interval. </param>
      public void Initialize(IDictionary<string, string> ak_Arguments, string as_UniqueAppName, int ai_MinPings)
      {
         base.Initialize(ak_Arguments);
         ms_UniqueAppName = as_UniqueAppName;
         mi_MinPings = ai_MinPings;
         IsInitialized = true;
      }

      #region ActionBase Overrides

      /// <summary>
      /// This will succeed on the first execution; henceforth it fails if the application pinged less than the required amount since the previous execution. <see cref="k_ActionBase.Execute"/>.
      /// </summary>
      public override bool Execute()
      {
         // An app that is not yet known is registered and passes. Counting starts from the next
         // execution.
         IPingingApp k_App = Watchdog.GetPingingApp(ms_UniqueAppName);
         if (k_App == null)
         {
            Watchdog.AddPingingApp(ms_UniqueAppName);
            return true;
         }
         // The count is the difference between two readings. With MinPings 5, readings of 10 and
         // then 13 fail, because 3 is less than 5.
         if (mi_PreviousPings.HasValue && k_App.Pings - mi_PreviousPings.Value < mi_MinPings)
         {
            // The baseline is left unchanged on failure, so pings keep adding up until the
            // required difference is reached.
            return false;
         }

         // If Pings is reset elsewhere and drops below the baseline, the difference turns negative
         // and fails until the new count passes the old baseline plus MinPings.
         mi_PreviousPings = k_App.Pings;
         return true;
      }

      /// <summary>
      /// Takes an id/value pair with the following entries:
      /// Id: "UniqueAppName", Type: string , Required: true, Purpose: The id of the application that pings the watchdog service.
      /// Id: "MinPings", Type: int , Required: true, Purpose: The minimum pings per interval.
      /// </summary>
      /// <param name="ak_Arguments">Id/value pairs that describe how the action must be initialized.</param>
      /// <exception cref="System.ArgumentException">An expected id/value pair is missing or does not have a valid value. The action can be is not initialized in this case.</exception>
      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         string ls_UniqueAppName;
         if (ak_Arguments.TryGetValue("UniqueAppName", out ls_UniqueAppName) == false)
         {
            throw new System.ArgumentException("Argument \"UniqueAppName\" missing.");
         }

         string ls_MinPings = null;
         int li_MinPings;
         if (ak_Arguments.TryGetValue("MinPings", out ls_MinPings) == false)
         {
            throw new System.ArgumentException("Argument \"MinPings\" missing.");
         }
         if (int.TryParse(ls_MinPings, out li_MinPings) == false)
         {
            throw new System.ArgumentException("Could not parse argument \"MinPings\" as integer. Argument was: " + ls_MinPings);
         }

         Initialize(ak_Arguments, ls_UniqueAppName, li_MinPings);
      }

      #endregion
   }
}
