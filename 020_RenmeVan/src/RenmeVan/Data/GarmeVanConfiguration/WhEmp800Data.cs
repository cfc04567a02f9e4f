/*
 * Describes a coin acceptor device with two optional parts, emp and blv, each holding its own
 * channel table. The outer constructor sets only the name and port 3, so emp and blv stay null
 * until they are assigned or filled by deserialization; code reading them on a new instance must
 * check for null. EmpData builds sixteen channels with id 0 to 15 on construction, while BlvData
 * has no constructor and leaves its channels null. The two channel types are separate classes of
 * similar shape, and the blv one adds an image path and a description.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// structure for "wh-emp800" device node
    /// </summary>
    public class WhEmp800Data : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "6872ca9b-3c84-11d4-9322-00a0cc20d58c";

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

        [JsonIgnore]
        public String type
        {
            get
            {
                return "CoinAcceptor";
            }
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

        [JsonProperty("com-port")]
        public Int32 comport
        {
            get;
            set;
        }

        /// <summary>
        /// Not created by the outer constructor; stays null until code assigns a new EmpData or the
        /// input supplies an "emp" node.
        /// </summary>
        [JsonProperty]
        public EmpData emp
        {
            get;
            set;
        }

        public class EmpData
        {
           
            /// <summary>
            /// Starts with an empty identity, version 0, locale 73 and a full channel table;
            /// identityvalid, enableescrow and ischanger stay false, and disablevalidation stays
            /// null.
            /// </summary>
            public EmpData()
            {
                identity = "";
                version = 0;
                locale = 73;
                channels = new ChannelsData();
            }

            /// <summary>
            /// Nullable with DefaultValueHandling.Ignore: null is left out of the output, but false
            /// is written, because the default of bool? is null, not false.
            /// </summary>
            [JsonProperty("disable-validation", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public Boolean? disablevalidation
            {
                get;
                set;
            }

            [JsonProperty("identity-valid")]
            public Boolean identityvalid
            {
                get;
                set;
            }

            [JsonProperty]
            public String identity
            {
                get;
                set;
            }

            [JsonProperty]
            public int version
            {
                get;
                set;
            }

            [JsonProperty]
            public int locale
            {
                get;
                set;
            }

            [JsonProperty("enable-escrow")]
            public Boolean enableescrow
            {
                get;
                set;
            }

            [JsonProperty("is-changer")]
            public Boolean ischanger
            {
                get;
                set;
            }
            [JsonProperty]
            public ChannelsData channels
            {
                get;
                set;
            }

            public class ChannelsData
            {
                public ChannelsData()
                {
                    // Sixteen channels with id equal to position (0 to 15), each disabled with
                    // text 0; the array goes through the named converter on read and write.
                    channel = new ChannelData[16];
                    for (int i = 0; i < 16; ++i)
                    {
                        channel[i] = new ChannelData
                        {
                            id = i
                        };
                    }
                }

                [JsonProperty]
                [JsonConverter(typeof(JsonArrayPropertyConverter))]
                public ChannelData[] channel
                {
                    get;
                    set;
                }
            }

            [JsonObject]
            public class ChannelData
            {
                public ChannelData()
                {
                    text = 0;
                }

                /// <summary>
                /// Converts an integer to a channel with only text set: assigning 7 yields id 0,
                /// enabled false and text 7.
                /// </summary>
                public static implicit operator ChannelData(int value)
                {
                    return new ChannelData
                    {
                        text = value
                    };
                }

                [JsonProperty("@enabled")]
                public Boolean enabled
                {
                    get;
                    set;
                }

                [JsonProperty("@id")]
                public int id
                {
                    get;
                    set;
                }

                [JsonProperty("#text")]
                public int text
                {
                    get;
                    set;
                }
            }
        }

        /// <summary>
        /// Also left null by the outer constructor; unlike emp, a new BlvData has no channels
        /// either, so both blv and blv.channels must be created before channel data can be stored.
        /// </summary>
        [JsonProperty]
        public BlvData blv
        {
            get;
            set;
        }

        public class BlvData
        {
            [JsonProperty]
            public ChannelsData channels
            {
                get;
                set;
            }


            /// <summary>
            /// No constructor and no converter attribute: channel starts null and is serialized as
            /// a plain array under "channel".
            /// </summary>
            public class ChannelsData
            {

                [JsonProperty]
                public ChannelData[] channel
                {
                    get;
                    set;
                }
            }

            [JsonObject]
            public class ChannelData
            {
                /// <summary>
                /// Same integer conversion as the emp channel: only text is set, leaving id 0,
                /// enabled false, and imagepath and description null.
                /// </summary>
                public static implicit operator ChannelData(int value)
                {
                    return new ChannelData
                    {
                        text = value
                    };
                }
                [JsonProperty("@enabled")]
                public Boolean enabled
                {
                    get;
                    set;
                }

                [JsonProperty("@id")]
                public Int32 id
                {
                    get;
                    set;
                }

                [JsonProperty("@image-path")]
                public String imagepath
                {
                    get;
                    set;
                }

                [JsonProperty("@description")]
                public String description
                {
                    get;
                    set;
                }

                [JsonProperty("#text")]
                public int text
                {
                    get;
                    set;
                }
            }

            [JsonProperty("@enabled")]
            public Boolean enabled
            {
                get;
                set;
            }

            /// <summary>
            /// Serialized under its member name "openwaittime" as a child element rather than an
            /// attribute, and it starts at 0.
            /// </summary>
            [JsonProperty]
            public int openwaittime
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public WhEmp800Data()
        {
            name = "Coin Acceptor: wh emp800";
            comport = 3;
        }
    }
}
