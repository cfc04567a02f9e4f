/*
 * Holds a plugin's settings: a fixed class id plus two ints, device type and COM port number, both
 * 1 by default. enabled is never set and starts false. Json.NET maps each field to the key named
 * in its attribute.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SiteDogPluginData : ComponentData
    {
        public const string Clsid = "f0c667df-b700-11d3-a785-00400547c51f";

        public SiteDogPluginData()
        {
            this.name = "SiteDog";
            this.devicetype = 1;
            this.comport = 1;
        }

        [JsonProperty("@name")]
        public override string name { get; set; }
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        public override string clsid
        {
            get
            {
                return Clsid;
            }
            set
            {

            }
        }

        [JsonProperty("device-type")]
        public int devicetype { get; set; }
        [JsonProperty("com-port")]
        public int comport { get; set; }
    }
}
