/*
 * Holds the stored settings of one smart-card cash device, mapped to JSON by Json.NET attributes.
 * A new instance starts with fixed flags and with ten codes and keys, each a fresh random hex
 * string from a cryptographic generator. Json.NET builds the object through this constructor, so
 * any values present in the input then overwrite those random defaults. The nested
 * CurrencyConversionData holds an on/off flag and a list of CurrencyData entries, each pairing a
 * name with a number.
 */
#region Using Directives

using System;
using System.Security.Cryptography;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class Acos1Data : SiteCashDeviceData, ISiteCashDevice
    {
        /// <summary>
        /// Fixed class id. The clsid property returns it for every instance and ignores
        /// assignments.
        /// </summary>
        [JsonIgnore]
        public const string Clsid = "65937163-4d13-4c0d-9951-4b961538be55";

        [JsonIgnore]
        public string type
        {
            get { return "SmartCard"; }
        }
 
        /// <summary>
        /// Per-instance generator used by RandomFill. As a field initializer it is created before
        /// the constructor body runs, which is what lets the constructor call RandomFill. Json.NET
        /// by default serializes only public members, so this private field is never written out.
        /// </summary>
        RandomNumberGenerator random = RandomNumberGenerator.Create();

        public Acos1Data()
        {
            name = "Smart Card: ACOS1";
            initialized = false;
            masterguid = "00000000-0000-0000-0000-000000000000";
            allowcredit = false;
            usestartpage = true;
            // Each of the ten codes and keys calls RandomFill on its own, so each gets its own 8
            // random bytes and no value is copied from another.
            appcode1 = RandomFill(8);
            appcode2 = RandomFill(8);
            appcode3 = RandomFill(8);
            appcode4 = RandomFill(8);
            appcode5 = RandomFill(8);
            cardkey = RandomFill(8);
            certifykey = RandomFill(8);
            creditkey = RandomFill(8);
            debitkey = RandomFill(8);
            terminalkey = RandomFill(8);
            issuercode = null;
            currencyconversion = new CurrencyConversionData();
        }

        [JsonProperty("@save-mode")]
        public override string savemode { get; set; }

        [JsonProperty("@name")]
        public override string name { get; set; }

        [JsonProperty("@clsid")]
        public override string clsid {
            get { return Clsid; }
            set { }
		}		

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty]
        public bool initialized { get; set; }

        [JsonProperty("master-guid")]
        public string masterguid { get; set; }

        [JsonProperty("allow-credit")]
        public bool allowcredit { get; set; }

        [JsonProperty("use-startpage")]
        public bool usestartpage { get; set; }

        [JsonProperty("app-code-1")]
        public string appcode1 { get; set; }

        [JsonProperty("app-code-2")]
        public string appcode2 { get; set; }

        [JsonProperty("app-code-3")]
        public string appcode3 { get; set; }

        [JsonProperty("app-code-4")]
        public string appcode4 { get; set; }

        [JsonProperty("app-code-5")]
        public string appcode5 { get; set; }

        [JsonProperty("card-key")]
        public string cardkey { get; set; }

        [JsonProperty("certify-key")]
        public string certifykey { get; set; }

        [JsonProperty("credit-key")]
        public string creditkey { get; set; }

        [JsonProperty("debit-key")]
        public string debitkey { get; set; }

        [JsonProperty("terminal-key")]
        public string terminalkey { get; set; }

        /// <summary>
        /// IgnoreAndPopulate leaves a null issuer code out when writing. When the input lacks
        /// 'issuer-code', Json.NET sets it to null, which matches the constructor.
        /// </summary>
        [JsonProperty("issuer-code", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string issuercode { get; set; }

        [JsonProperty("currency-conversion")]
        public CurrencyConversionData currencyconversion { get; set; }

        /// <summary>
        /// Each byte is written with "x2" as two hex digits, so eight bytes always yield 16 hex
        /// characters.
        /// </summary>
        private string RandomFill(int length)
        {
            var data = new byte[length];
            random.GetBytes(data);
            string hexString = String.Join("", Array.ConvertAll<byte, String>(data, item => item.ToString("x2")));
          
            return hexString;
        }

        /// <summary>
        /// Rate table for the device. The constructor fills twelve name/value pairs and leaves
        /// activate false. Stored JSON that carries 'currency' provides the list that is read back.
        /// </summary>
        public class CurrencyConversionData
        {
            public CurrencyConversionData()
            {
                activate = false;
                currency = new CurrencyData[] { new CurrencyData {name = "DEM", text = 1.95583 },
                                                new CurrencyData {name = "NLG", text = 2.20371 }, 
                                                new CurrencyData {name = "BEF", text = 40.3399 },
                                                new CurrencyData {name = "ATS", text = 13.7603 }, 
                                                new CurrencyData {name = "ITL", text = 1936.27 },
                                                new CurrencyData {name = "ESP", text = 166.386 }, 
                                                new CurrencyData {name = "IEP", text = 0.787564 },
                                                new CurrencyData {name = "FRF", text = 6.55957 }, 
                                                new CurrencyData {name = "PTE", text = 200.482 },
                                                new CurrencyData {name = "FIM", text = 5.94573 }, 
                                                new CurrencyData {name = "GRD", text = 340.75 },
                                                new CurrencyData {name = "LUF", text = 40.3399 } 
                                              };
            }
            
            [JsonProperty("@activate")]
            public bool activate { get; set; }

            [JsonProperty()]
            [JsonConverter(typeof(JsonArrayPropertyConverter))]
            public CurrencyData[] currency { get; set; }
        }

        [JsonObject]
        public class CurrencyData
        {
            [JsonProperty("@name")]
            public string name { get; set; }

            /// <summary>
            /// The '@' and '#text' names follow the form Json.NET's XML conversion uses for an
            /// element's attributes and text. Each entry therefore maps to an element with a name
            /// attribute and the number as its content.
            /// </summary>
            [JsonProperty("#text")]
            public double text { get; set; }

            /// <summary>
            /// Lets a bare number stand where a CurrencyData is expected. For example, CurrencyData
            /// c = 2.5 gives text 2.5 and a null name.
            /// </summary>
            public static implicit operator CurrencyData(double value)
            {
                return new CurrencyData() { text = value };
            }
        }
    }
}
