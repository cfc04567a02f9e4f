/*
 * Base shapes for configuration nodes: an "@enabled" flag, which ComponentData extends with
 * "@name" and a mandatory "@clsid".
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class EnableAttributeData
    {
        [JsonProperty("@enabled")] public virtual bool enabled { get; set; }
    }

    public class ComponentData : EnableAttributeData
    {
        [JsonProperty("@name")] public virtual string name { get; set; }
        [JsonProperty("@clsid", Required = Required.Always)] public virtual string clsid { get; set; }

        public ComponentData()
        {
            enabled = false;
            name = "";
            clsid = "";
        }
    }
}
