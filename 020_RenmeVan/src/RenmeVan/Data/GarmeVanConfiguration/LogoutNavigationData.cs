/*
 * Logout settings whose url is stored as a SafeUrl and exposed to JSON as a plain string under
 * "url".
 */
using Newtonsoft.Json;

using RenmeVan.Data.DefaultParts;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class LogoutNavigationData
    {
        public const string DefaultUrl = @"file://$(GarmeVanPath)\HTML\Logout\Logout.html";

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty()]
        public string url
        {
            // Reads go through SafeUrl, so replacing SafeUrl directly changes the serialized
            // "url"; a null SafeUrl serializes as null.
            get { return SafeUrl == null ? null : SafeUrl.ToString(); }
            // Every assignment builds a new SafeUrl, including during deserialization.
            set { SafeUrl = new SafeUrl(value); }
        }

        [JsonProperty("delete-cookies")]
        public bool deletecookies { get; set; }

        [JsonProperty("clear-cache")]
        public ClearCacheData clearcache { get; set; }

        [JsonProperty("delete-certificates")]
        public bool deletecertificates { get; set; }

        [JsonIgnore]
        public SafeUrl SafeUrl { get; set; }

        public LogoutNavigationData()
        {
            enabled = false;
            // The default is assigned through url rather than SafeUrl, so it is wrapped the same
            // way as a loaded value.
            url = DefaultUrl;
            deletecookies = true;
            deletecertificates = false;
            clearcache = new ClearCacheData();
        }
    }
}
