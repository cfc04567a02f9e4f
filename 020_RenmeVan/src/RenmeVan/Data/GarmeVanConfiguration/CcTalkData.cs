using System.Web;
using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// CashCode BN20 coin acceptor
    /// </summary>
    public class CcTalkData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class EscrowData
        {
            /// <summary></summary>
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
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int comport { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int deviceaddress { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("echo-bytes")]
            public bool echobytes { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("driver-flag")]
            public int driverflag { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("revert-dors")]
            public bool revertdors { get; set; }
        }

        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class DeviceData
        {
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            public DeviceData()
            {
                // The index is overwritten by the outer constructor with the position in the
                // device array, 0 or 1.
                this.index = 0;
                this.name = "";
                this.enabled = false;
                this.escrowenabled = false;
                this.comport = 1;
                // Device address 2 is the default bus address for both devices; two devices on the
                // same port keep the same address unless one is changed.
                this.deviceaddress = 2;
                // The initial key is kept as a string, so leading zeros in it are preserved.
                this.initialkey = "0123456";
                this.echobytes = true;
                // 30459 is the decimal form of 0x77fb; the property is an int, so the JSON holds
                // the decimal number.
                this.driverflag = 30459;  //0x77fb = 30459 Latest SMART Hopper and Payout driver version 2.2+
                // Sixteen coin slots are always created per device.
                coin = new CoinData[16];
                for (int i = 0; i < 16; i++)
                {
                    // Coin positions are 1 based here, 1 to 16, unlike the 0 based device index.
                    coin[i] = new CoinData() { position = i+1 };
                }
            }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@index")]
            public int index { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@name")]
            public string name { get; set; }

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
            [Newtonsoft.Json.JsonProperty("@escrow-enabled")]
            public bool escrowenabled { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int comport { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int deviceaddress { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public string initialkey { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("echo-bytes")]
            public bool echobytes { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("driver-flag")]
            public int driverflag { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This node is only used if it is NOT null.
            /// DO NOT CHANGE
            /// This value is known by the GarmeVan software
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
            public CoinData[] coin { get; set; }
        }

        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class CoinData
        {
            /// <summary>
            /// 
            /// </summary>
            public CoinData()
            {
                // The position is replaced by the device constructor, which numbers the coins from
                // 1.
                this.position = 0;
                this.enabled = false;
                // Unconfigured coins carry the description "undefined" rather than an empty
                // string.
                this.desc = "undefined";
                this.value = 0;
                this.image = "";
                this.diameter = 0;
            }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@position")]
            public int position { get; set; }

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
            [Newtonsoft.Json.JsonProperty("@desc")]
            public string desc { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@value")]
            public int value { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@image")]
            public string image { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@diameter")]
            public int diameter { get; set; }
        }

        #endregion


        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "edb8e0d5-46ea-43a9-9d24-7b353b476832";

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public CcTalkData() {
            // Set defaults!
            this.name = "Interface: ccTalk";
            // Exactly two devices are created, indexed 0 and 1.
            this.device = new DeviceData[2];
            for (int i = 0; i < 2; i++)
            {
                device[i] = new DeviceData() { index = i };
            }
            // Escrow starts null, and with DefaultValueHandling.Ignore the "escrow" node is left
            // out of the JSON until an array is assigned.
            this.escrow = null;
            


        }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "Interface"; } }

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
        /// This node is only used if it is NOT null.
        /// DO NOT CHANGE
        /// This value is known by the GarmeVan software
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("device", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        public DeviceData[] device { get; set; }

        /// <remarks>
        /// This node is only used if it is NOT null.
        /// DO NOT CHANGE
        /// This value is known by the GarmeVan software
        /// </remarks>
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        [Newtonsoft.Json.JsonProperty("escrow", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public EscrowData[] escrow { get; set; }

    }
}
