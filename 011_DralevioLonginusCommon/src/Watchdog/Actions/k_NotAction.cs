/*
 * Inverts the result of one initialized action: it passes when the wrapped action fails and fails
 * when it passes. Exceptions from the wrapped action propagate unchanged.
 */
using System;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// A IAction following the longinus framework naming convention
   /// that negates the result of another action.
   /// </summary>
   public class k_NotAction : k_ActionBase
   {
      private IAction mk_Action;
      
      public k_NotAction()
      { }
      
      public k_NotAction(IAction ak_Action)
      {
         Initialize(ak_Action);
      }

      public void Initialize(IAction ak_Action)
      {
         if (ak_Action == null) throw new ArgumentNullException("ak_Action1");
         if (!ak_Action.IsInitialized) throw new ArgumentException("Action1 is not initialized.", "ak_Action1");
         mk_Action = ak_Action;
         IsInitialized = true;
      }

      public override bool Execute()
      {
         // The wrapped action runs on every call, so its side effects happen each time.
         return !mk_Action.Execute();
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         throw new NotSupportedException("Initialization of the NotAction using a dictionary is not supported.");
      }

      public override IRule Rule
      {
         get
         {
            return base.Rule;
         }
         set
         {
            base.Rule = value;
            // Passes the rule on to the wrapped action, which must already have been set by
            // Initialize.
            mk_Action.Rule = this.Rule;
         }
      }
   }
}
