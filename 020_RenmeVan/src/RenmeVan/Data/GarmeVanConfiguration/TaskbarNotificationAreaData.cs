/*
 * A node with "@enabled" and a "restricted" element, both true by default.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class TaskbarNotificationAreaData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        /// <summary>
        /// JsonProperty() with no name keeps the key "restricted".
        /// </summary>
        [JsonProperty()]
        public bool restricted { get; set; }

        public TaskbarNotificationAreaData() 
        {
            enabled = true; restricted = true;
        }
    }
}
