using System.Web;
using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Coin and Bill acceptor via Notes Unlimited Credit Board
    /// </summary>
    public class CoinRsCreditBoardData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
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
                // The index is replaced by the outer constructor with the array position.
                this.index = 0;
                this.enabled = false;
                this.desc = "undefined";
                this.value = 0;
                this.image = "";
                // The code starts empty and is always written, since no default handling is set on
                // it.
                this.code = "";
            }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@index")]
            public int index { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@code")]
            public string code { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@value")]
            public int value { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@desc")]
            public string desc { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@image")]
            public string image { get; set; }
        }
        #endregion

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "77f12daf-d8fc-4304-a9ac-06edd7c75687";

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
        public CoinRsCreditBoardData()
        {
            // Set defaults!
            this.name = "Interface: Coin+RS Credit Board";
            // Port 1 is the default serial port number.
            this.comport = 1;
            this.devicetype = 0;
            this.hardware = 0;
            // The currency starts empty and must be set for the device's coins to carry a
            // currency.
            this.currency = "";
            // Sixteen coin entries are always created.
            this.coin = new CoinData[16];

            // Coins here are numbered from 0 to 15, while the ccTalk device numbers its coins from
            // 1.
            for (int i = 0; i < 16; i++)
            {
                // Each coin's index matches its array position.
                coin[i] = new CoinData(){index = i};    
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
        public int comport { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public int devicetype { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public int hardware { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string currency { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        public CoinData[] coin { get; set; }

    }
}
