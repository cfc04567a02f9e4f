/*
 * Base class for watchdog actions. Subclasses implement Execute, may override Initialize to read
 * their arguments and set IsInitialized, and reach their watchdog through the rule assigned to
 * Rule. Operators combine actions into composite ones, matching the IActionExt extension methods.
 */
using System.Collections.Generic;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public abstract class k_ActionBase : IAction
   {
      private IRule mk_Rule;
      private bool mb_IsInitialized;

      public static k_ActionBase operator &(
         k_ActionBase ak_Action1, 
         k_ActionBase ak_Action2)
      {
         return new k_AndAction(ak_Action1, ak_Action2);
      }

      public static k_ActionBase operator |(
         k_ActionBase ak_Action1,
         k_ActionBase ak_Action2)
      {
         return new k_OrAction(ak_Action1, ak_Action2);
      }

      public static k_ActionBase operator ~(k_ActionBase ak_Action)
      {
         return new k_NotAction(ak_Action);
      }

      /// <summary>
      /// ! and ~ build the same negation, so either spelling gives a k_NotAction.
      /// </summary>
      public static k_ActionBase operator !(k_ActionBase ak_Action)
      {
         return new k_NotAction(ak_Action);
      }

      public abstract bool Execute();

      protected IWatchdog Watchdog
      {
         get
         {
            // Needs Rule to be set, whereas SafeRuleName gives "undefined" when no rule is
            // assigned.
            return Rule.Watchdog;
         }
      }

      protected string SafeRuleName
      {
         get
         {
            if (mk_Rule != null)
            {
               return mk_Rule.ToString();
            }

            return "undefined";
         }
      }

      public bool IsInitialized
      {
         get
         {
            return mb_IsInitialized;
         }
         protected set
         {
            mb_IsInitialized = value;
         }
      }

      public virtual IRule Rule
      {
         get
         {
            return mk_Rule;
         }
         set
         {
            mk_Rule = value;
         }
      }

      /// <summary>
      /// By default this accepts any arguments and leaves IsInitialized false.
      /// </summary>
      public virtual void Initialize(IDictionary<string, string> ak_Arguments)
      {
      }

      /// <summary>
      /// Does nothing by default; it is not virtual, so subclasses cannot override it.
      /// </summary>
      public void RuleStateChanged(e_RuleState ae_OldState)
      {
      }
   }
}
