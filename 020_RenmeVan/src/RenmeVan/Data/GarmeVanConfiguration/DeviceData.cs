/*
 * Models one device entry in the JSON shape Json.NET uses for XML, where "@" names become
 * attributes and "#text" becomes the element text.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class DeviceData
    {
        public DeviceData()
        {
            dt = "bin.base64";
            id = "";
            text = "";
        }

        /// <summary>
        /// A bare string converts to an entry with that text, an empty id and the default
        /// "bin.base64" dt.
        /// </summary>
        public static implicit operator DeviceData(string value)
        {
            return new DeviceData() { text = value };
        }

        [JsonProperty("@id")]
        public string id { get; set; }

        [JsonProperty("@dt:dt")]
        public string dt { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }
    }
}
