/*
 * Two settings nodes with an "@enabled" flag; the first may also carry an emulation mode.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class IE8CompatibilityViewData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        /// <summary>
        /// This value is left out of the output while it is null.
        /// </summary>
        [JsonProperty("@emulation-mode", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? emulationmode { get; set; }
    }

    public class IE9GPURenderingData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }
    }
}
