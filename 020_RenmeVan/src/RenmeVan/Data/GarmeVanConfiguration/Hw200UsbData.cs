using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// HW200 coin acceptor
    /// </summary>
    public class Hw200UsbData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class DeviceData
        {
            /// <summary></summary>
            public DeviceData()
            {
                // Each device starts enabled, unlike the ccTalk and CCT devices, which start
                // disabled.
                this.name = "";
                this.locale = "";
                this.imagewidth = 0;
                this.escrowenabled = false;
                this.enabled = true;
                // Sixteen channels are always created per device.
                channel = new ChannelData[16];
                for (int i = 0; i < 16; i++)
                {
                    // Channels are numbered 0 to 15 here, while the Coint channels use 1 to 16.
                    channel[i] = new ChannelData() { nr = i };
                }

            }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@index")]
            public int index { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@name")]
            public string name { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@locale")]
            public string locale { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@image-width")]
            public int imagewidth { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@escrow-enabled")]
            public bool escrowenabled { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }

            /// <summary>
            /// The channel array uses the same array converter as the other repeated nodes, so it
            /// serializes in the same form.
            /// </summary>
            [Newtonsoft.Json.JsonProperty]
            [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
            public ChannelData[] channel { get; set; }
        }

        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class ChannelData
        {
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            public ChannelData()
            {
                // The value is a double, so fractional amounts are allowed here, while the other
                // devices store whole numbers.
                this.value = 0;
                description = "";
                // The image starts as an object with empty text rather than null, so the image
                // node is always written.
                image = new EnableAttributeStringContentData() { text = "" };
            }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@nr")]
            public int nr { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public double value { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public string description { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public EnableAttributeStringContentData image { get; set; }

        }
        #endregion

       
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "cbdc46ac-cdb5-41f7-b516-eb5315c93b88";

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
        public Hw200UsbData()
        {
            // Set defaults!
            this.name = "Interface: HW200 USB";
            // Four devices are always created, indexed 0 to 3.
            this.device = new DeviceData[4];
            for (int i = 0; i < 4; i++)
            {
                // Each device's index matches its array position.
                device[i] = new DeviceData() { index = i };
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

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        public DeviceData[] device { get; set; }

    }

}
