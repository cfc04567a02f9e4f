using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// The kiosk configuration document (root element garmevan-configuration) as typed data; only
    /// the root element is written back.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GarmeVanConfiguration : ConfigurationData
    {
        public GarmeVanConfiguration()
        {
            garmevanconfiguration = new GarmeVanConfig();
        }

        [JsonProperty("garmevan-configuration")]
        public GarmeVanConfig garmevanconfiguration { get; set; }
    }

    /// <summary>
    /// The sections of a kiosk configuration. Plug-ins are plugin elements keyed by their clsid;
    /// sections the model does not know are kept as they came and written back.
    /// </summary>
    public class GarmeVanConfig
    {
        public const string Namespace = "urn:schemas-garmevan-com:configuration";

        public GarmeVanConfig()
        {
            xmlns = Namespace;
            global = new GlobalData();
            browserbar = new BrowserbarData();
            downloadmanager = new DownloadManagerData();
            filemanager = new FilemanagerData(downloadmanager);
            programs = new ProgramsData();
            printing = new PrintingData();
            email = new EMailData();
            favorites = new FavoritesData();
            dialupnetworking = new DialupnetworkingData();
            logfile = new LogfileData();
            multimedia = new MultimediaData();
            multimonitor = new MultimonitorData();
            netaccess = new NetaccessData();
            password = new PasswordData();
            protocols = new ProtocolsData();
            proxy = new ProxyData();
            schemes = new SchemesData();
            screenmode = new ScreenmodeData();
            screensaver = new ScreensaverData();
            screensaveractivators = new ScreensaverActivatorsData();
            security = new SecurityData();
            siteskin = new SiteskinData();
            surfarea = new SurfareaData();
            touchscreen = new TouchscreenData();
            windowmanager = new WindowmanagerData();
            plugin = new Dictionary<string, ComponentData>();
        }

        [JsonProperty("@xmlns")]
        public string xmlns { get; set; }

        [JsonProperty] public GlobalData global { get; set; }
        [JsonProperty] public BrowserbarData browserbar { get; set; }
        [JsonProperty] public DownloadManagerData downloadmanager { get; set; }
        [JsonProperty] public FilemanagerData filemanager { get; set; }
        [JsonProperty] public ProgramsData programs { get; set; }
        [JsonProperty] public PrintingData printing { get; set; }
        [JsonProperty] public EMailData email { get; set; }
        [JsonProperty] public FavoritesData favorites { get; set; }
        [JsonProperty] public DialupnetworkingData dialupnetworking { get; set; }
        [JsonProperty] public LogfileData logfile { get; set; }
        [JsonProperty] public MultimediaData multimedia { get; set; }
        [JsonProperty] public MultimonitorData multimonitor { get; set; }
        [JsonProperty] public NetaccessData netaccess { get; set; }
        [JsonProperty] public PasswordData password { get; set; }
        [JsonProperty] public ProtocolsData protocols { get; set; }
        [JsonProperty] public ProxyData proxy { get; set; }
        [JsonProperty] public SchemesData schemes { get; set; }
        [JsonProperty] public ScreenmodeData screenmode { get; set; }
        [JsonProperty] public ScreensaverData screensaver { get; set; }
        [JsonProperty("screensaver-activators")] public ScreensaverActivatorsData screensaveractivators { get; set; }
        [JsonProperty] public SecurityData security { get; set; }
        [JsonProperty] public SiteskinData siteskin { get; set; }
        [JsonProperty] public SurfareaData surfarea { get; set; }
        [JsonProperty] public TouchscreenData touchscreen { get; set; }
        [JsonProperty] public WindowmanagerData windowmanager { get; set; }

        [JsonProperty("plugin"), JsonConverter(typeof(PluginConverter))]
        public Dictionary<string, ComponentData> plugin { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> unknownsections { get; set; }

        [JsonIgnore] public SiteCamPluginData sitecam { get { return Plugin<SiteCamPluginData>(SiteCamPluginData.Clsid); } set { plugin[SiteCamPluginData.Clsid] = value; } }
        [JsonIgnore] public SiteCashPluginData sitecash { get { return Plugin<SiteCashPluginData>(SiteCashPluginData.Clsid); } set { plugin[SiteCashPluginData.Clsid] = value; } }
        [JsonIgnore] public SiteCoachPluginData sitecoach { get { return Plugin<SiteCoachPluginData>(SiteCoachPluginData.Clsid); } set { plugin[SiteCoachPluginData.Clsid] = value; } }
        [JsonIgnore] public SitePhonePluginData sitephone { get { return Plugin<SitePhonePluginData>(SitePhonePluginData.Clsid); } set { plugin[SitePhonePluginData.Clsid] = value; } }
        [JsonIgnore] public SiteRemotePluginData siteremote { get { return Plugin<SiteRemotePluginData>(SiteRemotePluginData.Clsid); } set { plugin[SiteRemotePluginData.Clsid] = value; } }

        /// <summary>
        /// The plug-in's settings, added with its defaults when the configuration has none.
        /// </summary>
        private T Plugin<T>(string clsid) where T : ComponentData, new()
        {
            ComponentData data;
            if (!plugin.TryGetValue(clsid, out data) || !(data is T))
                plugin[clsid] = data = new T();
            return (T)data;
        }
    }

    public class SecurityData
    {
        public SecurityData()
        {
            scripturls = new UrlListData();
        }

        [JsonProperty] public bool watchdog { get; set; }
        [JsonProperty] public bool keyblocking { get; set; }
        [JsonProperty] public UrlListData scripturls { get; set; }
    }

    public class SiteskinData
    {
        public SiteskinData()
        {
            zone = new BrowserZoneData[0];
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public BrowserZoneData[] zone { get; set; }

        /// <summary>
        /// The browser skin and the start page the kiosk shows (none: its own).
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SkinSettingsData skin { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public SkinSettingsData startpage { get; set; }
    }

    /// <summary>
    /// A skin by name (a start page also by its definition file), the languages it offers and
    /// its own settings (the config element that its settings page edits).
    /// </summary>
    public class SkinSettingsData
    {
        [JsonProperty("@name")]
        public string name { get; set; }

        [JsonProperty("@definition", NullValueHandling = NullValueHandling.Ignore)]
        public string definition { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public int[] language { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public CustomConfigObject config { get; set; }
    }

    public class SurfareaData : EnableAttributeData
    {
        public SurfareaData()
        {
            url = new UrlData[0];
            urllist = new UrlData[0];
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public UrlData[] url { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public UrlData[] urllist { get; set; }
    }

    public class TouchscreenData
    {
        public TouchscreenData()
        {
            url = new UrlData[0];
        }

        [JsonProperty("@enable")] public bool enable { get; set; }

        /// <summary>
        /// The keyboard's skin, and its colours when they are not the skin's own.
        /// </summary>
        [JsonProperty("@skin", NullValueHandling = NullValueHandling.Ignore)] public string skin { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)] public TouchscreenPaintingData painting { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public UrlData[] url { get; set; }
    }

    /// <summary>
    /// The colours of a touch-screen keyboard, named as in its skin's definition.
    /// </summary>
    public class TouchscreenPaintingData
    {
        [JsonProperty("color-board")] public string colorboard { get; set; }
        [JsonProperty("color-dockbackground")] public string colordockbackground { get; set; }
        [JsonProperty("color-buttonup")] public string colorbuttonup { get; set; }
        [JsonProperty("color-buttondown")] public string colorbuttondown { get; set; }
        [JsonProperty("color-symbolup")] public string colorsymbolup { get; set; }
        [JsonProperty("color-symboldown")] public string colorsymboldown { get; set; }
        [JsonProperty("color-symbolup-alt")] public string colorsymbolupalt { get; set; }
        [JsonProperty("color-symboldown-alt")] public string colorsymboldownalt { get; set; }
    }

    /// <summary>
    /// A URL that may be hidden from the kiosk's lists.
    /// </summary>
    public class UrlData : PlainUrlData
    {
        [JsonProperty("@hidden", NullValueHandling = NullValueHandling.Ignore)]
        public bool? hidden { get; set; }
    }

    /// <summary>
    /// A screen-saver page and how many seconds it is shown.
    /// </summary>
    public class ScreensaverUrl
    {
        [JsonProperty("#text")] public string text { get; set; }
        [JsonProperty("@duration")] public int duration { get; set; }
    }
}
