using NLog;
using Dralevio.Common.Diagnostics;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// The action starts a new process if at the time of action execution a console session is active.
   /// </summary>
   public class StartProgramInConsoleSessionAction : k_StartProgramAction
   {
      #region Member usage

      /// <summary>
      /// Each instance owns its own check action. That action is never added to a rule, so its Rule
      /// stays unset.
      /// </summary>
      protected k_ConsoleSessionIsActiveAction consoleSessionAction = new k_ConsoleSessionIsActiveAction();

      /// <summary>
      /// Id of the action. Must be unique within the action repository of the watchdog.
      /// </summary>
      public static new string ActionId
      {
         get
         {
            return "StartProgramInConsoleSession";
         }
      }

      #endregion

      #region ActionBase Overrides

      /// <summary>
      /// Starts a process if <see cref="k_ConsoleSessionIsActiveAction"/> returns true. <see cref="k_ConsoleSessionIsActiveAction.Execute"/>
      /// </summary>
      public override bool Execute()
      {
         // The session state is checked on every execution, so no program is started while the
         // console session is disconnected or only at the logon screen.
         if (consoleSessionAction.Execute())
         {
            Log.Trace("StartProgramInConsoleSessionAction - found a console session, starting \"{0}\" for rule \"{1}\".", mk_StartInfo.FileName, SafeRuleName);
            // A false from the base call means that the start failed, while a false from this
            // branch means that the start was skipped. Callers cannot tell the two apart.
            return base.Execute();
         }

         Log.Trace("StartProgramInConsoleSessionAction - could not find a console session. Don't start \"{0}\" for rule \"{1}\".", mk_StartInfo.FileName, SafeRuleName);
         return false;
      }

      #endregion

      private static Logger Log = LogManager.GetCurrentClassLogger();
   }
}
