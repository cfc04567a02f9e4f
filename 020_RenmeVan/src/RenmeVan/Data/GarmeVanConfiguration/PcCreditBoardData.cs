/*
 * Describes an interface board device: a class id fixed by a constant, port and address values, a
 * currency string and eight coin slots. Each slot serializes entirely as attributes. The
 * constructor creates all eight slots with index 0 to 7, disabled, value 0 and description
 * "undefined". currency is never set here, so a new instance holds null until it is assigned or
 * read in.
 */
using Newtonsoft.Json;
using System;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PcCreditBoardData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "642573ef-15ab-4c8d-8929-0b023a5813d5";

        [JsonIgnore]
        public String type
        {
            get
            {
                return "Interface";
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
            set { }
        }

        [JsonProperty("@enabled")]
        public override Boolean enabled
        {
            get;
            set;
        }

        [JsonProperty]
        public Int32 comport
        {
            get;
            set;
        }

        [JsonProperty]
        public Int32 deviceaddress
        {
            get;
            set;
        }

        [JsonProperty]
        public String currency
        {
            get;
            set;
        }

        [JsonProperty]
        public CoinData[] coin
        {
            get;
            set;
        }

        public class CoinData
        {
            [JsonProperty("@index")]
            public Int32 index
            {
                get;
                set;
            }

            [JsonProperty("@enabled")]
            public Boolean enabled
            {
                get;
                set;
            }

            /// <summary>
            /// Unlike the coin acceptor classes, which use double, value here is an integer
            /// attribute, so fractional amounts cannot be stored.
            /// </summary>
            [JsonProperty("@value")]
            public Int32 value
            {
                get;
                set;
            }

            [JsonProperty("@desc")]
            public String desc
            {
                get;
                set;
            }

            [JsonProperty("@image")]
            public String image
            {
                get;
                set;
            }

            public CoinData()
            {
                index = 0;
                enabled = false;
                value = 0;
                desc = "undefined";
                image = "";
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public PcCreditBoardData()
        {
            name = "Interface: PcCredit Board";
            comport = 1;
            deviceaddress = 0;

            coin = new PcCreditBoardData.CoinData[8];
            for (Int32 i = 0; i < 8; ++i)
            {
                // The initializer runs after CoinData's constructor, so index becomes the loop
                // counter while the other defaults stay, giving indices 0 through 7.
                coin[i] = new PcCreditBoardData.CoinData{index = i};
            }
        }
    }
}
