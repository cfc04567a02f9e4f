// Stand-in for the modules of Prism 2 (Microsoft.Practices.Composite): a module initialises
// itself into the container; a catalog lists the modules by type name, also from a XAML file of
// ModuleInfo elements, and the Unity bootstrapper initialises them in the catalog's order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        /// <summary>Assembly-qualified name of the module's type.</summary>
        public string ModuleType { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return modules; }
        }

        public static ModuleCatalog CreateFromXaml(Stream xamlStream)
        {
            var catalog = new ModuleCatalog();
            foreach (var element in XDocument.Load(xamlStream).Descendants().Where(e => e.Name.LocalName == "ModuleInfo"))
            {
                catalog.modules.Add(new ModuleInfo
                {
                    ModuleName = (string)element.Attribute("ModuleName"),
                    ModuleType = (string)element.Attribute("ModuleType")
                });
            }
            return catalog;
        }
    }
}

namespace Microsoft.Practices.Composite.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; private set; }

        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected abstract DependencyObject CreateShell();

        public void Run()
        {
            Container = new UnityContainer();
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            var catalog = GetModuleCatalog();
            Container.RegisterInstance(catalog);
            // The shell is ignored here, while Prism's bootstrapper sets the region manager on the
            // shell it creates.
            CreateShell();
            foreach (var moduleInfo in catalog.Modules)
                ((IModule)Container.Resolve(Type.GetType(moduleInfo.ModuleType, true))).Initialize();
        }
    }
}
