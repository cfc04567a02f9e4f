/*
 * Describes a pulse-based coin acceptor: a fixed class id, port and credit settings stored under
 * their capitalized member names, and eight coin slots. The constructor disables the device and
 * presets coin values 0.10, 0.20, 0.50, 1.00 and 2.00 for slots 0 to 4, while slots 5 to 7 stay at
 * 0. The coin array is read and written through the named array converter.
 */
using Newtonsoft.Json;
using System;
using RenmeVan.Data.GarmeVanConfiguration.Plugin;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PulseDevicesData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "9f41659c-c234-4333-aac1-67e64c4cbac6";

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
            set { }
        }

        [JsonProperty("@enabled")]
        public override Boolean enabled
        {
            get;
            set;
        }

        /// <summary>
        /// A plain JsonProperty keeps the exact member name, so the keys are "COMPort",
        /// "CreditValue" and "CurrentDeviceID", with their capital letters.
        /// </summary>
        [JsonProperty]
        public Int32 COMPort
        {
            get;
            set;
        }

        [JsonProperty]
        public Int32 CreditValue
        {
            get;
            set;
        }

        [JsonProperty]
        public Int32 CurrentDeviceID
        {
            get;
            set;
        }

        [JsonProperty]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public CoinData[] coin
        {
            get;
            set;
        }

        /// <summary>
        /// Coin slots have no index field, so a slot is identified only by its position in the
        /// array; reordering the array changes which slot a value belongs to.
        /// </summary>
        public class CoinData
        {
            [JsonProperty("@enabled")]
            public Boolean enabled
            {
                get;
                set;
            }

            [JsonProperty("@imagefilename")]
            public String imagefilename
            {
                get;
                set;
            }

            [JsonProperty("@value")]
            public double value
            {
                get;
                set;
            }

            /// <summary>
            /// enabled is not set here and stays false, so after construction no slot is enabled,
            /// even where a value is preset.
            /// </summary>
            public CoinData()
            {
                imagefilename = "";
                value = 0;
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public PulseDevicesData()
        {
            name = "Coin Acceptor: Pulse Devices";
            enabled = false;
            COMPort =1;
            CreditValue= 1000;
            CurrentDeviceID=26;
            coin = new PulseDevicesData.CoinData[8];
            for (Int32 i = 0; i < 8; ++i)
            {
                coin[i] = new PulseDevicesData.CoinData();
            }

            //preset values for the first 5 coins
            coin[0].value = 0.10;
            coin[1].value = 0.20;
            coin[2].value = 0.50;
            coin[3].value = 1.00;
            coin[4].value = 2.00;
        }
    }
}
