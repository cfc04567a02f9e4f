using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Coint coin acceptor
    /// </summary>
    public class CointUsbData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class ChannelData
        {
            /// <summary>
            /// Operator
            /// </summary>
            public static implicit operator ChannelData(int? value)
            {
                // The conversion takes a nullable int, so a null value yields a channel without a
                // text value; the id stays 0 and must be set by the caller.
                return new ChannelData() { text = value };
            }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@id")]
            public int id { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@description", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
            public string description { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("#text", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
            public int? text { get; set; }
        }

        #endregion

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "d0215ab7-eca9-482c-9bf1-efd0fd090b5f";

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "Interface"; } }

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public CointUsbData()
        {
            // Set defaults!
            this.name = "Interface: Coint USB";
            // The doubled backslashes are C# escapes; the stored path has single backslashes.
            this.RegistryPath = "SOFTWARE\\COINT\\Payment SDK";
            this.DeviceName = "";
            // A value of 0 leaves channel data to the channel array below.
            this.channelfromregistry = 0;
            // Sixteen channels are always created, and the channel array is marked as required.
            this.channel = new ChannelData[16];
            for (int i = 0; i < 16; i++)
            {
                // Channel ids are 1 based, 1 to 16.
                channel[i] = new ChannelData() { id = i + 1 };
             }

        }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@save-mode")]
        public override string savemode { get; set; }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@name")]
        public override string name { get; set; }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@clsid")]
        public override string clsid { get { return Clsid; } set { } }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string RegistryPath { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string DeviceName { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public int channelfromregistry { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// This value is required
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ChannelData[] channel { get; set; }

    }
}
