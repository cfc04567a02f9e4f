using System;
using System.ServiceModel;
using Dralevio.Common.LogMessages;

namespace Dralevio.Longinus.Client.Service
{
	/// <summary>
	/// What the monitored applications report to the remote client service (SrcService/AppTracker):
	/// their events, running state, idle times and configuration.
	/// </summary>
	[ServiceContract]
	public interface IAppTrackerService
	{
		[OperationContract]
		void NotifyEvent(string source, e_SystemActivityEvent activityEvent);

		[OperationContract]
		void NotifyConfigurationChanged(string application, string configurationPath, string description);

		/// <summary>When the application last reported that it runs; null when it is not running.</summary>
		[OperationContract]
		DateTime? GetRunningStateStamp(string application);

		[OperationContract]
		void NotifyRunningState(string application);

		[OperationContract]
		void RemoveRunningState(string application);

		[OperationContract]
		void NotifyCrashed(string application);

		[OperationContract]
		void NotifyIdle(string application);

		[OperationContract]
		void NotiryIdleResumed(string application);
	}

	public enum e_SystemActivityEvent
	{
		Application_Started,
		Application_Stopped,
		Session_Logon,
		Power_StandByEntered,
		Power_StandByLeft,
		Screen_Powered,
		Screen_Powersave,
		ScreenSaver_Begin,
		ScreenSaver_End,
		Operation_Reboot,
		Operation_Shutdown,
		Operation_Crash_Silent,
		Restart,
		Shutdown,
	}

	/// <summary>The remote message log (SrcService/MessageLog).</summary>
	[ServiceContract]
	public interface IMessageLogService
	{
		[OperationContract]
		void WriteWithDateTime(short type, DateTime time, e_LogLevel level, string facility, string text,
			System.Collections.Generic.Dictionary<string, string> parameters);
	}

	/// <summary>
	/// The jobs the remote-management server sends a client application (SrcService/ClientJob),
	/// and their results.
	/// </summary>
	[ServiceContract]
	public interface IClientJobService
	{
		/// <summary>The jobs waiting for the application; each is handed out once.</summary>
		[OperationContract]
		Dralevio.Longinus.Common.JobSystem.k_Job[] PollJobs(string application);

		[OperationContract]
		void SendJobResult(string jobId, int errorCode, string errorMessage);
	}
}
