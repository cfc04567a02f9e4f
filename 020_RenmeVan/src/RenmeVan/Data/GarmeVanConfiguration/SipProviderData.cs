/*
 * Holds SIP provider settings for JSON, with a fixed "@name" of "SIP" that the provider list
 * converter uses to choose this type. The credential travels in JSON as hash and is backed by two
 * EncryptedPasswordString fields. password1 and password2 expose the Value of these fields for
 * editing; both must be present, and password2 must equal password1. Setting hash writes the same
 * value into both fields, so a loaded provider starts with matching passwords.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SipProviderData : ProviderData
    {
        public const string Name = "SIP";

        public SipProviderData()
        {
            // Empty default
            gateway = "";
            realm = "";
            user = "";
            // Assigning an EncryptedPasswordString to the string property hash relies on implicit
            // conversions in both directions between the two types.
            hash = new EncryptedPasswordString();
            authname = "";
            displayname = "";
            stunserver = "";
            // 5060 is the standard SIP port.
            port = 5060;
            transport = 1;
            conntested = false;
            echotail = 0;
            denoiserenabled = false;
            dereverberenabled = false;
        }
        
        [JsonProperty("@name")]
        public override string name
        {
            get { return SipProviderData.Name; }
        }
        
        [JsonProperty]
        [CustomRequired(ErrorMessage = "1206")] 
        public string gateway { get; set; }

        [JsonProperty]
        public string realm { get; set; }

        [JsonProperty]
        [CustomRequired(ErrorMessage = "22317")] 
        public string user { get; set; }

        [JsonProperty]
        public string hash {
            get { return _hash1; }
            // Both fields take the same value, so the compare rule on password2 holds until one of
            // the passwords is edited.
            set {
                _hash1 = value;
                _hash2 = value;
            }
        }

        [JsonIgnore]
        public EncryptedPasswordString _hash1 { get; set; }
        [JsonIgnore]
        public EncryptedPasswordString _hash2 { get; set; }

        [JsonIgnore]
        [CustomRequired(ErrorMessage = "22326")] 
        public string password1 { 
            get { return _hash1.Value; }
            set { _hash1.Value = value; }
        }

        [CustomRequired(ErrorMessage = "22326")]
        [CustomCompare("password1")]
        [JsonIgnore]
        public string password2 {
            get { return _hash2.Value; }
            set { _hash2.Value = value; }
        }

        [JsonProperty("auth-name")]
        public string authname { get; set; }

        [JsonProperty("display-dame")]
        public string displayname { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned or read from JSON;
        /// the same holds for incomingaddress.
        /// </summary>
        [JsonProperty("outbound-proxy")]
        public string outboundproxy { get; set; }

        [JsonProperty("stun-server")]
        public string stunserver { get; set; }

        [JsonProperty]
        public int port { get; set; }

        [JsonProperty]
        public int transport { get; set; }

        [JsonProperty("incoming-address")]
        public string incomingaddress { get; set; }

        [JsonProperty("conn-tested")]
        public bool conntested { get; set; }
        
        [JsonProperty("echo-tail")]
        public int echotail { get; set; }
        
        [JsonProperty("agc-enabled")]
        public bool agcenabled { get; set; }
        
        [JsonProperty("denoiser-enabled")]
        public bool denoiserenabled { get; set; }
        
        [JsonProperty("dereverber-enabled")]
        public bool dereverberenabled { get; set; }
    }
}
