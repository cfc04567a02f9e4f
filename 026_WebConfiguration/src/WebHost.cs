/*
 * Builds the site's shared service host and the data it loads once at startup. The constructor
 * creates the event broker and component loader, loads the loader configuration from an embedded
 * resource, and registers and activates a string table component. It then creates the environment
 * description, which later steps need to expand paths. With it, the constructor loads the window,
 * country, help, version and skin data. FindService answers service lookups from the broker or the
 * active components, and the lazy StringTable and WcfClient properties cache what it finds.
 * Dispose switches the loader to a null set. The constructor uses HttpContext.Current, so it needs
 * a live request.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Collections.Generic;
using System.Web;

using Dralevio.Common;
using Dralevio.Common.Components;
using Dralevio.Common.Text;
using Dralevio.Client.Configuration.GarmeVan;
using Dralevio.Longinus.Common.WcfClient;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;
using Web.Configuration.Help;
using Web.Configuration.Version;

namespace Web.Configuration
{
    public class WebHost : IServiceLocator, IDisposable
    {
         private k_ComponentLoader componentLoader;
         private k_EnvironmentDescription environmentDescription;
         private IEventBroker eventBroker;
         private IStringTable stringTable;
         private IWcfClient wcfClient;
         private PageData pageData; 
         private WndConfigLoader wndConfigLoader;
         private CountriesData countriesData;
         private HelpData helpData;
         private VersionData versionData;

         public WebHost()
        {
            eventBroker = new k_EventBroker();

            // The loader gets this host as its service locator, so components it creates can
            // resolve services back through FindService.
            componentLoader = new k_ComponentLoader(eventBroker, this);

            // Load the configuration.
            using (StringReader stringReader = new StringReader(Web.Configuration.Resources.Resource.ResourceManager.GetObject("Loader").ToString()))
            {
                    componentLoader.LoadConfiguration(stringReader);
            }

            // Add the the string table component.
            componentLoader.AddComponent("StringTable", typeof(k_StringTableComponent),
                                         new k_StringTableComponent.k_StringTableArguments
                                             {
                                                 // This class can be anywhere, as long as it inherits from IStringTable.
                                                 Type = "Dralevio.Web.Text.k_WebStringTable, Dralevio.Web",
                                                 Loaders = new[]
                                                               {
                                                                    new k_StringTableComponent.r_LoaderArguments
                                                                                     {
                                                                                         // The string table loader reads the XML strings file
                                                                                         // at the site-relative path
                                                                                         // ~/Languages/WebConfig.strings, mapped to a
                                                                                         // physical path through the current request's server
                                                                                         // object.
                                                                                         Type = "Dralevio.Common.Text.k_XmlStringLoader, Dralevio.Common",
                                                                                         Parameter = HttpContext.Current.Server.MapPath("~/Languages/WebConfig.strings")
                                                                                     }
                                                               }
                                             });

            // Active the 'Shared' set.
            componentLoader.AddComponentToSet("Shared", "StringTable");
            // The string table only becomes reachable through FindService once the Shared set is
            // active, because FindService walks the loader's active components.
            componentLoader.ActivateSet("Shared");

            // Get it now, so we can be sure it was successful.
            lock ( environmentDescriptionLock )
            {
                // The lock is static, so creating the environment description and checking the
                // GarmeVan folder run one at a time across all WebHost instances.
                environmentDescription = new k_EnvironmentDescription();

                // Make sure GarmeVan dir is found.
                Utilities.EnsureGarmeVanDir(environmentDescription);
            }

            wndConfigLoader = new WndConfigLoader();
            // This must come after the environment description is set, because ExpandPath is
            // called on it. The help and version loads below read Environment.AppDirectory, which
            // returns the same field.
            wndConfigLoader.LoadFile(environmentDescription.ExpandPath(ConfigurationManager.AppSettings["WindowConfigFileName"]));

            countriesData = new CountriesData();
            countriesData = CountryListLoader.LoadFile(environmentDescription.ExpandPath(ConfigurationManager.AppSettings["CountryListPath"]));

            helpData = new HelpData(); 
            helpData = HelpLoader.LoadFile(Environment.AppDirectory + ConfigurationManager.AppSettings["HelpListPath"]);

            versionData = new VersionData();
            versionData = VersionLoader.LoadFile(Environment.AppDirectory + ConfigurationManager.AppSettings["VersionPath"]);

            LoadSkins();
        }

        public IStringTable StringTable
        {
            get
            {
                // A null result is not cached, so the lookup is tried again on the next read until
                // some component supplies the service.
                if (stringTable == null)
                    stringTable = (IStringTable)FindService(typeof(IStringTable));

                return stringTable;
            }

        }

        public IWcfClient WcfClient
        {
            get
            {
                if (wcfClient == null)
                    wcfClient = (IWcfClient)FindService(typeof(IWcfClient));

                return wcfClient;
            }
        }

        public IEnvironmentDescription Environment
        {
            get
            {
                return environmentDescription;
            }
        }

        public PageData PageData
        {
            get
            {
                if (pageData == null) 
                {
                    // The object is built on first access and reused afterward.
                    pageData = new PageData("complete");
                }

                return pageData;
            }
        }

        public List<ISiteCashDevice> SiteCashDevices
        {
            get
            {
                // No cache is kept: each read calls LoadDevices again and returns its list.
                return SiteCashPluginData.LoadDevices();
            }
        }
  
        public SkinInfos Skins
        {
            get;
            set;
        }

        public WndConfigLoader WindowConfigLoader
        {
            get
            {
                return wndConfigLoader;
            }
        }

        public CountriesData Countries
        {
            get
            {
               return countriesData;
            }
        }

        public HelpData Help
        {
            get
            {
                return helpData;
            }
        }

        public VersionData VersionHistory
        {
            get
            {
                return versionData;
            }
        }

        public FileVersionInfo SkVersion
        {
            get
            {
                // A fresh environment description is built and the GarmeVan folder looked up
                // again on every read, and the executable's file version is read from disk each
                // time.
                var _environmentDescription = new k_EnvironmentDescription();

                // Find the GarmeVan folder.
                string garmeVanDir = Utilities.EnsureGarmeVanDir(_environmentDescription);
                // The executable path is built by adding a backslash and the file name to the
                // folder returned by EnsureGarmeVanDir.
                string skExePath = garmeVanDir + "\\GarmeVan.exe";

                return FileVersionInfo.GetVersionInfo(skExePath);       
            }
        }

        private static readonly object environmentDescriptionLock = new object();

        private void LoadSkins()
        {
            string skinsDir = ConfigurationManager.AppSettings["SkinsBaseDir"];
            if (!string.IsNullOrEmpty(skinsDir))
            {
                skinsDir = environmentDescription.ExpandPath(skinsDir);
            }

            // The configured folder is used only if the setting is present and the expanded path
            // exists. Otherwise the skins folder under the site root is mapped, so an unset key
            // and a wrong path both end up there.
            if (string.IsNullOrEmpty(skinsDir) || !Directory.Exists(skinsDir)) //if key doesn't exist
            {
                skinsDir = HttpContext.Current.Server.MapPath("/skins");
            }

            Skins = new SkinInfos(skinsDir, ConfigurationManager.AppSettings["SkinInfoServiceUrl"]);
        }

   

        #region IServiceLocator Members

        public object FindService(Type ak_Type)
        {
            // The event broker is owned directly by the host rather than by a component, so it is
            // checked first.
            if (ak_Type == typeof(IEventBroker))
                return eventBroker;

            // Components are asked in the order the loader lists them, and the first non-null
            // answer wins. Null means no active component offers the type.
            foreach (IServiceLocator serviceLocator in componentLoader.ActiveComponents)
            {
                object service = serviceLocator.FindService(ak_Type);
                if (service != null)
                    return service;
            }

            return null;
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // This will in fact, unload all components. 
            componentLoader.ActivateSet("WellKnownSet::Null");
        }

        #endregion


    }
}
