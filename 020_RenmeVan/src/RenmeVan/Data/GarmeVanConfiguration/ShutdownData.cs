/*
 * Holds one time of day as hour, minute and second attributes, plus an enabled flag.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    using Newtonsoft.Json;

    public class ShutdownData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@hour")]
        public int hour { get; set; }

        [JsonProperty("@minute")]
        public int minute { get; set; }

        [JsonProperty("@second")]
        public int second { get; set; }
    }
}
