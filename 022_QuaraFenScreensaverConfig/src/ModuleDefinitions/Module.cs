/*
 * Sets up the module's services when it is initialized. It stores the container in a static
 * property that RegionsHelper reads, registers the UI dispatcher and the command services, and
 * loads one string table that is shared by the markup extensions and the container. It then places
 * MainView into the "MainRegion" region.
 */
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using QuaraFen.Shared;
using QuaraFen.Shared.Commands;
using QuaraFen.Shared.Contracts;
using Dralevio.Wpf;
using Dralevio.Common.Text;


namespace QuaraFen.ScreensaverConfig.ModuleDefinitions
{
	public class Module : IModule
	{
        /// <summary>
        /// Static, so code without injection can reach the container; it stays null until a Module
        /// is constructed.
        /// </summary>
        public static IUnityContainer Container { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container"></param>
        public Module(IUnityContainer container)
		{
            Container = container;
		}

        public void Initialize()
        {
            Container.RegisterInstance(Application.Current.Dispatcher);
            Container.RegisterType<ICommandDirectory, CommandDirectory>();
            Container.RegisterType<ICommandContextManager, CommandContextManager>();

            var service = new StringTableLocator();
            SidExtension.StringTable = service.StringTable;
            SnExtension.StringTable = service.StringTable;
            Container.RegisterInstance(service.StringTable);

            // Views registration
            IRegionManager regionManager = Container.Resolve<IRegionManager>();
            regionManager.RegisterViewWithRegion("MainRegion", typeof(MainView));
        }
    }
}
