using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using QuaraFen.Shared.BroadcastLoader;
using QuaraFen.Shared.Commands;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Logger;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Playable.Rss;

namespace QuaraFen.Shared.ModuleDefinitions
{
    /// <summary>
    /// Entry class for module.
    /// </summary>
    public class Module : IModule
    {
        /// <summary>
        /// Gets or sets the container.
        /// </summary>
        /// <value>The container.</value>
        public static IUnityContainer Container { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="Module"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public Module(IUnityContainer container)
        {
            // The container is kept in a static property, so it is null until a Module has been
            // constructed. Every construction replaces it with the latest container.
            Container = container;
        }

        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        public void Initialize()
        {
            // Services registered with ContainerControlledLifetimeManager are single instances
            // shared by every resolve from this container. Those registered without a lifetime
            // manager get a new instance each time they are resolved.
            Container.RegisterType<ILogger, Logger.Logger>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IBroadcastLoader, BroadcastLoader.BroadcastLoader>(new ContainerControlledLifetimeManager());
            // The command directory and the context manager keep the commands and contexts that
            // view models register, so every resolve must get the same instance.
            Container.RegisterType<ICommandDirectory, CommandDirectory>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ICommandContextManager, CommandContextManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IFeedParser, FeedParser>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRssRawProvider, RssRawNetworkProvider>();
            Container.RegisterType<IObjectPoolManager, ObjectPoolManager>(new ContainerControlledLifetimeManager());
        }
    }
}
