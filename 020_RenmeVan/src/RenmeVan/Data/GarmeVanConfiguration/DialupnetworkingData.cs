using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class DialupnetworkingData
    {
        public DialupnetworkingData()
        {
            enabled = false;
            user = "";
            pass = new OptionalEncryptedPasswordString();
            // Stored in seconds: 300 seconds is 5 minutes in IdleTimeMinutes.
            idletime = 300;
            connectondemand = false;
            connection = "";
            checkintranet = false;
            watchrasstats = false;
            disablenetlogon = false;
            maxretries = 3;
            connectonscripturl = true;
        }
        
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty]
        public string user { get; set; }

        [JsonProperty]
        public OptionalEncryptedPasswordString pass { get; set; }

        [JsonProperty]
        public int idletime { get; set; }

        [JsonIgnore]
        [CustomRequired] //require something on 0...
        public int IdleTimeMinutes { get { return idletime / 60; } set { idletime = value * 60; } }

        [JsonProperty("connect-on-demand")]
        public bool connectondemand { get; set; }

        //not editable by wizard, but we save it anyway
        [JsonProperty]
        public string connection { get; set; }

        [JsonProperty("check-intranet")]
        public bool checkintranet { get; set; }

        //not editable by wizard, but we save it anyway
        [JsonProperty("watch-ras-stats")]
        public bool watchrasstats { get; set; }

        [JsonProperty("disable-net-logon")]
        public bool disablenetlogon { get; set; }

        [JsonProperty("max-retries")]
        public int maxretries { get; set; }

        //check, since the other paramers (checkintranet, connectondemand, maxretries, idletime)
        //will be not used (ignored) if url is listed in captive portal url zone list
        //specific url lists in download-dialog manager do not include this option because they
        //can be used without internet enabled (no errormessage)
        //this is not related to the captive portal options (disableinternetaccess, allowcustompageonallsites, ...)
        [JsonProperty("connect-on-script-url")]
        public bool connectonscripturl { get; set; }
    }
}
