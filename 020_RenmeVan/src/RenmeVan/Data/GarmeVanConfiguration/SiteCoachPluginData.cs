/*
 * Holds a plugin's settings as Json.NET-mapped classes: category flags, a disabled time window,
 * text patterns with the page parts they are tested on, proxy and SOCKS connection data, and an
 * update source. Each class sets its defaults in its constructor, so a new settings tree has no
 * null children. Validation attributes tie fields to switches. For example, SOCKS server and port
 * are required only while enablesocks is true, and the SOCKS user only when socksauth is also
 * true.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// One flag per category. The constructor turns on generalforbidden, extremism, bpjs, drugs,
    /// anonymous and translationredirect, and leaves the other five off.
    /// </summary>
    public class BlockData
    {
        public BlockData()
        {
            this.generalforbidden = true;
            this.erotic = false;
            this.extremism = true;
            this.gambling = false;
            this.bpjs = true;
            this.chat = false;
            this.drugs = true;
            this.anonymous = true;
            this.email = false;
            this.translationredirect = true;
            this.kids = false;
        }

        [JsonProperty]
        public bool generalforbidden { get; set; }
        [JsonProperty]
        public bool erotic { get; set; }
        [JsonProperty]
        public bool extremism { get; set; }
        [JsonProperty]
        public bool gambling { get; set; }
        [JsonProperty]
        public bool bpjs { get; set; }
        [JsonProperty]
        public bool chat { get; set; }
        [JsonProperty]
        public bool drugs { get; set; }
        [JsonProperty]
        public bool anonymous { get; set; }
        [JsonProperty]
        public bool email { get; set; }
        [JsonProperty("translation-redirect")]
        public bool translationredirect { get; set; }
        [JsonProperty]
        public bool kids { get; set; }
    }

    /// <summary>
    /// Start and end are separate hour, minute and second ints with no range checks in this class.
    /// The default window runs from 22:00:00 to 04:00:00, so its start is later than its end, and
    /// it is off until enabled is set.
    /// </summary>
    public class DisabledTimeData
    {
        public DisabledTimeData()
        {
            enabled = false;
            this.starthour = 22;
            this.startminute = 0;
            this.startsecond = 0;
            this.endhour = 4;
            this.endminute = 0;
            this.endsecond = 0;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }
        [JsonProperty("start-hour")]
        public int starthour { get; set; }
        [JsonProperty("start-minute")]
        public int startminute { get; set; }
        [JsonProperty("start-second")]
        public int startsecond { get; set; }
        [JsonProperty("end-hour")]
        public int endhour { get; set; }
        [JsonProperty("end-minute")]
        public int endminute { get; set; }
        [JsonProperty("end-second")]
        public int endsecond { get; set; }
    }

    /// <summary>
    /// A required pattern string plus four flags naming where it is tested; by default it is tested
    /// against title and meta.
    /// </summary>
    public class PatternData
    {
        public PatternData()
        {
            pattern = "";
            allowrestrict = 0;
            body = false;
            title = true;
            meta = true;
            url = false;
        }

        [JsonProperty]
        [CustomRequired]
        public string pattern { get; set; }
        [JsonProperty("allow-restrict")]
        public int allowrestrict { get; set; }
        [JsonProperty]
        public bool body { get; set; }
        [JsonProperty]
        public bool title { get; set; }
        [JsonProperty]
        public bool meta { get; set; }
        [JsonProperty]
        public bool url { get; set; }

        /// <summary>
        /// Joins the set flags in the fixed order Body, Title, Meta, URL. The defaults give
        /// "Title,Meta", all four give "Body,Title,Meta,URL", and none gives an empty string.
        /// </summary>
        public string PropertiesToString()
        {
            List<string> props = new List<string>();
            if (body)
                props.Add("Body");
            if (title)
                props.Add("Title");
            if (meta)
                props.Add("Meta");
            if (url)
                props.Add("URL");
            return string.Join(",", props.ToArray());
        }
    }

    /// <summary>
    /// username is required only while enabled is true; password starts as a new
    /// OptionalEncryptedPasswordString.
    /// </summary>
    public class ProxyAuthenticationData
    {
        public ProxyAuthenticationData()
        {
            enabled = false;
            username = "";
            password = new OptionalEncryptedPasswordString();
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }
        [JsonProperty]
        [CustomRequiredIf("enabled", true)]
        public string username { get; set; }
        [JsonProperty]
        public OptionalEncryptedPasswordString password { get; set; }
    }

    /// <summary>
    /// Top-level settings under the fixed Clsid. The constructor fills every nested object and
    /// array, so none of them starts null.
    /// </summary>
    public class SiteCoachPluginData : ComponentData
    {
        public const string Clsid = "224a0aa6-0d86-48d5-874f-a308029209d0";

        public SiteCoachPluginData()
        {
            // Set default values for plugin setting fields
            this.name = "SiteCoach";
            this.enabled = false;
            this.internallist = true;
            this.denybydefault = false;
            this.update = true;
            this.updateurl = (PlainUrlData)"http://updates.example/sitecoach4/coachinfo.xml";
            this.clearcache = false;
            this.internalpatterns = true;
            this.nodeactivate = false;
            this.enablesocks = false;
            this.socksauth = false;
            // 1080 lies inside the 1–65535 range the socksport attributes require.
            this.socksport = 1080;
            this.socksserver = "";
            this.socksuser = "";
            this.sockspass = new OptionalEncryptedPasswordString();
            this.disabledtime = new DisabledTimeData();
            this.proxyauthentication = new ProxyAuthenticationData();
            this.pattern = new PatternData[] { };
            this.exclude = new string[] { };
            this.block = new BlockData();
        }

        [JsonProperty("@name")]
        public override string name { get; set; }
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        /// <summary>
        /// Reads always return Clsid, and assignments are discarded.
        /// </summary>
        public override string clsid
        {
            get
            {
                return Clsid;
            }
            set
            {
                
            }
        }

        [JsonProperty("internal-list")]
        public bool internallist { get; set; }
        [JsonProperty("deny-by-default")]
        public bool denybydefault { get; set; }
        [JsonProperty]
        public bool update { get; set; }
        [JsonProperty("update-url")]
        public PlainUrlData updateurl { get; set; }
        [JsonProperty("clear-cache")]
        public bool clearcache { get; set; }
        [JsonProperty("internal-patterns")]
        public bool internalpatterns { get; set; }
        [JsonProperty("no-deactivate")]
        public bool nodeactivate { get; set; }
        [JsonProperty("enable-socks")]
        public bool enablesocks { get; set; }
        [JsonProperty("socks-auth")]
        public bool socksauth { get; set; }
        /// <summary>
        /// Must lie in 1–65535, and is required only while enablesocks is true.
        /// </summary>
        [JsonProperty("socks-port")]
        [CustomRange(1, 65535, ErrorMessage = "12321")]
        [CustomRequiredIf("enablesocks", true)]
        public int socksport { get; set; }
        [JsonProperty("socks-server")]
        [CustomRequiredIf("enablesocks", true)]
        public string socksserver { get; set; }
        /// <summary>
        /// Required only when enablesocks and socksauth are both true; the two arrays pair each
        /// property name with the value it must have.
        /// </summary>
        [JsonProperty("socks-user")]
        [CustomRequiredIf(new[] { "enablesocks", "socksauth" }, new Object[] { true, true })]
        public string socksuser { get; set; }
        [JsonProperty("socks-pass")]
        public OptionalEncryptedPasswordString sockspass { get; set; }
        [JsonProperty("disabled-time")]
        public DisabledTimeData disabledtime { get; set; }
        [JsonProperty("proxy-authentication")]
        public ProxyAuthenticationData proxyauthentication { get; set; }
        /// <summary>
        /// pattern and exclude both start empty, pass through JsonArrayPropertyConverter, and are
        /// omitted from the output when null.
        /// </summary>
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public PatternData[] pattern { get; set; }
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string[] exclude { get; set; }
        [JsonProperty]
        public BlockData block { get; set; }
    }
}
