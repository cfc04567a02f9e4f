using Newtonsoft.Json.Linq;
using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// A data class that can be used to hold an unrecognized device in a JSON node collection
    /// </summary>
    public class GenericSiteCashDeviceData : SiteCashDeviceData, ICustomConfigurationNode
    {


        /// <summary></summary>
        [Newtonsoft.Json.JsonProperty("@save-mode")]
        public override string savemode { get; set; }
        /// <summary></summary>
        [Newtonsoft.Json.JsonProperty("@name")]
        public override string name { get; set; }
        /// <summary></summary>
        [Newtonsoft.Json.JsonProperty("@clsid")]
        public override string clsid { get; set; }
        /// <summary></summary>
        [Newtonsoft.Json.JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        /// <summary>
        /// This property is ignored by the JSON serializer, and is made available for quick referencing the source configuration node
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public JObject config { get; set; }
    }
}
