/*
 * Registers the shared services with the Unity container when the module system initializes, so
 * later resolutions receive them. The constructor stores the container in a static property and
 * Initialize reads it from there, so Initialize needs a Module to have been constructed first.
 * Interface-to-class mappings come first. Then two tracker objects are built at once and
 * registered as ready-made instances.
 */
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Services.SiteRemoteClient;
using QuaraFen.Shared.Services.QuaraFenConfiguration;
using QuaraFen.Shared.Services.Web;
using QuaraFen.Shared.Services.JobQueueService;
using QuaraFen.Shared.Services.FileStreamProvider;
using QuaraFen.Shared.Services.TaskScheduler;
using QuaraFen.Shared.Services.ResourceProvider;
using QuaraFen.Shared.Services.Playables;
using QuaraFen.Shared.Services.Scripting;
using QuaraFen.Shared.Services.BroadcastChangeTracker;
using QuaraFen.Shared.Services.SyncRootPathProvider;
using Microsoft.Practices.Composite.Events;
using QuaraFen.Shared.Services.BlackboardServiceProvider;
using QuaraFen.Shared.Services.SiteRemoteClientMessageLogger;
using QuaraFen.Shared.Services.BroadcastErrorDistributor;

namespace QuaraFen.Shared.Services.ModuleDefinitions {
	public class Module : IModule {
		/// <summary>
		/// Static, so the last container passed to any Module constructor is the one that every
		/// Initialize call and every other reader of Module.Container sees.
		/// </summary>
		public static IUnityContainer Container { get; set; }

		public Module( IUnityContainer container ) : base() {
			Container = container;
		}

		public void Initialize() {
			// ContainerControlledLifetimeManager makes each mapping a singleton within this
			// container: the first Resolve builds the object, and later resolves return that same
			// instance.
			Container.RegisterType<IQuaraFenConfiguration, QuaraFenConfiguration.QuaraFenConfiguration>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IPendingWebRequestCounter, PendingWebRequestCounter>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IJobQueueService, JobQueueService.JobQueueService>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IFileStreamProvider, FileStreamProvider.FileStreamProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IDispatchTaskScheduler, HeartBeatTaskScheduler>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IResourceProvider, ResourceProvider.ResourceProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IApplicationResourceProvider, ApplicationResourceProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IPlayableFactory, PlayableFactory>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IScriptHostFactory, ScriptHostFactory>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IMediaCapabilitiesService, MediaCapabilitiesService>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IFileStreamProvider, FileStreamProvider.FileStreamProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IBroadcastChangeTracker, BroadcastChangeTracker.BroadcastChangeTracker>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<ISyncRootPathProvider, SyncRootPathProvider.SyncRootPathProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IBlackboardServiceProvider, BlackboardServiceProvider.BlackboardServiceProvider>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<ISiteRemoteClientMessageLogger, SiteRemoteClientMessageLogger.SiteRemoteClientMessageLogger>( new ContainerControlledLifetimeManager() );
			Container.RegisterType<IBroadcastErrorDistributor, BroadcastErrorDistributor.BroadcastErrorDistributor>( new ContainerControlledLifetimeManager() );

			// Unlike the mappings above, this tracker is built right here, during Initialize
			// rather than on first use. Its constructor resolves ILogger from the container, tries
			// to reach the application tracker over a named pipe and starts a periodic ping timer.
			var appTracker = new ApplicationTracker(Container);
			Container.RegisterInstance<IApplicationUsageTracker>(appTracker);

			// Registered under its own class type rather than an interface, so consumers resolve
			// WatchdogTracker directly. Its constructor pings at once and starts a DispatcherTimer
			// that ticks every 10 seconds on the dispatcher of the thread running Initialize.
			var  watchdog = new WatchdogTracker( Container);
			Container.RegisterInstance( watchdog);
		}
	}
}
