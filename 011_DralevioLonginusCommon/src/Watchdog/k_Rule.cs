/*
 * Groups four action lists (preparation, test and the success and failure outcomes) with a locked
 * list of processes, and runs them as one rule. Execute first checks that every action is
 * initialized and bound to this rule. It then runs the preparation actions, ignoring their
 * results, and runs the tests until the first false. It sets State, which notifies the watchdog
 * and every action on a change, and finally runs the success or failure actions. Actions must
 * enter through the Add methods, which bind each action to exactly one rule. Only the process list
 * is guarded by a lock; the action lists and other fields are not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Dralevio.Common.Collections;

namespace Dralevio.Longinus.Common.Watchdog
{
   /// <summary>
   /// Implementation of a watchdog rule (<see cref="IRule"/>).
   /// </summary>
   public class k_Rule : IRule
   {
      #region Public members

      public k_Rule() { }

      #endregion

      #region IRule Members

      public string ApplicationName
      {
         get
         {
            return ms_ApplicationName;
         }
         set
         {
            ms_ApplicationName = value;
         }
      }
      public TimeSpan Interval
      {
         get
         {
            return mk_Interval;
         }
         set
         {
            mk_Interval = value;
         }
      }
      public string Name
      {
         get
         {
            return ms_Name;
         }
         set
         {
            ms_Name = value;
         }
      }
      public int ProcessCount
      {
         get
         {
            lock (mk_Processes)
            {
               return mk_Processes.Count;
            }
         }
      }
      /// <summary>
      /// Returns a copy of the list taken under the lock, so callers can iterate without holding
      /// it; the Process objects themselves are shared, and ClearProcesses disposes them.
      /// </summary>
      public Process[] Processes
      {
         get
         {
            lock (mk_Processes)
            {
               return mk_Processes.ToArray();
            }
         }
      }
      public bool SendSessionCommands
      {
         get
         {
            return mb_SendSessionCommands;
         }
         set
         {
            mb_SendSessionCommands = value;
         }
      }
      public e_RuleState State
      {
         get
         {
            return me_RuleState;
         }
         set
         {
            // Setting the current value returns early, so the watchdog and the actions are
            // notified only on a real change.
            if (me_RuleState == value)
            {
               return;
            }
            e_RuleState le_OldState = me_RuleState;
            me_RuleState = value;
            // mk_Watchdog is used without a null check, so Watchdog must be assigned before the
            // first state change. The watchdog hears of the change first, then the failure,
            // preparation, success and test actions in that order, each given the old state.
            mk_Watchdog.RuleStateChanged(this, le_OldState);
            foreach (IAction lk_Action in mk_FailureActions)
            {
               lk_Action.RuleStateChanged(le_OldState);
            }
            foreach (IAction lk_Action in mk_PreparationActions)
            {
               lk_Action.RuleStateChanged(le_OldState);
            }
            foreach (IAction lk_Action in mk_SuccessActions)
            {
               lk_Action.RuleStateChanged(le_OldState);
            }
            foreach (IAction lk_Action in mk_TestActions)
            {
               lk_Action.RuleStateChanged(le_OldState);
            }
            me_RuleState = value;
         }
      }

      public void AddProcess(Process ak_Process)
      {
         lock (mk_Processes)
         {
            mk_Processes.Add(ak_Process);
         }
      }
      /// <summary>
      /// Disposes every held process before clearing the list, so the rule owns processes added
      /// here. By contrast, RemoveProcess hands a process back without disposing it.
      /// </summary>
      public void ClearProcesses()
      {
         lock (mk_Processes)
         {
            foreach (Process k_Process in mk_Processes)
            {
               k_Process.Dispose();
            }
            mk_Processes.Clear();
         }
      }
      /// <summary>
      /// CheckActionInitialization throws InvalidOperationException before any action runs. With no
      /// test actions the result stays true and the rule succeeds. For example, with tests A true,
      /// B false, C: C never runs, State becomes Failed, the failure actions run and the method
      /// returns false.
      /// </summary>
      public bool Execute()
      {
         CheckActionInitialization();

         foreach (IAction lk_Action in mk_PreparationActions)
         {
            lk_Action.Execute();
         }

         // At this point the rule has to be tested.
         bool lb_TestSuccessful = true;

         foreach (IAction lk_Action in mk_TestActions)
         {
            if (lk_Action.Execute() == false)
            {
               lb_TestSuccessful = false;
               break;
            }
         }

         if (lb_TestSuccessful)
         {
            // State is set before the success or failure actions run, so their RuleStateChanged
            // notification arrives before their Execute.
            State = e_RuleState.Succeeded;

            // success actions
            foreach (IAction lk_Action in mk_SuccessActions)
            {
               lk_Action.Execute();
            }
         }
         else
         {
            State = e_RuleState.Failed;

            // Execute failure actions
            foreach (IAction lk_Action in mk_FailureActions)
            {
               lk_Action.Execute();
            }
         }

         return lb_TestSuccessful;
      }
      public bool RemoveProcess(Process ak_Process)
      {
         lock (mk_Processes)
         {
            return mk_Processes.Remove(ak_Process);
         }
      }
      /// <summary>
      /// CheckAndAssignAction sets the action's Rule before the add. If it throws, the list is
      /// unchanged, and a second add of the same action fails in any list.
      /// </summary>
      public void AddFailureAction(IAction ak_Action)
      {
         CheckAndAssignAction(ak_Action);
         mk_FailureActions.Add(ak_Action);
      }
      public void AddPreparationAction(IAction ak_Action)
      {
         CheckAndAssignAction(ak_Action);
         mk_PreparationActions.Add(ak_Action);
      }
      public void AddSuccessAction(IAction ak_Action)
      {
         CheckAndAssignAction(ak_Action);
         mk_SuccessActions.Add(ak_Action);
      }
      public void AddTestAction(IAction ak_Action)
      {
         CheckAndAssignAction(ak_Action);
         mk_TestActions.Add(ak_Action);
      }
      public bool ContainsFailureAction(IAction ak_Action)
      {
         return mk_FailureActions.Contains(ak_Action);
      }
      public bool ContainsPreparationAction(IAction ak_Action)
      {
         return mk_PreparationActions.Contains(ak_Action);
      }
      public bool ContainSuccessAction(IAction ak_Action)
      {
         return mk_SuccessActions.Contains(ak_Action);
      }
      public bool ContainsTestAction(IAction ak_Action)
      {
         return mk_TestActions.Contains(ak_Action);
      }
      /// <summary>
      /// Returns the live list, not a copy; adding or removing actions while a caller enumerates it
      /// makes the List enumerator throw.
      /// </summary>
      public IEnumerable<IAction> FailureActions
      {
         get
         {
            return mk_FailureActions;
         }
      }
      public IEnumerable<IAction> PreparationActions
      {
         get
         {
            return mk_PreparationActions;
         }
      }
      /// <summary>
      /// Removal leaves the action's Rule pointing at this rule, so CheckAndAssignAction will
      /// reject that action if it is later added to any rule.
      /// </summary>
      public bool RemoveFailureAction(IAction ak_Action)
      {
         return mk_FailureActions.Remove(ak_Action);
      }
      public bool RemovePreparationAction(IAction ak_Action)
      {
         return mk_PreparationActions.Remove(ak_Action);
      }
      public bool RemoveSuccessAction(IAction ak_Action)
      {
         return mk_SuccessActions.Remove(ak_Action);
      }
      public bool RemoveTestAction(IAction ak_Action)
      {
         return mk_TestActions.Remove(ak_Action);
      }
      public IEnumerable<IAction> SuccessActions
      {
         get
         {
            return mk_SuccessActions;
         }
      }
      public IEnumerable<IAction> TestActions
      {
         get
         {
            return mk_TestActions;
         }
      }
      public IWatchdog Watchdog
      {
         get
         {
            return mk_Watchdog;
         }
         set
         {
            mk_Watchdog = value;
         }
      }

      #endregion

      #region Private Members

      private IWatchdog mk_Watchdog;
      private string ms_Name;
      private string ms_ApplicationName;
      private TimeSpan mk_Interval;
      private bool mb_SendSessionCommands;
      private e_RuleState me_RuleState;
      private List<IAction> mk_FailureActions = new List<IAction>();
      private List<IAction> mk_PreparationActions = new List<IAction>();
      private List<IAction> mk_SuccessActions = new List<IAction>();
      private List<IAction> mk_TestActions = new List<IAction>();
      /// <summary>
      /// Readonly because the list itself is the lock object for every process member.
      /// </summary>
      private readonly List<Process> mk_Processes = new List<Process>();

      /// <summary>
      /// Returns one enumerable for all actions.
      /// </summary>
      /// <returns>The preparation, test, success and failure actions of the rule.</returns>
      private IEnumerable<IAction> AllActions
      {
         get
         {
            foreach (IAction lk_Action in mk_PreparationActions)
            {
               yield return lk_Action;
            }
            foreach (IAction lk_Action in mk_TestActions)
            {
               yield return lk_Action;
            }
            foreach (IAction lk_Action in mk_SuccessActions)
            {
               yield return lk_Action;
            }
            foreach (IAction lk_Action in mk_FailureActions)
            {
               yield return lk_Action;
            }
         }
      }

      private void CheckActionInitialization()
      {
         // All actions of the rule must be initialized
         foreach (IAction lk_Action in AllActions)
         {
            if (lk_Action.IsInitialized == false)
            {
               throw new InvalidOperationException("Rule contains uninitialized action and cannot be executed.");
            }
            // Catches actions whose Rule was changed after they were added here, even though the
            // Add methods set it to this rule.
            if (lk_Action.Rule != this)
            {
               throw new InvalidOperationException("Rule contains action that is assigned to another rule. Rule will not be executed.");
            }
         }
      }

      /// <summary>
      /// Checks that the action is initialized and not yet assigned to a rule.
      /// If the check is passed the action instance will get this rule assigned through IAction.Rule
      /// </summary>
      /// <param name="ak_Action">The action to add to the rule.</param>
      private void CheckAndAssignAction(IAction ak_Action)
      {
         // A non-null Rule means the action was already added somewhere; this applies even after a
         // Remove, because Remove never resets Rule.
         if (ak_Action.Rule != null)
         {
            throw new InvalidOperationException("Action seems to be already assigned to a rule.");
         }
         if (ak_Action.IsInitialized == false)
         {
            throw new InvalidOperationException("Action is not initialized and therefore may not be added to a rule.");
         }
         ak_Action.Rule = this;
      }

      #endregion

      #region public Members

      public override string ToString()
      {
         // A null Name gives "Rule: 'undefined'".
         return string.Format("Rule: '{0}'", Name ?? "undefined");
      }

      #endregion
   }
}
