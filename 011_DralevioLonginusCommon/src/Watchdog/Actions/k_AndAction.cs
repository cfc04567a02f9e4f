/*
 * Combines two initialized actions so that the composite passes only when both pass; it is built
 * in code rather than from a dictionary.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public class k_AndAction : k_ActionBase
   {
      private IAction mk_Action1;
      private IAction mk_Action2;

      public k_AndAction()
      { }

      public k_AndAction(IAction ak_Action1, IAction ak_Action2)
      {
         Initialize(ak_Action1, ak_Action2);
      }

      public void Initialize(IAction ak_Action1, IAction ak_Action2)
      {
         if (ak_Action1 == null) throw new ArgumentNullException("ak_Action1");
         // Children must already be initialized, because this action never initializes them
         // itself.
         if (!ak_Action1.IsInitialized) throw new ArgumentException("Action1 is not initialized.", "ak_Action1");

         if (ak_Action2 == null) throw new ArgumentNullException("ak_Action2");
         if (!ak_Action2.IsInitialized) throw new ArgumentException("Action2 is not initialized.", "ak_Action2");

         mk_Action1 = ak_Action1;
         mk_Action2 = ak_Action2;

         IsInitialized = true;
      }

      public override bool Execute()
      {
         // Short-circuits: the second action is not executed when the first fails, so its side
         // effects and state updates are skipped for that call.
         return mk_Action1.Execute() && mk_Action2.Execute();
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         throw new NotSupportedException("Initialization of the AndAction using a dictionary is not supported.");
      }

      public override IRule Rule
      {
         get
         {
            return base.Rule;
         }
         set
         {
            // Propagates the rule to both children; this dereferences them, so Rule must be set
            // only after Initialize.
            base.Rule = value;
            mk_Action1.Rule = this.Rule;
            mk_Action2.Rule = this.Rule;
         }
      }
   }
}
