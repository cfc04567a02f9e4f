/*
 * Holds a plugin's settings: channel switches (s2s, phone, SMS, internal, video), provider entries
 * with the active one's name, zones and visualization data. The constructor registers a SIP and a
 * SkypeKit provider in providers.provider and makes SkypeKit active. It then builds three root
 * zones at standard rate, one each for outgoing phone, outgoing user and SMS, each with the single
 * address "*". The sipprovidersettings and skypekitprovidersettings views read and replace entries
 * in that same dictionary, so they rely on both keys staying present.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SitePhonePluginData : ComponentData
    {
        public const string Clsid = "0a340eb7-1bf6-450c-b6cf-a578d55839be";

        public SitePhonePluginData()
        {
            this.name = "SitePhone";
            this.enabled = false;
            this.zones = new ZonesData();
            this.visualization = new VisualizationData();
            this.s2senabled = true;
            this.phoneenabled = true;
            this.smsenabled = true;
            this.internalenabled = false;
            this.videoenabled = false;
            this.providers = new ProvidersData();
            // Added through the provider getter, so the fix-ups in the ProvidersData setter do not
            // run here; Add throws if the key already exists.
            this.providers.provider.Add(SipProviderData.Name, new SipProviderData());
            this.providers.provider.Add(SkypeKitProviderData.Name, new SkypeKitProviderData());
            // Stores the name the SkypeKit entry reports, read back from the dictionary just
            // filled.
            this.activeprovider = providers.provider[SkypeKitProviderData.Name].name;
            this.zones = new ZonesData();
            // Three fixed slots, each filled below with a one-element address array holding "*".
            this.zones.zone = new ZoneData[3];
            this.zones.zone[0] = new ZoneData();
            this.zones.zone[0].category = (int)ZoneData.ZoneCategory.Root;
            this.zones.zone[0].usagetype = (int)ZoneData.UsageType.OutgoingPhone;
            this.zones.zone[0].ratetype = (int)ZoneData.RateType.Standard;
            this.zones.zone[0].address = new AddressData[1];
            this.zones.zone[0].address[0] = new AddressData() { text = "*" };
            this.zones.zone[1] = new ZoneData();
            this.zones.zone[1].category = (int)ZoneData.ZoneCategory.Root;
            this.zones.zone[1].usagetype = (int)ZoneData.UsageType.OutgoingUser;
            this.zones.zone[1].ratetype = (int)ZoneData.RateType.Standard;
            this.zones.zone[1].address = new AddressData[1];
            this.zones.zone[1].address[0] = new AddressData() { text = "*" };
            this.zones.zone[2] = new ZoneData();
            this.zones.zone[2].category = (int)ZoneData.ZoneCategory.Root;
            this.zones.zone[2].usagetype = (int)ZoneData.UsageType.SMS;
            this.zones.zone[2].ratetype = (int)ZoneData.RateType.Standard;
            this.zones.zone[2].address = new AddressData[1];
            this.zones.zone[2].address[0] = new AddressData() { text = "*" };
            showSkypeWarning = false;
        }

        [JsonProperty("@name")]
        public override string name { get; set; }
        
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        public override string clsid
        {
            get { return SitePhonePluginData.Clsid; }
            set { }
        }
        
        [JsonProperty("active-provider")]
        public string activeprovider { get; set; }
        
        [JsonProperty]
        public ProvidersData providers { get; set; }

        [JsonProperty("s2s-enabled")]
        public bool s2senabled { get; set; }

        [JsonProperty("phone-enabled")]
        public bool phoneenabled { get; set; }

        [JsonProperty("sms-enabled")]
        public bool smsenabled { get; set; }

        [JsonProperty("internal-enabled")]
        public bool internalenabled { get; set; }

        [JsonProperty("video-enabled")]
        public bool videoenabled { get; set; }

        [JsonProperty]
        public ZonesData zones { get; set; }

        [JsonProperty]
        public VisualizationData visualization { get; set; }
        
        /// <summary>
        /// Typed view of the SIP entry. The getter throws KeyNotFoundException if the key is gone
        /// and InvalidCastException if another ProviderData type sits under it. The setter adds or
        /// replaces the entry.
        /// </summary>
        [JsonIgnore]
        public SipProviderData sipprovidersettings
        {
            get { 
                return (SipProviderData)providers.provider[SipProviderData.Name]; 
            }
            set { providers.provider[SipProviderData.Name] = value; }
        }
        
        /// <summary>
        /// Same view and failure cases for the SkypeKit entry.
        /// </summary>
        [JsonIgnore]
        public SkypeKitProviderData skypekitprovidersettings
        {
            get { 
                return (SkypeKitProviderData)providers.provider[SkypeKitProviderData.Name]; }
            set { providers.provider[SkypeKitProviderData.Name] = value; }
        }

        /// <summary>
        /// Kept out of JSON, so every new or loaded instance starts with false.
        /// </summary>
        [JsonIgnore]
        public bool showSkypeWarning { get; set; }
    }
}
