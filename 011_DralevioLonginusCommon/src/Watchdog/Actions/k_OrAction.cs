/*
 * Combines two initialized actions so that the composite passes when either of them passes. Like
 * the other composites, it is assembled in code and forwards its rule to both children.
 */
using System;
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// A IAction following the longinus framework naming convention
   /// that combines two other actions and succeeds if one of them succeeds.
   /// </summary>
   public class k_OrAction : k_ActionBase
   {
      private IAction mk_Action1;
      private IAction mk_Action2;
      
      public k_OrAction()
      { }
      
      public k_OrAction(IAction ak_Action1, IAction ak_Action2)
      {
         Initialize(ak_Action1, ak_Action2);
      }

      public void Initialize(IAction ak_Action1, IAction ak_Action2)
      {
         // Both children must already be initialized, because this action never initializes them
         // itself.
         if (ak_Action1 == null) throw new ArgumentNullException("ak_Action1");
         if (!ak_Action1.IsInitialized) throw new ArgumentException("Action1 is not initialized.", "ak_Action1");

         if (ak_Action2 == null) throw new ArgumentNullException("ak_Action2");
         if (!ak_Action2.IsInitialized) throw new ArgumentException("Action2 is not initialized.", "ak_Action2");

         mk_Action1 = ak_Action1;
         mk_Action2 = ak_Action2;

         IsInitialized = true;
      }
      
      public override bool Execute()
      {
         // Short-circuits: the second action runs only when the first fails, so it acts as a
         // fallback whose side effects happen only on the first one's failure.
         return mk_Action1.Execute() || mk_Action2.Execute();
      }

      public override void Initialize(IDictionary<string, string> ak_Arguments)
      {
         throw new NotSupportedException("Initialization of the OrAction using a dictionary is not supported.");
      }

      public override IRule Rule
      {
         get
         {
            return base.Rule;
         }
         set
         {
            base.Rule  = value;
            // Setting the rule reaches both children, so Initialize must come first or this
            // throws.
            mk_Action1.Rule = this.Rule;
            mk_Action2.Rule = this.Rule;
         }
      }
   }
}
