using NLog;
using Dralevio.Common.TerminalServices;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The action returns true if a console session is active, false otherwise.
   /// </summary>
   public class k_ConsoleSessionIsActiveAction : k_ActionBase
   {
      #region C'tors

      public k_ConsoleSessionIsActiveAction()
      {
         // The action needs no arguments, so it is usable as soon as it is constructed.
         IsInitialized = true;
      }

      #endregion

      #region ActionBase Overrides

      /// <summary>
      /// True, if a console session is active, false otherwise. <see cref="k_ActionBase.Execute"/>.
      /// </summary>
      public override bool Execute()
      {
         try
         {
            // Any error while querying the session counts as not active instead of failing the
            // rule.
            return k_TerminalSession.GetForPhysicalConsole().State == e_SessionConnectionState.Active;
         }
         catch (System.Exception ex)
         {
            Log.TraceException("ConsoleSessionIsActiveAction.Execute: failed to get state of the console session. Exception: " + ex.Message, ex);
            return false;
         }
      }

      #endregion

      #region Private members

      private static Logger Log = LogManager.GetCurrentClassLogger();

      #endregion
   }
}
