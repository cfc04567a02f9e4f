/*
 * Registers the player's services with the Unity container and shows MainView in "MainRegion". The
 * constructor must run before Initialize, because it stores the container in a static property
 * that Initialize uses.
 */
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared;
using QuaraFen.Shared.Commands;
using QuaraFen.Shared.Contracts;
using System.Windows.Threading;

namespace QuaraFen.Player.ModuleDefinitions
{
    public class Module : IModule
    {
        public static IUnityContainer Container { get; set; }

        public Module(IUnityContainer container)
        {
            Container = container;
        }

        public void Initialize()
        {
            // Records the dispatcher of the thread running Initialize, so later resolves of
            // Dispatcher get that thread's dispatcher.
            Container.RegisterInstance(Dispatcher.CurrentDispatcher);
            Container.RegisterType<ICommandDirectory, CommandDirectory>();
            Container.RegisterType<ICommandContextManager, CommandContextManager>();
            // The container-controlled lifetime shares one remote-control instance across
            // resolves, while the two registrations above create a new object per resolve.
            Container.RegisterType<IQuaraFenRemoteControl, QuaraFenRemoteControl>(new ContainerControlledLifetimeManager());

            var regionManager = Container.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("MainRegion", typeof(MainView));
        }
    }
}
