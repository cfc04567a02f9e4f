/*
 * Configures the component named "SiteRemote": an enabled flag, a heatmap section with a script
 * path and URL list, and a geolocation section with position update, logging and interval
 * settings. The constructor builds both sections so they exist before any JSON is read, and clsid
 * always reports the Clsid constant.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class GeolocationData
    {
        public GeolocationData()
        {
            updatelastposition = false;
            logging = false;
            updateinterval = 120;
        }
        
        [JsonProperty]
        public bool updatelastposition { get; set; }
        
        [JsonProperty]
        public bool logging { get; set; }
        
        [JsonProperty]
        public int updateinterval { get; set; }
    }


    [JsonObject]
    public class HeatmapData
    {
        public HeatmapData()
        {
            enabled = false;
            // The path keeps the %GarmeVanPath% variable unexpanded, so it is resolved wherever
            // the value is used.
            scriptfile = "%GarmeVanPath%\\SiteRemote\\HeatMap.js";
            // Empty rather than null, so url still reaches the converter when written, because
            // Ignore drops it only when it is null.
            url = new string[]{};
        }

        [JsonProperty("@enabled")] 
        public bool enabled { get; set; }
        
        [JsonProperty]
        public string scriptfile { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public string[] url { get; set; }
    }

    public class SiteRemotePluginData : ComponentData
    {
        public SiteRemotePluginData()
        {
            // Default name; the setter can still replace it, for example from JSON.
            this.name = "SiteRemote";
            enabled = true;
            heatmap = new HeatmapData();
            geolocation = new GeolocationData();
        }

        [JsonProperty("@name")]
        public override string name { get; set; }
        
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }
        
        public override string clsid
        {
            get { return SiteRemotePluginData.Clsid; }
            // Assigned values are discarded, so clsid always returns the constant.
            set { }
        }

        public const string Clsid = "2F5B83E1-88BC-44D2-9E5D-B3D621C4A292";

        [JsonProperty("heatmap")]
        public HeatmapData heatmap { get; set; }

        [JsonProperty]
        public GeolocationData geolocation { get; set; }
    }
}
