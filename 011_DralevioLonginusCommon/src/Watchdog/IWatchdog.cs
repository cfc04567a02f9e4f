using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dralevio.Longinus.Common.Watchdog
{
	public enum e_RuleState
	{
		Unknown,
		Succeeded,
		Failed
	}

	public delegate void RuleBrokenEventHandler(IRule ak_Rule, Exception ak_Exception);

	/// <summary>
	/// What the rules and actions of a watchdog ask of it.
	/// </summary>
	public interface IWatchdog
	{
		void AddPingingApp(string as_Name);
		IPingingApp GetPingingApp(string as_Name);
		void RuleStateChanged(IRule ak_Rule, e_RuleState ae_OldState);
	}

	/// <summary>
	/// A rule runs its preparation and test actions periodically, then its success or failure
	/// actions; its actions share the rule's list of processes.
	/// </summary>
	public interface IRule
	{
		string Name { get; set; }
		string ApplicationName { get; set; }
		bool SendSessionCommands { get; set; }
		TimeSpan Interval { get; set; }
		e_RuleState State { get; set; }
		IWatchdog Watchdog { get; set; }
		int ProcessCount { get; }
		Process[] Processes { get; }
		void AddProcess(Process ak_Process);
		bool RemoveProcess(Process ak_Process);
		void ClearProcesses();
		bool Execute();
		void AddFailureAction(IAction ak_Action);
		void AddPreparationAction(IAction ak_Action);
		void AddSuccessAction(IAction ak_Action);
		void AddTestAction(IAction ak_Action);
	}

	public interface IAction
	{
		bool IsInitialized { get; }
		IRule Rule { get; set; }
		void Initialize(IDictionary<string, string> ak_Arguments);
		bool Execute();
		void RuleStateChanged(e_RuleState ae_OldState);
	}

	/// <summary>
	/// A program that pings the watchdog under a unique name.
	/// </summary>
	public interface IPingingApp
	{
		DateTime? LastPingUtc { get; set; }
		int Pings { get; set; }
		Process Process { get; set; }
	}

	public interface IProcessFinder
	{
		Process Find();
		void LoadArguments(IDictionary<string, string> ak_Arguments);
	}
}
