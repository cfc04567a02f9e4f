/*
 * Forwards each log entry to a log watcher service over WCF, using a named-pipe or TCP channel
 * built from configuration. The channel is created on the first entry and then reused. After any
 * failure to create it or send, forwarding stops for the rest of the logger's life. Dispose closes
 * an opened factory and clears both references.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Logger
{
	public class Logger : LoggerBase, IDisposable
	{
		private ChannelFactory<ILogWatcherService> pipeFactory;

		private ILogWatcherService logWatcherService;
		/// <summary>
		/// Set when creating the channel or sending throws; nothing clears it, so every later entry
		/// is dropped.
		/// </summary>
		private bool failedToStartLogWatcherService;
		public Logger()
		{
			// The app setting LogWatcherServiceAddress may name another address; net.tcp gets a TCP binding.
			string address = ConfigurationManager.AppSettings["LogWatcherServiceAddress"] ?? "net.pipe://localhost/PipeLogWatcherService";
			Binding binding = address.StartsWith("net.tcp:") ? (Binding)new NetTcpBinding(SecurityMode.None) : new NetNamedPipeBinding();
			pipeFactory = new ChannelFactory<ILogWatcherService>(binding, new EndpointAddress(address));
			Log(LogLevel.Information, "Logger created and running.", "Application");
		}

		public override void OnLog(LogEntry entry)
		{
			if (pipeFactory == null)
				return;
			if (failedToStartLogWatcherService)
				return;
			try
			{
				if (logWatcherService == null)
				{
					logWatcherService = pipeFactory.CreateChannel();
				}
				logWatcherService.SendLogEntry(entry);
			}
			catch
			{
				failedToStartLogWatcherService = true;
				logWatcherService = null;
			}
		}
		
		public void Dispose()
		{
			base.Dispose();
			// Only an opened factory is disposed; a faulted one that throws while disposing is
			// ignored.
			if (pipeFactory != null && pipeFactory.State == CommunicationState.Opened)
			{
				try
				{
					((IDisposable)pipeFactory).Dispose();
				}
				catch (CommunicationObjectFaultedException) { }
			}
			// With the factory cleared, later OnLog calls return at once.
			pipeFactory = null;
			logWatcherService = null;
		}
	}
}
