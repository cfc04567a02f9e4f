using System.Windows;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using QuaraFen.ScreensaverConfig.ModuleDefinitions;

namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// The program's window. When it is shown it adds its "MainRegion" to the region manager,
    /// which builds the MainView that the module registered with it; that view is the region's
    /// active view and the window's content.
    /// </summary>
    public class Shell : Window
    {
        public Shell()
        {
            Title = "QuaraFen";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.CanMinimize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Loaded += (s, e) =>
            {
                var region = new Region { Name = "MainRegion" };
                Module.Container.Resolve<IRegionManager>().Regions.Add(region);
                var mainView = region.GetView(null);
                region.Activate(mainView);
                Content = mainView;
            };
        }
    }
}
