using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Cashcode BN20 Bill Acceptor
    /// </summary>
    public class CashCodeData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class BarcodeData
        {
            /// <summary>
            /// Operator
            /// </summary>
            public static implicit operator BarcodeData(int value)
            {
                // Converting an int sets only the text value; length and enable keep the
                // constructor defaults of 6 and false.
                return new BarcodeData() { text = value };
            }

            /// <summary></summary>
            public BarcodeData()
            {
                // Both defaults are set here, so a barcode created by the implicit conversion also
                // gets a length of 6.
                length = 6;
                text = 1;
            }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@enable")]
            public bool enable { get; set; }


            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@length")]
            public int length { get; set; }


            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("#text")]
            public int text { get; set; }
        }

        /// <summary>
        /// Inner class
        /// </summary>
        [Newtonsoft.Json.JsonObject]
        public class BillData
        {
            /// <summary>
            /// Operator
            /// </summary>
            public static implicit operator BillData(int value)
            {
                // Converting an int sets only the text value; the real value stays 1 and the
                // country code stays "USD".
                return new BillData() { text = value };
            }

            /// <summary></summary>
            public BillData()
            {
                // Every bill starts with a real value of 1 in "USD" until configured otherwise.
                realvalue = 1;
                text = 0;
                countrycode = "USD";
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
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }


            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@real_value")]
            public int realvalue { get; set; }


            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@country_code")]
            public string countrycode { get; set; }


            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("#text")]
            public int text { get; set; }
        }
        #endregion

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "7e955624-56e2-41e8-85c7-93ac518f177e";

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "BillAcceptor"; } }

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public CashCodeData()
        {
            // Set defaults!
            this.name = "Bill Acceptor: CashCode";
            // With DefaultValueHandling.Ignore a null chip number is left out of the JSON, but an
            // empty string differs from null and is still written.
            this.chipnumber = "";
            // These null assignments are overwritten a few lines down, so the final defaults are
            // the objects built there.
            this.barcode = null;
            this.bill = null;
            // comport is nullable: under DefaultValueHandling.Ignore a null value is left out of
            // "com_port" entirely, while 1 is written.
            this.comport = 1;

            barcode = new BarcodeData();
            // Twenty-three bill slots are always created; code that reads the array by position
            // relies on this length.
            bill = new BillData[23];
            for (int i = 0; i < 23; i++)
            {
                // Each slot gets its position in the array as its index.
                bill[i] = new BillData(){index = i};   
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
        /// This field is only used if it is NOT empty
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@chip_number", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public string chipnumber { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// This field is only used if it is NOT empty
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("com_port", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public int? comport { get; set; }

        /// <remarks>
        /// This node is only used if it is NOT null.
        /// DO NOT CHANGE
        /// This value is known by the GarmeVan software
        /// </remarks>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
        public BillData[] bill { get; set; }

        /// <remarks>
        /// This node is only used if it is NOT null.
        /// DO NOT CHANGE
        /// This value is known by the GarmeVan software
        /// </remarks>
        [Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public BarcodeData barcode { get; set; }

    }
}
