using System;
using System.ServiceModel;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Logger
{
	public class Logger : LoggerBase, IDisposable
	{
		private ChannelFactory<ILogWatcherService> pipeFactory;

		private ILogWatcherService logWatcherService;
		private bool failedToStartLogWatcherService;
		public Logger()
		{
			pipeFactory = new ChannelFactory<ILogWatcherService>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/PipeLogWatcherService"));
			Log(LogLevel.Information, "Logger created and running.", "Application");
		}

		public override void OnLog(LogEntry entry)
		{
			if (pipeFactory == null)
				return;
			if (failedToStartLogWatcherService)
				return;
			if (logWatcherService == null)
			{
				logWatcherService = pipeFactory.CreateChannel();
			}
			try
			{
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
			if (pipeFactory != null && pipeFactory.State == CommunicationState.Opened)
			{
				try
				{
					((IDisposable)pipeFactory).Dispose();
				}
				catch (CommunicationObjectFaultedException) { }
			}
			pipeFactory = null;
			logWatcherService = null;
		}
	}
}
