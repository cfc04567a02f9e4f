using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dralevio.Longinus.Common.Watchdog
{
	/// <summary>
	/// The watchdog service of the remote client service (SrcService/Watchdog); <see cref="k_Watchdog"/> implements it.
	/// </summary>
	[ServiceContract]
	public interface IWatchdogService
	{
		[OperationContract]
		void AddConfigurationFromXml(string configurationName, string xmlConfiration);

		[OperationContract]
		void AddSimpleConfiguration(string configurationName, SimpleWatchdogConfiguration simpleWatchdogConfiguration);

		[OperationContract]
		bool RemoveConfiguration(string configurationName);

		[OperationContract]
		bool IsRunning();

		[OperationContract]
		bool Ping(string as_UniqueName, int ai_ProcessId);

		[OperationContract]
		void Start();

		[OperationContract]
		void Stop();
	}

	/// <summary>
	/// One program the watchdog keeps running: it is started when it runs no more or stops
	/// responding, and closed when its working set stays above the limit.
	/// </summary>
	[DataContract]
	public class SimpleWatchdogConfiguration
	{
		public SimpleWatchdogConfiguration(string executablePath, string commandLine)
		{
			ExecutablePath					= executablePath;
			CommandLine						= commandLine;
			TimeoutInSeconds				= 30;
			MemoryWorkingSetMaxRestartLimit	= long.MaxValue;
		}

		[DataMember]
		public string ExecutablePath { get; set; }

		[DataMember]
		public string CommandLine { get; set; }

		[DataMember]
		public string WorkingDirectory { get; set; }

		[DataMember]
		public int StartupTimeInMs { get; set; }

		[DataMember]
		public int TimeoutInSeconds { get; set; }

		/// <summary>
		/// Working set in bytes; no limit unless set.
		/// </summary>
		[DataMember]
		public long MemoryWorkingSetMaxRestartLimit { get; set; }
	}
}
