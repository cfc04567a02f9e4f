/*
 * Abstract base that makes each derived component supply a name, an enabled flag and a class id,
 * with a null name or class id left out of the JSON.
 */
#region Using Directives

using Newtonsoft.Json;

#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public abstract class ComponentData
    {
        [JsonProperty("@name.", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public abstract string name { get; set; }

        [JsonProperty("@enabled")]
        public abstract bool enabled { get; set; }

        [JsonProperty("@clsid", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public abstract string clsid { get; set; }
    }
}
