using System.Collections.Generic;
using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// The CCT900 coin and bill casette
    /// </summary>
    public class Cct900Data : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class with CCT specific properties
        /// </summary>
        public class DeviceData
        {
            /// <summary></summary>
            public DeviceData()
            {
                // Set some default values
                this.enabled = false;
                // A new device starts disabled, so it must be switched on explicitly before use.
                this.escrowenabled = false;
                // Category 1 is listed in the category remarks as the coin acceptor.
                this.category = 1;
                this.productcode = "";
                // comport is a plain int and is always written, unlike the nullable port of the
                // bill acceptor.
                this.comport = 1;
                // pincode is written to JSON under "pin-code" with this default unless it is
                // replaced.
                this.pincode = 12345;


            }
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
            [Newtonsoft.Json.JsonProperty("@escrow-enabled")]
            public bool escrowenabled { get; set; }
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// 0=Hopper:
            /// 1=Coin Acceptor
            /// 2=RS Bill acceptor with ccTalk interface?
            /// 3=RS142/ZDU142 Bill Acceptor?
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int category { get; set; }
            /// <summary>
            /// /// This value is known by the GarmeVan software
            /// If hopper
            /// 'E' = Hopper Euro
            /// 'A' = Hopper Argentine Peso
            /// 'T' = Hopper Turkish Lirase
            /// 'Q' = Hopper British Pound
            /// 'S' = Hopper South African rand
            /// 'B' = Coin acceptor or Bill acceptor USD
            /// </summary>
            [Newtonsoft.Json.JsonProperty("product-code")]
            public string productcode { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty]
            public int comport { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty]
            public int deviceaddress { get; set; }
            /// <remarks>
            /// The least significant byte in a message is a checksum (CRC). CRCs are an error detecting code that can be used to determine if a byte has been corrupted in transit.
            /// The ccTalk device computes the checksum value and adds it to the end of a reply. 
            /// The value indicates if the sum of all bytes in a message is zero. CRCs are optional and slave devices do not need to check the checksum of a host command.
            /// 1=CRC-8
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("checksum-type")]
            public int checksumtype { get; set; }
            /// <remarks>
            /// 0=Triple-DES encryption
            /// 1=Rijndael128 encryption
            /// 2=AES encryption
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("encryption-mode")]
            public int encryptionmode { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("pin-code")]
            public int pincode { get; set; }

            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty]
            public PeripheralData peripheral { get; set; }

            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("coin-bill")]
            public CoinBillData[] coinbill { get; set; }
        }

        /// <summary>
        /// Inner class with CCT specific properties
        /// </summary>
        public class CoinBillData
        {
            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@position")]
            public int position { get; set; }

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
            [Newtonsoft.Json.JsonProperty("@desc")]
            public string desc { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@value")]
            public int value { get; set; }

            /// <summary></summary>
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@image")]
            public string image { get; set; }
        }

        /// <summary>
        /// Inner class with CCT specific properties
        /// </summary>
        public class PeripheralData
        {
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@peripheral-address")]
            public int peripheraladdress { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@anti-pin")]
            public int antipin { get; set; }
            /// <summary></summary>
            [Newtonsoft.Json.JsonProperty("@escrow-duration")]
            public int escrowduration { get; set; }
        }

        #endregion

        #region "Values"
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "e917de15-30c0-4813-97eb-1b576823cccb";

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "Interface"; } }
        #endregion

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public Cct900Data()
        {
            // Set defaults!
            this.name = "Interface: CCT900 (ccTalk)";
            // The list starts empty rather than null, so "device" is written as an empty
            // collection and callers can add to it without a null check.
            this.device = new List<DeviceData>();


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
        /// This node is only used if it is NOT null.
        /// DO NOT CHANGE
        /// This value is known by the GarmeVan software
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("device", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        public List<DeviceData> device { get; set; }

    }

}
