/*
 * Holds SkypeKit provider settings with a fixed "@name" of "SkypeKit". The layout matches the SIP
 * provider, except that there is no realm or incoming address and port defaults to 0. username is
 * an editor alias of user that carries the required rule without changing the JSON key "user". As
 * with SIP, hash fills both password fields, and password1 and password2 must be present and
 * equal.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SkypeKitProviderData : ProviderData
    {
        public const string Name = "SkypeKit";

        public SkypeKitProviderData()
        {
            // The gateway starts filled, so its required rule passes for a new provider.
            gateway = "http://www.skype.com";
            user = "";
            // Goes through the string-typed hash setter, which fills both _hash1 and _hash2 via
            // implicit conversions.
            hash = new EncryptedPasswordString();
            authname = "";
            displayname = "";
            stunserver = "";
            port = 0;
            transport = 1;
            conntested = false;
            echotail = 0;
            agcenabled = false;
            denoiserenabled = false;
            dereverberenabled = false;
        }

        [JsonProperty("@name")]
        public override string name
        {
            get { return SkypeKitProviderData.Name; }
        }
        
        [JsonProperty]
        [CustomRequired(ErrorMessage = "1206")] 
        public string gateway { get; set; }

        [JsonProperty]
        public string user { get; set; }

        [CustomRequired(ErrorMessage = "1103")]
        [JsonIgnore]
        public string username {
            get { return user; }
            set { user = value; }
        }

        [JsonProperty]
        public string hash {
            get { return _hash1; }
            // One value goes into both fields, which keeps password1 and password2 equal until one
            // of them is edited.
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
        [CustomRequired(ErrorMessage = "1103")] 
        public string password1 { 
            get { return _hash1.Value; }
            set { _hash1.Value = value; }
        }

        [CustomRequired(ErrorMessage = "1103")] 
        [JsonIgnore]
        [CustomCompare("password1")]
        public string password2 {
            get { return _hash2.Value; }
            set { _hash2.Value = value; }
        }

        [JsonProperty("auth-name")]
        public string authname { get; set; }

        [JsonProperty("display-dame")]
        public string displayname { get; set; }

        [JsonProperty("outbound-proxy")]
        public string outboundproxy { get; set; }

        [JsonProperty("stun-server")]
        public string stunserver { get; set; }

        [JsonProperty]
        public int port { get; set; }

        [JsonProperty]
        public int transport { get; set; }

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
