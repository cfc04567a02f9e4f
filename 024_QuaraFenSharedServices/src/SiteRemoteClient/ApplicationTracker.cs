using System;
using System.Threading;
using System.ServiceModel;
using Unity;
using Dralevio.Longinus.Common;
using Dralevio.Longinus.Client.Service;
using QuaraFen.Shared.Logger;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Shared.Services.SiteRemoteClient {
	public class ApplicationTracker : IApplicationUsageTracker, IDisposable {
		[Log]
		public ApplicationTracker( IUnityContainer container ) : base() {
			// Initial state is idle.
			idle = true;

			// The logger must already be registered, since Dispose and ShuttingDown log through
			// it.
			Log = container.Resolve<ILogger>();

			try {
				// A failure here leaves clientService null; later calls then throw inside their
				// own try blocks and are swallowed, and Dispose skips ShuttingDown.
				clientService = new k_ServiceClientBase<IAppTrackerService>( new EndpointAddress( @"net.pipe://localhost/SrcService/AppTracker" ) );

				// If already running then this is a ghost instance from last time if this process crashed
				if ( clientService.Face.GetRunningStateStamp( "QuaraFen" ) != null ) {
					clientService.Face.NotifyCrashed( "QuaraFen" );
				}

				// Let appTracker know we are running again.
				clientService.Face.NotifyEvent( "QuaraFen", e_SystemActivityEvent.Restart );
				// Order matters: a crash is reported for a stale stamp before the restart and new
				// running state overwrite it.
				clientService.Face.NotifyRunningState( "QuaraFen" );
			}
			catch {
				// Ignore exception, this process is not required to have a connection to this service.
			}

			// Start a timer that sends a message to appTracker process at regular intervals to let them know we are running.
			timer = new Timer( PingAppTracker, null, TimeSpan.FromSeconds( 2 ), TimeSpan.FromSeconds( 10 ) );
		}

		public void ApplicationIdle() {
			try {
				idle = true;
				clientService.Face.NotifyIdle( "QuaraFen" );
			}
			catch {
				// Ignore timeout exception
			}
		}

		public void ApplicationIdleResumed() {
			try {
				idle = false;
				clientService.Face.NotiryIdleResumed( "QuaraFen" );
			}
			catch {
				// Ignore timeout exception
			}
		}

		public void ShuttingDown() {
			// Yes this function is public because it is used by QuaraFen.
			if ( shuttingDown ) {
				return;
			}

			shuttingDown = true;
			try {
				// If we are not idle send that information to appTracker service.
				if ( !idle ) {
					// Send notification that we are idle since we are shutting down.
					this.ApplicationIdle();
				}

				// Notify others that we are shutting down
				this.clientService.Face.NotifyEvent( "QuaraFen", e_SystemActivityEvent.Shutdown );

				// remove my entry in the running state from the blackboard.
				this.clientService.Face.RemoveRunningState( "QuaraFen" );

				// The client is disposed only if every notification above succeeded; an exception
				// skips it.
				this.clientService.Dispose();
			}
			catch ( Exception ex ) {
				Log.Log( LogLevel.Info, "ApplicationTracker.ShuttingDown - Exception: " + ex.Message, "Application" );
			}
		}

		// This is a pinger that sends the notification to the appTracker regariding QuaraFen process' running state.
		void PingAppTracker( object sender ) {
			try {
				// We don't want the pinging to overlap so we need to make sure it is atomic.
				// We try locking this resource by incrementing and check for atomicity.
				if ( Interlocked.CompareExchange( ref syncPoint, 1, 0 ) == 0 ) {
					// Only if we are not detected as running, re-send the restart notification.
					if ( !clientService.Face.GetRunningStateStamp( "QuaraFen" ).HasValue ) {
						clientService.Face.NotifyEvent( "QuaraFen", e_SystemActivityEvent.Restart );
						if ( !idle ) {
							ApplicationIdleResumed();
						}
					}
					// let appTracker know we are running
					clientService.Face.NotifyRunningState( "QuaraFen" );
					syncPoint = 0;
				}
			}
			catch {
				// Released on failure too, otherwise one failed ping would block every later ping.
				syncPoint = 0;
			}
		}

#region IDisposable Members

		public void Dispose() {
			Log.Log( LogLevel.Info, "ApplicationTracker:Dispose Enter..", "Application" );
			if ( timer != null ) {
				// The timer is disposed before shutting down so no ping re-registers the running
				// state after it has been removed.
				timer.Dispose();
			}
			timer = null;

			if ( clientService != null ) {
				ShuttingDown();
			}
			clientService = null;

			Log.Log( LogLevel.Info, "ApplicationTracker:Dispose Exit", "Application" );
		}

#endregion

#region Data

		k_ServiceClientBase<IAppTrackerService> clientService;
		Timer timer;
		bool idle = false;
		bool shuttingDown = false;
		int syncPoint = 0;
		ILogger Log;

#endregion
	}
}
