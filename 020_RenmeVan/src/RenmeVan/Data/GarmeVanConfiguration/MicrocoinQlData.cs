/*
 * Describes a coin acceptor device for serialization: a fixed class id, a settable name and
 * connection values, and a list of coin slots. The constructor creates five coin slots numbered 0
 * to 4 and fills the first three with a value, a description and an image path. The last two keep
 * the empty defaults from CoinData. Writes to the class id are ignored, so it always reads as the
 * constant.
 */
using Newtonsoft.Json;
using System;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class MicrocoinQlData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "43b65f9e-ae26-41a9-9ea3-bfb3cef781e8";

        [JsonIgnore]
        public String type
        {
            get
            {
                return "CoinAcceptor";
            }
        }

        [JsonProperty("@save-mode")]
        public override String savemode
        {
            get;
            set;
        }

        [JsonProperty("@name")]
        public override String name 
        {
            get;
            set;
        }

        [JsonProperty("@clsid")]
        public override String clsid
        {
            get
            {
                return Clsid;
            }
            set {}
        }

        [JsonProperty("@enabled")]
        public override Boolean enabled
        {
            get;
            set;
        }

        [JsonProperty("connection-type")]
        public Int32 connectiontype
        {
            get;
            set;
        }

        [JsonProperty("com-port")]
        public Int32 comport
        {
            get;
            set;
        }

        [JsonProperty("usb-id")]
        public Int32 usbid
        {
            get;
            set;
        }

        [JsonProperty]
        public String country
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized under the member name "coin", one entry per slot in array order.
        /// </summary>
        [JsonProperty]
        public CoinData[] coin
        {
            get;
            set;
        }

        /// <summary>
        /// One coin slot; its constructor gives every slot its own image object, so later code can
        /// set image fields without a null check.
        /// </summary>
        public class CoinData
        {
            public CoinData()
            {
                // set some default values
                nr = 0;
                value = 0.0;
                description = "";
                // A separate instance for each coin, so enabling the image of coin 0 does not
                // enable it for any other slot.
                image = new EnableAttributeStringContentData
                {
                    enabled = false,
                    text = ""
                };
            }

            [JsonProperty("@nr")]
            public int nr
            {
                get;
                set;
            }

            [JsonProperty]
            public double value
            {
                get;
                set;
            }

            [JsonProperty]
            public String description
            {
                get;
                set;
            }

            [JsonProperty]
            public EnableAttributeStringContentData image
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public MicrocoinQlData()
        {
            name = "Coin Acceptor: Microcoin QL";
            connectiontype = 3;
            comport = 1;
            usbid = 1;
            country = "Europe";
            coin = new MicrocoinQlData.CoinData[5];
            for (Int32 i = 0; i < 5; ++i)
            {
                // The initializer runs after CoinData's constructor and replaces its nr of 0 with
                // the array position, so slot i has nr i.
                coin[i] = new MicrocoinQlData.CoinData
                {
                    nr = i
                };
            }

            // preset values for the first 3 coins
            coin[0].value = 0.50;
            // Slots 3 and 4 are not touched below and keep value 0.0, an empty description and a
            // disabled image with empty text.
            coin[0].description = "0,50 EURO";
            coin[0].image.enabled = true;
            coin[0].image.text = "images/coins/euro/50cteur.png";

            coin[1].value = 1.00;
            coin[1].description = "1,00 EURO";
            coin[1].image.enabled = true;
            coin[1].image.text = "images/coins/euro/1eur.png";

            coin[2].value = 2.00;
            coin[2].description = "2,00 EURO";
            coin[2].image.enabled = true;
            coin[2].image.text = "images/coins/euro/2eur.png";
        }
    }
}
