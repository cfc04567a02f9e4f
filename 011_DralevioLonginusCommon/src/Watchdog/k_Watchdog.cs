/*
 * Runs a watchdog that checks programs on a schedule and reacts when a check fails. Rules come
 * from configuration objects, from parsed XML, or from a simple configuration that is expanded
 * into two fixed rules. Each action id in a configuration is resolved to a registered type,
 * created and initialised. Each finished rule is then handed to the scheduler as a periodic event
 * that calls RuleCallback. Rules are grouped under their configuration name so RemoveConfiguration
 * can remove them together. Separately, named pinging apps record the time, count and process of
 * each Ping.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.ServiceModel;

using NLog;

using Dralevio.Common;
using Dralevio.Longinus.Common;
using Dralevio.Longinus.Common.Watchdog.Actions;

using System.Xml;
using Dralevio.Configuration;
using Dralevio.Configuration.ReaderWriter;

namespace Dralevio.Longinus.Common.Watchdog
{
	/// <summary>
	/// Raised through RuleStateChanged; the new state is read from the rule's State property at the
	/// moment of the call.
	/// </summary>
	public delegate void RuleStateChangedEventHandler(IRule ak_Rule, e_RuleState aeOld, e_RuleState aeNew);

	/// <summary>
	/// Single instance mode means one k_Watchdog object serves every service call, so all calls
	/// share the dictionaries below.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
	public class k_Watchdog : IWatchdog, IWatchdogService, IDisposable
	{
		private static Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Start and Stop only switch this scheduler on and off; the rules stay registered with it
		/// either way.
		/// </summary>
		private IScheduler					mk_Scheduler				= new k_Scheduler();
		/// <summary>
		/// Maps action ids to concrete action types; RegisterAction uses Dictionary.Add, so
		/// registering the same id twice throws.
		/// </summary>
		private Dictionary<string, Type>	actions						= new Dictionary<string, Type>();
		/// <summary>
		/// Keeps each rule's scheduler event so RemoveRule and Clear can cancel it.
		/// </summary>
		private Dictionary<IRule, ISchedulerEvent> rules				= new Dictionary<IRule, ISchedulerEvent>();
		/// <summary>
		/// Keyed by the unique name that clients pass to Ping.
		/// </summary>
		private Dictionary<string, IPingingApp> pingingPrograms			= new Dictionary<string, IPingingApp>();

		/// <summary>
		/// Stays null until the first rule of any configuration is added; a configuration with no
		/// rules is never recorded, so its name can be added again.
		/// </summary>
		private	Dictionary<string, List<IRule>>		externalConfigurations;

		/// <summary>
		/// Only ids registered here or later through RegisterAction can appear in a configuration;
		/// any other id makes GetTypeForActionId throw.
		/// </summary>
		public k_Watchdog()
		{
			RegisterAction(k_CloseProgramAction.ms_ActionId, typeof(k_CloseProgramAction));
			RegisterAction(k_ExternalProgramTest.ms_ActionId, typeof(k_ExternalProgramTest));
			RegisterAction(FindProcessAction.ActionId, typeof(FindProcessAction));
			RegisterAction(k_PingFindProcessAction.ms_ActionId, typeof(k_PingFindProcessAction));
			RegisterAction(k_PingTimeoutTest.ms_ActionId, typeof(k_PingTimeoutTest));
			RegisterAction(ProcessMemoryTest.actionId, typeof(ProcessMemoryTest));
			RegisterAction(k_ProcessRespondingTest.ms_ActionId, typeof(k_ProcessRespondingTest));
			RegisterAction(k_ProcessRunningTest.ms_ActionId, typeof(k_ProcessRunningTest));
			RegisterAction(k_ResetAction.ms_ActionId, typeof(k_ResetAction));
			RegisterAction(k_StartProgramAction.ActionId, typeof(k_StartProgramAction));
			RegisterAction(StartProgramInConsoleSessionAction.ActionId, typeof(StartProgramInConsoleSessionAction));

		}

		public void AddConfigurationFromXml(string configurationName, string xmlConfiration)
		{
			if(string.IsNullOrEmpty(configurationName))
				throw new ArgumentException("configurationName is null or empry.");

			if(string.IsNullOrEmpty(xmlConfiration))
				throw new ArgumentException("xmlConfiration is null or empry.");

			Log.Info("Watchdog.AddConfigurationFromXml: called ({0})", configurationName);

			k_Configuration conf						= new k_Configuration();
			k_ConfigurationSource source				= new k_ConfigurationSource();
			conf.Source									= source;
			 
			XmlDocument configurationFile				= new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the XML are not fetched
			// while loading.
			configurationFile.XmlResolver				= null;
			configurationFile.LoadXml(xmlConfiration);

			k_XmlElementReader reader					= new k_XmlElementReader(configurationFile);
			reader.Open();

			source.AddReader(reader, true);

			// The element must be declared before Reload so the configuration can bind it; a null
			// result below is turned into an ArgumentException.
			conf.AddElementDeclaration("Watchdog", typeof(k_WatchdogConfiguration));
			conf.Reload();
			k_WatchdogConfiguration configuration		= conf.GetElement<k_WatchdogConfiguration>("Watchdog");

			if(configuration == null)
				throw new ArgumentException("Watchdog configuration not found.", "xmlConfiguration");

			AddConfiguration(configurationName, configuration);
		}

		public void AddConfiguration(string configurationName, k_WatchdogConfiguration watchdogConfiguration)
		{
			if(watchdogConfiguration == null)
				throw new ArgumentNullException("watchdogConfiguration");

			if(string.IsNullOrEmpty(configurationName))
				throw new ArgumentException("Argument is null or empty", "configurationName");

			// The duplicate check runs before any rule is built, so a name already in use is
			// rejected without side effects.
			if(externalConfigurations != null)
			{
				if(externalConfigurations.ContainsKey(configurationName))
					throw new ArgumentException("Configuration with the same name found '" + configurationName + "'", "configurationName");
			}

			Log.Info("Watchdog.AddConfiguration: called ({0})", configurationName);

			if(watchdogConfiguration.Rules != null)
			{
				Log.Info("Watchdog.AddConfiguration: rule names - {0}", string.Join(", ", watchdogConfiguration.Rules.Select(r => r.Name ?? "undefined")));

				foreach(k_RuleConfiguration rule in watchdogConfiguration.Rules)
				{
					IRule newRule			= new k_Rule();
					newRule.Name			= rule.Name;
					newRule.ApplicationName = rule.ApplicationName;
					newRule.SendSessionCommands = rule.SendSessionCommands;
					// AddRule rejects intervals under 50 ms, so IntervalInMs must be at least 50.
					newRule.Interval		= TimeSpan.FromMilliseconds(rule.IntervalInMs);

					if(rule.FailureActions != null)
					{
						foreach(k_ActionConfiguration action in rule.FailureActions)
						{
							Type type					= GetTypeForActionId(action.ActionId);
							// Each registered type must implement IAction and have a public
							// parameterless constructor for Activator to build it.
							IAction instance			= System.Activator.CreateInstance(type) as IAction;
							instance.Initialize(action.Arguments);
							newRule.AddFailureAction(instance);
						}
					}

					if(rule.PreparationActions != null)
					{
						foreach(k_ActionConfiguration action in rule.PreparationActions)
						{
							Type type					= GetTypeForActionId(action.ActionId);
							IAction instance			= System.Activator.CreateInstance(type) as IAction;
							instance.Initialize(action.Arguments);
							newRule.AddPreparationAction(instance);
						}
					}

					if(rule.SuccessActions != null)
					{
						foreach(k_ActionConfiguration action in rule.SuccessActions)
						{
							Type type					= GetTypeForActionId(action.ActionId);
							IAction instance			= System.Activator.CreateInstance(type) as IAction;
							instance.Initialize(action.Arguments);
							newRule.AddSuccessAction(instance);
						}
					}
					
					if(rule.TestActions != null)
					{
						foreach(k_ActionConfiguration action in rule.TestActions)
						{
							Type type					= GetTypeForActionId(action.ActionId);
							IAction instance			= System.Activator.CreateInstance(type) as IAction;
							instance.Initialize(action.Arguments);
							newRule.AddTestAction(instance);
						}
					}

					// Each rule is recorded and scheduled as soon as it is built. If a later rule
					// throws, for example on an unknown action id, the earlier rules of the same
					// configuration stay registered.
					if(externalConfigurations == null)
						externalConfigurations			= new Dictionary<string, List<IRule>>();

					if(!externalConfigurations.ContainsKey(configurationName))
						externalConfigurations.Add(configurationName, new List<IRule>(15));

					externalConfigurations[configurationName].Add(newRule);

					AddRule(newRule);
				}
			}
		}

		/// <summary>
		/// Expands the simple configuration into two rules named after configurationName. For "Foo"
		/// these are "MemoryTest_Foo", which runs every 5000 ms, and "AppStart_Foo", which runs
		/// every 30000 ms. Both then go through AddConfiguration.
		/// </summary>
		public void AddSimpleConfiguration(string configurationName, SimpleWatchdogConfiguration simpleWatchdogConfiguration)
		{
			if(simpleWatchdogConfiguration == null)
				throw new ArgumentNullException("simpleWatchdogConfiguration");

			if(string.IsNullOrEmpty(configurationName))
				throw new ArgumentException("Argument is null or empty", "configurationName");

			if(externalConfigurations != null)
			{
				if(externalConfigurations.ContainsKey(configurationName))
					throw new ArgumentException("Configuration with the same name found '" + configurationName + "'", "configurationName");
			}

			Log.Info("Watchdog.AddSimpleConfiguration: called ({2}), executable path - '{0}', args - '{1}'", simpleWatchdogConfiguration.ExecutablePath,
				 simpleWatchdogConfiguration.CommandLine, configurationName);

			k_WatchdogConfiguration configuration			= new k_WatchdogConfiguration();
			configuration.Rules								= new List<k_RuleConfiguration>();

			// memory - close the program
			k_RuleConfiguration memoryTestRule				= new k_RuleConfiguration()
			{
				Name										= "MemoryTest_" + configurationName,
				IntervalInMs								= 5000,
				SendSessionCommands							= false,
				FailureActions								= new List<k_ActionConfiguration>(),
				PreparationActions							= new List<k_ActionConfiguration>(),
				TestActions									= new List<k_ActionConfiguration>()
			};

			// This rule only closes the program; restarting is left to the second rule's failure
			// actions.
			k_ActionConfiguration closeAction				= new k_ActionConfiguration()
			{
				ActionId									= "CloseProgram"
			};
			memoryTestRule.FailureActions.Add(closeAction);


			k_ActionConfiguration findAction				= new k_ActionConfiguration()
			{
				ActionId									= "FindProcess",
				Arguments									= new Dictionary<string, string>()
			};
			// FinderType is given as an assembly-qualified type name, a full type name followed by
			// its assembly name.
			findAction.Arguments["FinderType"]				= "Dralevio.Longinus.Common.Watchdog.Actions.ProcessExecutableFinder, Dralevio.Longinus.Common.Components";
			findAction.Arguments["executablePath"]			= simpleWatchdogConfiguration.ExecutablePath;
			
			// programArguments is added only for a non-empty command line, so with no command line
			// the process is matched by executable path alone.
			if(!string.IsNullOrEmpty(simpleWatchdogConfiguration.CommandLine))
				findAction.Arguments["programArguments"]	= simpleWatchdogConfiguration.CommandLine;

			memoryTestRule.PreparationActions.Add(findAction);

			k_ActionConfiguration testAction				= new k_ActionConfiguration()
			{
				ActionId									= "ProcessRunningTest"
			};
			memoryTestRule.TestActions.Add(testAction);

			k_ActionConfiguration memoryAction				= new k_ActionConfiguration()
			{
				ActionId									= "ProcessMemoryTest",
				Arguments									= new Dictionary<string, string>()
			};
			// The limit is passed as its string form; MinDurationInSecs is fixed at 10 here.
			memoryAction.Arguments["MemoryWorkingSetMaxLimit"]	= simpleWatchdogConfiguration.MemoryWorkingSetMaxRestartLimit.ToString();
			memoryAction.Arguments["MinDurationInSecs"]			= "10";
			memoryTestRule.TestActions.Add(memoryAction);

			configuration.Rules.Add(memoryTestRule);

			// app responding - close and start the program
			k_RuleConfiguration appRespondingTestRule		= new k_RuleConfiguration()
			{
				Name										= "AppStart_" + configurationName,
				IntervalInMs								= 30000,
				SendSessionCommands							= false,
				FailureActions								= new List<k_ActionConfiguration>(),
				PreparationActions							= new List<k_ActionConfiguration>(),
				TestActions									= new List<k_ActionConfiguration>()
			};

			// Each rule gets its own action configuration objects rather than sharing those of the
			// memory rule.
			k_ActionConfiguration closeAction2				= new k_ActionConfiguration()
			{
				ActionId									= "CloseProgram"
			};

			k_ActionConfiguration startAction				= new k_ActionConfiguration()
			{
				ActionId									= "StartProgramInConsoleSession",
				Arguments									= new Dictionary<string, string>()
			};
			startAction.Arguments["FileName"]				= simpleWatchdogConfiguration.ExecutablePath;
			startAction.Arguments["WorkingDirectory"]		= simpleWatchdogConfiguration.WorkingDirectory;
			// Unlike the find actions, Arguments is set even when CommandLine is null or empty.
			startAction.Arguments["Arguments"]				= simpleWatchdogConfiguration.CommandLine;
			startAction.Arguments["StartupTimeInMs"]		= simpleWatchdogConfiguration.StartupTimeInMs.ToString();

			// Failure actions are added in this order: close first, then start.
			appRespondingTestRule.FailureActions.Add(closeAction2);
			appRespondingTestRule.FailureActions.Add(startAction);

			k_ActionConfiguration findAction2				= new k_ActionConfiguration()
			{
				ActionId									= "FindProcess",
				Arguments									= new Dictionary<string, string>()
			};
			findAction2.Arguments["FinderType"]				= "Dralevio.Longinus.Common.Watchdog.Actions.ProcessExecutableFinder, Dralevio.Longinus.Common.Components";
			findAction2.Arguments["executablePath"]			= simpleWatchdogConfiguration.ExecutablePath;

			if(!string.IsNullOrEmpty(simpleWatchdogConfiguration.CommandLine))
				findAction2.Arguments["programArguments"]	= simpleWatchdogConfiguration.CommandLine;

			appRespondingTestRule.PreparationActions.Add(findAction2);
			

			k_ActionConfiguration testAction2				= new k_ActionConfiguration()
			{
				ActionId									= "ProcessRunningTest"
			};

			k_ActionConfiguration respondingAction			= new k_ActionConfiguration()
			{
				ActionId									= "ProcessRespondingTest",
				Arguments									= new Dictionary<string, string>()
			};
			// The responding test is added after the running test in the same TestActions list.
			respondingAction.Arguments["TimeoutSecs"]		= simpleWatchdogConfiguration.TimeoutInSeconds.ToString();

			appRespondingTestRule.TestActions.Add(testAction2);
			appRespondingTestRule.TestActions.Add(respondingAction);
			configuration.Rules.Add(appRespondingTestRule);

			AddConfiguration(configurationName, configuration);
		}

		/// <summary>
		/// Returns false when the name is unknown, including before any configuration was added.
		/// Otherwise it unschedules each rule of that configuration and forgets the name.
		/// </summary>
		public bool RemoveConfiguration(string configurationName)
		{
			if(string.IsNullOrEmpty(configurationName))
				throw new ArgumentException("Argument is null or empty", "configurationName");

			Log.Info("Watchdog.RemoveConfiguration: called ({0})", configurationName);

			if(externalConfigurations == null)
				return false;

			if(!externalConfigurations.ContainsKey(configurationName))
				return false;

			// RemoveRule returns false for rules already removed, for example by Clear or after a
			// failed execution, so such rules are simply skipped here.
			foreach(IRule rule in externalConfigurations[configurationName])
				RemoveRule(rule);

			externalConfigurations.Remove(configurationName);

			return true;
		}

		public bool IsRunning()
		{
			return mk_Scheduler.IsRunning;
		}

		/// <summary>
		/// Returns false for a name never passed to AddPingingApp. Otherwise it records the time
		/// and count, and attaches the process when a positive id differs from the stored one.
		/// Example: stored Id 100 and ping with 200 looks up 200; ping with 0 updates only time and
		/// count.
		/// </summary>
		public bool Ping(string as_UniqueName, int ai_ProcessId)
		{
			IPingingApp app		= GetPingingApp(as_UniqueName);

			if(app == null)
				return false;

			app.LastPingUtc		= DateTime.UtcNow;
			app.Pings++;

			if((app.Process == null && ai_ProcessId > 0) || (app.Process != null && ai_ProcessId > 0 && app.Process.Id != ai_ProcessId))
			{
				// If the lookup fails, for example because the process has exited, the previous
				// Process value is kept.
				try
				{
					app.Process	= Process.GetProcessById(ai_ProcessId);
				}
				catch
				{
				}
			}

			return true;
		}

		public void Start()
		{
			mk_Scheduler.Start();
		}

		public void Stop()
		{
			mk_Scheduler.Stop();
		}

		/// <summary>
		/// Called by the scheduler at each rule's interval. A rule whose Execute throws is removed
		/// from the schedule so it does not run again, and RuleBrokenEventHandler is then raised.
		/// Exceptions from removal or from the handler are swallowed so nothing escapes the
		/// callback.
		/// </summary>
		private void RuleCallback(object ak_Object)
		{
			IRule rule				= (IRule)ak_Object;

			try
			{
				Log.Trace("Execute the rule '{0}'", rule == null ? "" : rule.Name);
				rule.Execute();
			}
			catch(Exception exception)
			{
				Log.TraceException("The rule '" + (rule == null ? "" : rule.Name) + "' execution failed: " + exception.Message, exception);
				try
				{
					if(rule != null)
						RemoveRule(rule);

					if(RuleBrokenEventHandler != null)
						RuleBrokenEventHandler(rule, exception);
				}
				catch
				{
				}
			}
		}

		public event RuleBrokenEventHandler RuleBrokenEventHandler;
		public event RuleStateChangedEventHandler RuleStateChangedEvent;

		/// <summary>
		/// Affects only later configuration loads; actions already created for existing rules keep
		/// running.
		/// </summary>
		public bool DeregisterAction(string as_ActionId)
		{
			return actions.Remove(as_ActionId);
		}

		public Process[] Processes
		{
			get
			{
				// Returns a new snapshot of all local processes on each read.
				return Process.GetProcesses();
			}
		}

		public IEnumerable<IRule> Rules
		{
			get
			{
				// Returns the live key collection; changing rules while enumerating it throws,
				// which is why Dispose copies it first.
				return rules.Keys;
			}
		}

		public void AddPingingApp(string as_Name)
		{
			// Dictionary.Add throws if the name is already registered.
			pingingPrograms.Add(as_Name, new k_PingingApp());
		}

		/// <summary>
		/// A rule can belong to only one watchdog and must run at least every 50 ms. Its schedule
		/// starts at the current UTC time and repeats at its Interval. Watchdog is set only after
		/// scheduling succeeds, so a failure in AddPeriodicEvent leaves the rule unowned.
		/// </summary>
		public void AddRule(IRule ak_Rule)
		{
			if(ak_Rule.Watchdog != null)
				throw new InvalidOperationException("Rule seems to be already assigned to a watchdog.");

			if(ak_Rule.Interval < TimeSpan.FromMilliseconds(50))
				throw new InvalidOperationException("The interval of a rule must be at least 50ms. Rule cannot be added.");

			Log.Info("Watchdog.AddRule: name - '{0}', interval - '{1}'", ak_Rule.Name, ak_Rule.Interval);
			ISchedulerEvent schedulerEvent		= this.mk_Scheduler.AddPeriodicEvent(new TimerCallback(RuleCallback), ak_Rule, DateTime.UtcNow, ak_Rule.Interval);
			ak_Rule.Watchdog		= this;

			rules.Add(ak_Rule, schedulerEvent);
		}

		public bool ContainsRule(IRule ak_Rule)
		{
			return rules.ContainsKey(ak_Rule);
		}

		/// <summary>
		/// Only unschedules and forgets the rules; externalConfigurations keeps its entries, and a
		/// later RemoveConfiguration then finds nothing left to remove.
		/// </summary>
		public void Clear()
		{
			foreach(ISchedulerEvent evt in rules.Values)
				this.mk_Scheduler.RemoveEvent(evt);

			rules.Clear();
		}

		public IPingingApp GetPingingApp(string as_Name)
		{
			IPingingApp app;
			pingingPrograms.TryGetValue(as_Name, out app);
			return app;
		}

		public Type GetTypeForActionId(string as_ActionId)
		{
			Type type;
			if(actions.TryGetValue(as_ActionId, out type))
				return type;

			// AddConfiguration lets this exception propagate, which stops the configuration at the
			// first unknown action id.
			throw new ArgumentOutOfRangeException("as_ActionId", "The action \"" + as_ActionId + "\" is not supported.");
		}

		public void RegisterAction(string as_ActionId, Type ak_Type)
		{
			actions.Add(as_ActionId, ak_Type);
		}

		public bool RemovePingingApp(string as_Name)
		{
			return pingingPrograms.Remove(as_Name);
		}

		public bool RemoveRule(IRule ak_Rule)
		{
			ISchedulerEvent schedulerEvent;
			if(!rules.TryGetValue(ak_Rule, out schedulerEvent))
				return false;

			this.mk_Scheduler.RemoveEvent(schedulerEvent);
			rules.Remove(ak_Rule);

			return true;
		}

		/// <summary>
		/// Passes the given old state and the rule's current State as the new one; exceptions from
		/// subscribers are swallowed.
		/// </summary>
		public void RuleStateChanged(IRule ak_Rule, e_RuleState ae_OldState)
		{
			if(this.RuleStateChangedEvent != null)
			{
				try
				{
					RuleStateChangedEvent(ak_Rule, ae_OldState, ak_Rule.State);
				}
				catch(Exception)
				{
				}
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Copied first because RemoveRule changes the dictionary that Rules enumerates.
			List<IRule> currentRules	= new List<IRule>(this.Rules);

			foreach(IRule rule in currentRules)
				this.RemoveRule(rule);

			// The scheduler is stopped only after every rule has been unscheduled;
			// externalConfigurations is left as it was.
			this.Stop();
		}

		#endregion
	}
}
