/*
 * A component whose real settings are kept as a raw JObject; through ICustomConfigurationNode,
 * NamedObjectListConverter writes config in place of the typed properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class GenericComponentData : ComponentData, ICustomConfigurationNode
    {
        [JsonProperty("@name")]
        public override string name { get; set; }
        [JsonProperty("@clsid", Required = Required.Always)]
        public override string clsid { get; set; }
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonIgnore]
        public JObject config { get; set; }

        public GenericComponentData() 
        {
            // While config stays null, that converter writes a JSON null for this node.
            config = null;
        }
    }
}
