/*
 * Maps to JSON which display parts are shown, a title, a list of services, and the local and
 * remote users. The constructor sets the flags, a string-table title and an empty service array.
 * localuser and remoteuser stay null until assigned.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class VisualizationData
    {
        public VisualizationData()
        {
            skin = true;
            startmenu = true;
            application = false;
            dialpad = true;
            servicepad = false;
            // Looked up once at construction, so from then on the stored title is plain text.
            title = StringTable.Instance[22210];
            service = new ServiceData[0];
        }

        [JsonProperty("@skin")]
        public bool skin { get; set; }
        
        [JsonProperty("@startmenu")]
        public bool startmenu { get; set; }
        
        [JsonProperty("@application")]
        public bool application { get; set; }
        
        [JsonProperty("@dialpad")]
        public bool dialpad { get; set; }
        
        [JsonProperty("@servicepad")]
        public bool servicepad { get; set; }

        [JsonProperty]
        [CustomRequired]
        public string title { get; set; }
        
        /// <summary>
        /// Ignore drops the key only when service is null; the constructor's empty array is still
        /// written.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ServiceData[] service { get; set; }
        
        [JsonProperty("local-user")]
        public UserData localuser { get; set; }
        
        [JsonProperty("remote-user")]
        public UserData remoteuser { get; set; }
    }
}
