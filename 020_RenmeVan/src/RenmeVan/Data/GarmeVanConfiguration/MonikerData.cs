/*
 * Models a moniker in Json.NET's XML-style JSON: a "@dt:dt" attribute that defaults to
 * "bin.base64" and the value as "#text". A bare string converts to a moniker holding that text.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class MonikerData
    {
        public MonikerData()
        {
            dt = "bin.base64";
            text = "";
        }

        public static implicit operator MonikerData(string value)
        {
            return new MonikerData() { text = value };
        }

        [JsonProperty("@dt:dt")]
        public string dt { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }
    }
}
