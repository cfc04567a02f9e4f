using System.IO;
using System.Windows;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.UnityExtensions;
using Unity;

namespace QuaraFen.Player
{
    /// <summary>
    /// Reads the module catalog (023, 024, 008, 013, 009) from "playercatalog.xaml" in the working
    /// directory (the player's folder) and creates the shell with its "MainRegion".
    /// </summary>
    public class Bootstrapper : UnityBootstrapper
    {
        public Shell Shell { get; private set; }

        public IRegion MainRegion { get; private set; }

        protected override IModuleCatalog GetModuleCatalog()
        {
            using (var stream = File.OpenRead("playercatalog.xaml"))
            {
                return ModuleCatalog.CreateFromXaml(stream);
            }
        }

        protected override DependencyObject CreateShell()
        {
            Shell = new Shell();
            MainRegion = new Region { Name = "MainRegion" };
            Container.Resolve<IRegionManager>().Regions.Add(MainRegion);
            return Shell;
        }
    }
}
