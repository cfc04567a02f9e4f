using System;
using System.Windows.Threading;
using Unity;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Watchdog;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Services.SiteRemoteClient {
	public class WatchdogTracker : IDisposable {
		[Log]
		public WatchdogTracker( IUnityContainer container ) {
			// The watchdog service is a user service and we want to interact with the user service.
			clientService = new k_ServiceClientBase<IWatchdogService>( new System.ServiceModel.EndpointAddress( @"net.pipe://localhost/SrcService/Watchdog" ) );

			processId = System.Diagnostics.Process.GetCurrentProcess().Id;

			// Let the watchdog know that we are running.
			PingWatchdog();

			// Start a timer that sends a message to watchdog process saying that we are still running.
			timer = new DispatcherTimer();
			timer.Interval = TimeSpan.FromSeconds( 10 );
			timer.Tick +=(s,e) =>{PingWatchdog();};
			timer.Start();
		}

		void PingWatchdog() {
			try {
				// The process id is sent with each ping so the watchdog can identify this process;
				// failures are ignored and retried on the next tick.
				clientService.Face.Ping( "QuaraFen", processId );
			}
			catch ( Exception ) {
			}
		}

		#region IDisposable Members

		public void Dispose() {
			if ( timer != null ) {
				timer.Stop();
			}
			timer = null;

			if ( clientService != null ) {
				clientService.Dispose();
				clientService = null;
			}
		}

		#endregion
 
		#region Data

		k_ServiceClientBase<IWatchdogService> clientService;
		DispatcherTimer timer;
		int syncPoint;
		int processId;

		#endregion
	}
}
