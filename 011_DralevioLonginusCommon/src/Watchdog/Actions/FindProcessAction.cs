/*
 * Turns a process finder into a watchdog action that attaches a matching running process to the
 * rule it belongs to. The static factories and the dictionary-based Initialize both end in
 * Initialize(arguments, finder), which stores the finder and marks the action ready. Execute then
 * asks the finder for one process per call and hands a newly seen one to Rule, so Rule must be set
 * before Execute runs. The action passes as long as the rule tracks at least one process, whether
 * or not this call found anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using NLog;

namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   /// <summary>
   /// IAction für den FindProcess-Algorithmus
   /// </summary>
   public class FindProcessAction : k_ActionBase
   {
      public static FindProcessAction CreateForProcessName(string processNameWildcard)
      {
         FindProcessAction action = new FindProcessAction();
         // Passing null arguments skips LoadArguments, so the finder keeps the query built by its
         // constructor.
         action.Initialize(null, new ProcessNameFinder(processNameWildcard));
         return action;
      }

      public static FindProcessAction CreateForProcessExecutable(string processExecutablePath)
      {
         FindProcessAction action = new FindProcessAction();
         action.Initialize(null, new ProcessExecutableFinder(processExecutablePath));
         return action;
      }

      public static FindProcessAction CreateForProcessExecutable(string processExecutablePath, string arguments)
      {
         FindProcessAction action = new FindProcessAction();
         action.Initialize(null, new ProcessExecutableFinder(processExecutablePath, arguments));
         return action;
      }

      private static Logger Log = LogManager.GetCurrentClassLogger();
      public static string ActionId = "FindProcess";

      /// <summary>
      /// Maps file-style wildcards to WQL LIKE patterns, e.g. "note*.ex?" becomes "note%.ex_".
      /// </summary>
      public static string WildcardsToWQL(string text)
      {
         return text.Replace('*', '%').Replace('?', '_');
      }

      private IProcessFinder processFinder;

      public override bool Execute()
      {
         Process process = null;
         try
         {
            process = processFinder.Find();
            if (process != null)
            {
               // Compares by process id because the rule holds its own Process objects, so a
               // process that is already tracked is not added twice.
               if (!Array.Exists(Rule.Processes, proc => proc.Id == process.Id))
               {
                  Rule.AddProcess(process);
                  Log.Trace("FindProcessAction did find a new process for '{2}': Process {0}({1}) is added to the rules process list.", process.ProcessName, process.Id, this.SafeRuleName);
                  // Clearing the local hands ownership of the Process object to the rule, so the
                  // finally block disposes only objects that were not added: duplicates, or one
                  // found before an exception.
                  process = null;
               }
            }
         }
         catch (Exception e)
         {
            Log.TraceException("FindProcessAction: failed to find a new process for '" + this.SafeRuleName + "'. Exception: " + e.Message, e);
         }
         finally
         {
            if (process != null) process.Dispose();
         }

         return Rule.ProcessCount > 0;
      }

      public override void Initialize(IDictionary<string, string> arguments)
      {
         string typeName;
         if (!arguments.TryGetValue("FinderType", out typeName)) throw new ArgumentException("\"FinderType\" has to be set.");
         // The type name must resolve, since GetType throws otherwise, and the type needs a
         // parameterless constructor; the new finder is then configured from the same dictionary
         // through LoadArguments.
         Type type = Type.GetType(typeName, true);
         IProcessFinder processFinder = (IProcessFinder)Activator.CreateInstance(type);
         this.Initialize(arguments, processFinder);
      }

      public void Initialize(IDictionary<string, string> arguments, IProcessFinder processFinder)
      {
         if (processFinder == null) throw new ArgumentNullException("processFinder");
         base.Initialize(arguments);
         this.processFinder = processFinder;
         if (arguments != null)
         {
            this.processFinder.LoadArguments(arguments);
         }
         IsInitialized = true;
      }
   }
}
