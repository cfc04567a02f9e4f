/*
 * Gathers the global settings into one object, and the constructor pre-fills every child, so a
 * fresh instance is already a complete default configuration. When reading, Json.NET builds the
 * object through this parameterless constructor, so any key missing from the input keeps the value
 * set here. Hyphenated JSON names are mapped explicitly through JsonProperty; the other members
 * serialize under their property names.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    using Newtonsoft.Json;
    
    public class GlobalData
    {
        public GlobalData()
        {
            splashscreen = true;
            skuseragent = new EnableAttributeData() { enabled = true };
            useragent = new UserAgentData();
            searchengine = new SearchEngineData();
            popupblocking = new EnableAttributeData() { enabled = true };
            dde = new EnableAttributeData() { enabled = true };
            // The daily shutdown defaults to 18:00:00 and the reboot below it to 04:00:00, and
            // both start switched off.
            shutdown = new ShutdownData() { enabled = false, hour = 18, minute =  0, second = 0 };
            reboot = new ShutdownData() { enabled = false, hour = 4, minute = 0, second = 0 };
            // The script file entry starts disabled; its content keeps whatever
            // EnableAttributeStringContentData sets by default.
            scriptfile = new EnableAttributeStringContentData() { enabled = false };
            usefavicons = new EnableAttributeData() { enabled = true };
            ie8compatibilityview = new IE8CompatibilityViewData() { enabled = true };
            ie9gpurendering = new IE9GPURenderingData() { enabled = true };
            antisabotage = new EnableAttributeData() { enabled = true };
            // Foreground prevention is the only EnableAttributeData flag in this constructor that
            // starts off.
            preventforeground = new EnableAttributeData() { enabled = false };
            // By default up to five browser windows are allowed.
            maxbrowserwindows = 5;
            // The schedule list comes with its own default entry, which ShutdownEntryDataList
            // builds.
            shutdownlist = new ShutdownEntryDataList();
        }

        [JsonProperty]
        public bool splashscreen { get; set; }

        [JsonProperty]
        public EnableAttributeData skuseragent { get; set; }

        [JsonProperty]
        public UserAgentData useragent { get; set; }

        [JsonProperty]
        public SearchEngineData searchengine { get; set; }

        [JsonProperty("popup-blocking")]
        public EnableAttributeData popupblocking { get; set; }
        
        [JsonProperty]
        public EnableAttributeData dde { get; set; }
        
        [JsonProperty]
        public ShutdownData shutdown { get; set; }
        
        [JsonProperty]
        public ShutdownData reboot { get; set; }
        
        [JsonProperty]
        public EnableAttributeStringContentData scriptfile { get; set; }

        [JsonProperty]
        public EnableAttributeData usefavicons { get; set; }

        [JsonProperty("ie8-compatibility-view")]
        public IE8CompatibilityViewData ie8compatibilityview { get; set; }

        [JsonProperty("ie9-gpu-rendering")]
        public IE9GPURenderingData ie9gpurendering { get; set; }

        [JsonProperty]
        public EnableAttributeData antisabotage { get; set; }

        [JsonProperty("prevent-foreground")]
        public EnableAttributeData preventforeground { get; set; }

        [JsonProperty("max-browserwindows")]
        public int maxbrowserwindows { get; set; }

        [JsonProperty("shutdown-list")]
        public ShutdownEntryDataList shutdownlist { get; set; }
    }
}
