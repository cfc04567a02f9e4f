/*
 * A composite-application module that stores the container in a static property when constructed
 * and registers the player's shared services in Initialize. The configuration is registered first.
 * Then the file stream provider is resolved and given its two data providers. Last, the player,
 * application and media element concurrency resolver are registered with container-controlled
 * lifetime, so each resolves to one shared instance.
 */
using System.Collections.Generic;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using QuaraFen.Player.Contracts;

using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Services;

namespace QuaraFen.Player.Services.ModuleDefinitions
{
    public class Module : IModule
    {
        public static IUnityContainer Container
        {
            get;
            set;
        }


        public Module(IUnityContainer container)
        {
            // Each new Module replaces the static container that other code reads.
            Container = container;
        }

        public void Initialize()
        {
           

            //Player services

            Container.RegisterType<IQuaraFenPlayerConfiguration, QuaraFenPlayerConfiguration>(new ContainerControlledLifetimeManager());


			//initialize the file stream provider
			var fileStreamProvider = Container.Resolve<IFileStreamProvider>();

			// The broadcast-path provider is added ahead of the plain file system provider, and
			// both are built from this container.
			fileStreamProvider.DataProviders.AddRange(new IFileStreamDataProvider[]
			{
				new BroadcastPathFileSystemDataProvider(Container, Container.Resolve<IBroadcastChangeTracker>()),
				new FileSystemDataProvider(Container)
			});            

            Container.RegisterType<IPlayer, Player.Player>(new ContainerControlledLifetimeManager());
            Container.RegisterType<QuaraFen.Player.Contracts.Desktop.IApplication, Application>(new ContainerControlledLifetimeManager());
            Container.RegisterType<QuaraFen.Shared.Contracts.IMediaElementConcurrencyResolver, MediaElementConcurrencyResolver>(new ContainerControlledLifetimeManager());

            
        }
    }
}
