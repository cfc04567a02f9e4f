using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Mobil payments via the Cardia and Telenor OneAPI
    /// </summary>
    public class CardiaTelenorMobilData : SiteCashDeviceData, ISiteCashDevice
    {
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "54a1fd6b-51f2-4e37-a1a1-090ada0e2f24";

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "CreditCard"; } }

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public CardiaTelenorMobilData()
        {
            // Set defaults!
            this.name = "Credit Card: Cardia & Telenor Mobil";
            // The merchant id starts at zero and must be filled in before the record is of use;
            // nothing here checks it.
            this.merchantid = 0;
            this.amountmin = 0;
            // With a minimum of 0, a maximum of 5 and a step of 0.5, the default range offers
            // eleven amounts: 0, 0.5, 1 and so on up to 5.
            this.amountmax = 5;
            // The step is a double, so values such as 0.1 cannot be held exactly; a step that does
            // not divide the range evenly leaves the maximum off the stepped scale.
            this.amountstep = 0.5;
            this.receiptdesc = "";
            this.transactiondesc = "";
            // The fee amount is written to the file even while the flag is false, so both settings
            // travel together.
            this.processingfeeenabled = false;
            this.processingfee = 0;
            // Written under the key "registration-url", not under the property name.
            this.registrationurl = "";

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
        public int merchantid { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public double amountmin { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public double amountmax { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public double amountstep { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string receiptdesc { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string transactiondesc { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public bool processingfeeenabled { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public double processingfee { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("registration-url")]
        public string registrationurl { get; set; }
    }
}
