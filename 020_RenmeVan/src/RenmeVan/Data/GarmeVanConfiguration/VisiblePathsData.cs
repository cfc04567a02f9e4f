/*
 * Holds path strings under the "url" key, converted by JsonArrayPropertyConverter.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class VisiblePathsData
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public string[] url { get; set; }

        public VisiblePathsData()
        {
            // Starts empty rather than null.
            url = new string[] { };
        }
    }
}
