/*
 * Holds proxy endpoints for http, https, ftp and socks. The proxy reports itself enabled only when
 * the stored flag is set and a usable endpoint exists.
 */
using System;
using System.Web;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class EndpointData
    {
        [JsonProperty("@address")]
        public string address { get; set; }

        [JsonProperty("@port")]
        public Int32 port { get; set; }

        [JsonIgnore]
        public bool IsActive
        {
            // An endpoint counts when its address is non-empty and its port is not negative. The
            // socks default port 0 passes, so that endpoint only needs an address.
            get { return (!String.IsNullOrEmpty(address) && port >= 0); }
        }
    }

    public class ProxyData : EnableAttributeData
    {
        public ProxyData()
        {
            enabled = false;
            usehttpforall = false;
            http = new EndpointData() {
                address = "",
                port = 80
            };
            https = new EndpointData() {
                address = "",
                port = 443
            };
            ftp = new EndpointData() {
                address = "",
                port = 21
            };
            socks = new EndpointData() {
                address = "",
                port = 0
            };
        }

        [JsonProperty("@enabled")]
        public override bool enabled
        {
            get
            {
                // With usehttpforall set, only the http endpoint matters; otherwise any one active
                // endpoint keeps the flag. Example: stored true, usehttpforall true and an http
                // address of "" give false. Serialization reads this getter, so such a setup is
                // written as disabled.
                if (base.enabled)
                {
                    if (usehttpforall && !http.IsActive)
                    {
                        return false;
                    }
                    else
                    if (!usehttpforall && !http.IsActive && !https.IsActive && !ftp.IsActive && !socks.IsActive)
                    {
                        return false;
                    }
                }
                return base.enabled;
            }
            set
            {
                base.enabled = value;
            }
        }

        [JsonProperty("@usehttpforall")]
        public bool usehttpforall { get; set; }

        [JsonProperty("http")]
        public EndpointData http { get; set; }

        [JsonProperty("https")]
        public EndpointData https { get; set; }

        [JsonProperty("ftp")]
        public EndpointData ftp { get; set; }

        [JsonProperty("socks")]
        public EndpointData socks { get; set; }
    }
}
