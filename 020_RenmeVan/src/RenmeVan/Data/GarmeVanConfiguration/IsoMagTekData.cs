/*
 * Describes the settings of a magnetic card reader device as a Json.NET object graph whose keys
 * follow the XML-to-JSON convention, where "@" marks an attribute and "#text" marks element text.
 * The constructor fills every nested object with defaults, including three keyboard emulation
 * sequences of six key events each, so a new instance serializes without null children. The device
 * name and class id come from constants and cannot be changed through their setters. The remaining
 * values can be assigned freely or replaced by deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RenmeVan.Data.GarmeVanConfiguration.Plugin;
using RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes;
using System;
using System.Collections.Generic;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class IsoMagTekData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Name = "Credit Card: ISO/MagTek/etc.";
        [JsonIgnore]
        public const String Clsid = "dbbdad62-8c09-45f3-b189-9777ec1c8e47";

        /// <summary>
        /// Reported kind of device; JsonIgnore keeps it out of the output, and with no setter it
        /// cannot be read back in.
        /// </summary>
        [JsonIgnore]
        public String type
        {
            get
            {
                return "CreditCard";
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
            get
            {
                return Name;
            }
            set {}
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

        /// <summary>
        /// Keys without the "@" prefix, like this one, become child elements rather than attributes
        /// in the XML form.
        /// </summary>
        [JsonProperty("reader-com-port")]
        public Int32 readercomport
        {
            get;
            set;
        }

        [JsonProperty("com-port-config")]
        public ComPortConfigData comportconfig
        {
            get;
            set;
        }

        [JsonProperty("magnetic-card-reader")]
        public MagneticCardReaderData magneticcardreader
        {
            get;
            set;
        }

        [JsonProperty("enable-manual-input")]
        public Boolean enablemanualinput
        {
            get;
            set;
        }

        [JsonProperty("min-amount")]
        public double minamount
        {
            get;
            set;
        }

        [JsonProperty("max-amount")]
        public double maxamount
        {
            get;
            set;
        }

        [JsonProperty("active-gateway")]
        public String activegateway
        {
            get;
            set;
        }

        [JsonProperty("amount-increment")]
        public double amountincrement
        {
            get;
            set;
        }

        [JsonProperty("processing-fee")]
        public EnableAttributeStringContentData processingfee
        {
            get;
            set;
        }

        [JsonProperty("email-receipt")]
        public EmailReceiptData emailreceipt
        {
            get;
            set;
        }

        [JsonProperty("reader-emulation-keyboard")]
        public ReaderEmulationKeyboardData readeremulationkeyboard
        {
            get;
            set;
        }

        /// <summary>
        /// With DefaultValueHandling.Ignore a null dictionary is left out of the output; since no
        /// name is given, the key is the member name "gateway", and the named converter reads and
        /// writes it.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(CCGatewayConverter))] 
        public Dictionary<String, Gateway> gateway
        {
            get;
            set;
        }

        /// <summary>
        /// Keyboard emulation settings: a language value plus an array of key sequences, each a
        /// list of key press and release events.
        /// </summary>
        public class ReaderEmulationKeyboardData
        {
            public ReaderEmulationKeyboardData()
            {
                keyboardlanguage = 1033;
                // Exactly three sequences are created, each with index equal to its array position
                // (0, 1, 2); this array length fixes how many sequences a new instance serializes.
                keysequence = new KeysequenceData[3];
                for (int i = 0; i < 3; ++i)
                {
                    keysequence[i] = new KeysequenceData();
                    keysequence[i].index = i;
                    // Each call builds a fresh KeyData array, so the three sequences share no
                    // objects and editing one leaves the others untouched.
                    FillDefaultKeys(keysequence[i]);

                }
            }

            /// <summary>
            /// Replaces data.key with six events in press/release pairs: for each of the three key
            /// codes the pressed=true event comes first and the pressed=false event follows, giving
            /// down, up, down, up, down, up. Across the three sequences this makes 18 KeyData
            /// objects.
            /// </summary>
            private void FillDefaultKeys(KeysequenceData data)
            {
                /* Following code should initialize all keys with the default sequence.
                 * <key pressed="true" vkcode="116"/> (F5)
                 * <key pressed="false" vkcode="116"/> (F5)
                 * <key pressed="true" vkcode="17"/>(Ctrl)
                 * <key pressed="false" vkcode="17"/>(Ctrl)
                 * <key pressed="true" vkcode="81"/> (Q)
                 * <key pressed="false" vkcode="81"/> (Q)
                */
                data.key = new KeyData[6];
                data.key[0] = new KeyData();
                data.key[0].pressed = true;
                data.key[0].vkcode = 116;
                data.key[1] = new KeyData();
                data.key[1].pressed = false;
                data.key[1].vkcode = 116;

                data.key[2] = new KeyData();
                data.key[2].pressed = true;
                data.key[2].vkcode = 17;
                data.key[3] = new KeyData();
                data.key[3].pressed = false;
                data.key[3].vkcode = 17;

                data.key[4] = new KeyData();
                data.key[4].pressed = true;
                data.key[4].vkcode = 81;
                data.key[5] = new KeyData();
                data.key[5].pressed = false;
                data.key[5].vkcode = 81;
            }

            [JsonProperty("@keyboardlanguage")]
            public Int32 keyboardlanguage
            {
                get;
                set;
            }

            /// <summary>
            /// A bare JsonProperty keeps the member name as the key, so renaming this property
            /// changes the serialized key "keysequence"; the same holds for key, merchant and the
            /// other unnamed properties.
            /// </summary>
            [JsonProperty]
            public KeysequenceData[] keysequence
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One ordered key sequence: index identifies it, and key holds the events in the order
        /// they are listed.
        /// </summary>
        public class KeysequenceData
        {
            [JsonProperty("@index")]
            public Int32 index
            {
                get;
                set;
            }

            [JsonProperty]
            public KeyData[] key
            {
                get;
                set;
            }
        }

        /// <summary>
        /// A single key event: the virtual key code, and whether it is a press (true) or a release
        /// (false).
        /// </summary>
        public class KeyData
        {
            [JsonProperty("@vkcode")]
            public Int32 vkcode
            {
                get;
                set;
            }

            [JsonProperty("@pressed")]
            public Boolean pressed
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Receipt e-mail settings; with no constructor, merchant and emailaddress start as null
        /// and enabled as false.
        /// </summary>
        public class EmailReceiptData
        {
            [JsonProperty("@enabled")]
            public Boolean enabled
            {
                get;
                set;
            }

            [JsonProperty]
            public String merchant
            {
                get;
                set;
            }

            [JsonProperty("email-address")]
            public String emailaddress
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public IsoMagTekData()
        {
            // Every nested object is created here, so serializing a new instance writes complete
            // child nodes instead of nulls.
            comportconfig = new ComPortConfigData();
            magneticcardreader = new MagneticCardReaderData();
            processingfee = new EnableAttributeStringContentData();
            emailreceipt = new EmailReceiptData();
            enablemanualinput = true;
            minamount = 1.0;
            maxamount = 10.0;
            activegateway = "23bc2233-b1ed-49b5-8bf7-c70a193a00db";
            amountincrement = 0.25;
            // Unlike the amounts above, which are doubles, the fee default is a string stored in
            // the text property of processingfee, which must already exist (it is created a few
            // lines above).
            processingfee.text = "0.35";
            readeremulationkeyboard = new ReaderEmulationKeyboardData();
            // Initial gateways come from Gateway.Default; if that value is null, the Ignore
            // setting on the property leaves gateway out of the output.
            gateway = Gateway.Default;
        }

        /// <summary>
        /// Reader settings held as three boolean attributes plus a number stored as element text
        /// under "#text".
        /// </summary>
        [JsonObject]
        public class MagneticCardReaderData
        {
            /// <summary>
            /// Lets code assign a plain integer where this type is expected: for example, assigning
            /// 2 yields an instance with text 2 and enabled, iccreader and rfidreader all false.
            /// </summary>
            public static implicit operator MagneticCardReaderData(Int32 value)
            {
                return new MagneticCardReaderData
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

            [JsonProperty("@icc-reader")]
            public Boolean iccreader
            {
                get;
                set;
            }

            [JsonProperty("@rfid-reader")]
            public Boolean rfidreader
            {
                get;
                set;
            }

            [JsonProperty("#text")]
            public Int32 text
            {
                get;
                set;
            }
        }

        [JsonObject]
        public class ComPortConfigData
        {
            /// <summary>
            /// Sets only text; the object initializer runs after the constructor, so dt keeps its
            /// "bin.base64" default.
            /// </summary>
            public static implicit operator ComPortConfigData(String value)
            {
                return new ComPortConfigData
                {
                    text = value
                };
            }

            /// <summary>
            /// Presets the encoding marker and a base64 text; any replacement text that is not
            /// base64 would contradict the "bin.base64" marker written beside it.
            /// </summary>
            public ComPortConfigData()
            {
                dt = "bin.base64";
                text = "HAAAAIAlAAAQEAAAAAAAAAAACAAAAAAAAAAAAA==";
            }
            [JsonProperty("@dt:dt")]
            public String dt
            {
                get;
                set;
            }

            [JsonProperty("#text")]
            public String text
            {
                get;
                set;
            }
        }
    }
}
