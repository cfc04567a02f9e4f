namespace Dralevio.Longinus.ConfigEditor.Common
{
    using System;
    using System.Configuration;
    using System.IO;
    using Dralevio.Client.Configuration.Common;
    using Dralevio.Common;
    using Dralevio.Longinus.ConfigEditor.Configuration;
    using Dralevio.Longinus.ConfigEditor.GarmeVan;
    using Dralevio.Longinus.ConfigEditor.ScreenSavers;
    using Dralevio.Longinus.ConfigEditor.SiteCash;
    using Dralevio.Longinus.ConfigEditor.SiteCoach;

    /// <summary>
    /// The computer as the page's scripts reach it (window.external.System): each object is made
    /// on first use. The kiosk's folder ($(GarmeVanDir)) holds its configurations (Config), skins
    /// and plug-in data.
    /// </summary>
    public class ComputerSystem
    {
        private FileSystem _fileSystem;
        private Network _network;
        private ScreenSaverInfos _screenSavers;
        private ConfigInfos _configInfos;
        private SkinInfos _skinInfos;
        private SiteCashInfo _siteCashInfo;
        private SiteCoachInfo _siteCoachInfo;
        private readonly GarmeVanSettings _settings;

        public ComputerSystem(IEnvironmentDescription environment)
        {
            if (environment == null)
                throw new ArgumentNullException("environment");
            Environment = environment;
            Registry = new SystemRegistry();
            // Read now: on Mono the first use of System.Web's HttpUtility puts the web configuration
            // in place of the program's.
            _settings = (GarmeVanSettings)ConfigurationManager.GetSection("garmeVanSettings") ?? new GarmeVanSettings();
        }

        public IEnvironmentDescription Environment { get; private set; }

        public SystemRegistry Registry { get; private set; }

        public string GarmeVanDir
        {
            get { return Dralevio.Client.Configuration.GarmeVan.Utilities.EnsureGarmeVanDir(Environment); }
        }

        public FileSystem FileSystem
        {
            get { return _fileSystem ?? (_fileSystem = new FileSystem(Environment)); }
        }

        public Network Network
        {
            get { return _network ?? (_network = new Network()); }
        }

        public ScreenSaverInfos ScreenSavers
        {
            get { return _screenSavers ?? (_screenSavers = new ScreenSaverInfos(Environment)); }
        }

        public ConfigInfos ConfigInfos
        {
            get { return _configInfos ?? (_configInfos = new ConfigInfos(Path.Combine(GarmeVanDir, "Config"), "*.skcfg", FileSystem)); }
        }

        /// <summary>
        /// The skins of the folder and gallery that the section garmeVanSettings names.
        /// </summary>
        public SkinInfos SkinInfos
        {
            get
            {
                if (_skinInfos == null)
                {
                    // so that $(GarmeVanDir) expands
                    Dralevio.Client.Configuration.GarmeVan.Utilities.EnsureGarmeVanDir(Environment);
                    _skinInfos = new SkinInfos(Environment.ExpandPath(_settings.SkinsBaseDir), _settings.SkinInfoServiceUrl);
                }
                return _skinInfos;
            }
        }

        public SiteCashInfo SiteCashInfo
        {
            get { return _siteCashInfo ?? (_siteCashInfo = new SiteCashInfo(GarmeVanDir, null)); }
        }

        public SiteCoachInfo SiteCoachInfo
        {
            get { return _siteCoachInfo ?? (_siteCoachInfo = new SiteCoachInfo(GarmeVanDir)); }
        }
    }
}
