/*
 * Supplies the building blocks of plugin settings: addresses with an optional country, avatar
 * paths, provider entries keyed by name, and services with a derived call mode. It also covers a
 * country list read from an XML file. The country list is loaded with XmlSerializer, so its
 * classes carry Xml attributes, while the other classes are mapped for Json.NET. Country display
 * names come from StringTable.Instance via each entry's string id. ProvidersData adjusts its
 * dictionary on every assignment, so a loaded configuration always gets a SkypeKit entry.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web.Mvc;
using RenmeVan.Validation;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.IO;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class AddressData
    {
        /// <summary>
        /// Nullable, so an unset country id is left out of the JSON output.
        /// </summary>
        [JsonProperty("@country-id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [XmlAttribute("country-id")]
        public int? countryid { get; set; }

        [JsonProperty("#text")]
        [XmlText]
        [CustomRegularExpression(@"^[^(<|>)]*$")]
        [CustomRequired]
        public string text { get; set; }

        /// <summary>
        /// Second view of text under phone-style validation, so one stored value can be checked as
        /// a number where needed while text keeps its own character check.
        /// </summary>
        [JsonIgnore]
        [CustomRegularExpression(@"(\+)?(\*|[0-9])+")]
        [CustomRequired]
        public string phonetext
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Lets a plain string stand where an AddressData is expected; the result has only text set
        /// and no country id.
        /// </summary>
        public static implicit operator AddressData(string value)
        {
            return new AddressData { text = value };
        }
    }

    /// <summary>
    /// dynamic starts false, and alternativepath is left out of JSON while null.
    /// </summary>
    public class AvatarData
    {
        public AvatarData()
        {
            dynamic = false;
        }

        [JsonProperty("@dynamic")]
        public bool dynamic { get; set; }

        [JsonProperty("default-path")]
        public string defaultpath { get; set; }

        [JsonProperty("alternative-path", DefaultValueHandling=DefaultValueHandling.Ignore)]
        public string alternativepath { get; set; }
    }

    public class CountryListLoader
    {
        /// <summary>
        /// Deserializes the whole file at Path into CountriesData; a missing file or malformed XML
        /// throws from StreamReader or XmlSerializer.
        /// </summary>
        public static CountriesData LoadFile(string Path)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(CountriesData));
            TextReader reader = new StreamReader(Path);
            object obj;
            obj = deserializer.Deserialize(reader);
            CountriesData countries;
            countries = (CountriesData)obj;
            reader.Close();

            return countries;
        }
    }

    [Serializable()]
    [XmlRoot("countries")]
    public class CountriesData
    {
        public CountriesData()
        {
            countries = new List<CountryData>();
        }

        [XmlElement("country")]
        public List<CountryData> countries { get; set; }

        /// <summary>
        /// A null id counts as 0, and the first entry with that id is used. An unknown id gives an
        /// empty string, otherwise the localized name from StringTable.Instance.
        /// </summary>
        public string getCountryName(int? countryid)
        {
            countryid = countryid ?? 0;

            var c = countries.Find(item => item.countryid == countryid);
            if (c == null)
            {
                return "";
            }
            else
            {
                return StringTable.Instance[c.stringid];
            }
        }

        /// <summary>
        /// Null and 0 both return an empty string before any search. For an entry whose code is
        /// "49" the result is "(49) ", with a trailing space for prefixing.
        /// </summary>
        public string getCode(int? countryid)
        {
            countryid = countryid ?? 0;

            if (countryid == 0)
                return "";

            var c = countries.Find(item => item.countryid == countryid);
            if (c == null)
            {
                return "";
            }
            else
            {
                return "(" + c.code + ") ";
            }
        }

        /// <summary>
        /// Keeps the first entry in front and sorts the rest by name (localized text plus code)
        /// using culture-aware comparison. The list needs at least one entry; countries[0] on an
        /// empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public void SortByName()
        {
            // Copies the four stored fields so the entry can be reinserted at index 0 after the
            // sort.
            CountryData MainCountry = new CountryData(countries[0]);
            countries.RemoveAt(0);

            countries.Sort(
                delegate(CountryData x, CountryData y)
                {
                    return x.name.CompareTo(y.name);
                }
            );

            countries.Insert(0, MainCountry);
        }
    }
    public class CountryData
    {
        public CountryData()
        {

        }

        public CountryData(CountryData item)
        {
            this.countryid = item.countryid;
            this.code = item.code;
            this.stringid = item.stringid;
            this.ismain = item.ismain;
        }

        [XmlAttribute("country-id")]
        public int countryid { get; set; }

        [XmlAttribute("code")]
        public string code { get; set; }

        [XmlAttribute("string-id")]
        public int stringid { get; set; }

        [XmlAttribute("is-main")]
        public bool ismain { get; set; }

        /// <summary>
        /// Computed on each read from StringTable.Instance and code; not stored, and skipped by
        /// XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public string name
        {
            get
            {
                return StringTable.Instance[stringid] + " " + code;
            }
        }
    }

    public class ProvidersData
    {
        public ProvidersData()
        {
            _provider = new Dictionary<string,ProviderData>();
        }

        [JsonProperty]
        [JsonConverter(typeof(SitePhoneProviderConverter))]
        public Dictionary<string, ProviderData> provider
        {
            get
            {
                return _provider;
            }
            // Each assignment adds a default entry if the "SkypeKit" key is missing and removes
            // any "Skype" entry. This includes the one Json.NET makes after
            // SitePhoneProviderConverter reads the dictionary. The value must not be null, since
            // ContainsKey is called on it.
            set
            {
                _provider = value;

                if (!_provider.ContainsKey("SkypeKit"))
                    _provider.Add("SkypeKit", new SkypeKitProviderData());
                if (_provider.ContainsKey("Skype"))
                    _provider.Remove("Skype");
            }
        }

        /// <summary>
        /// Public but ignored by Json.NET; changes made through it or through the provider getter
        /// skip the setter's fix-ups.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, ProviderData> _provider { get; set; }
    }

    public class ServiceData
    {
        /// <summary>
        /// Filled on first read of ServiceID and never serialized.
        /// </summary>
        [JsonIgnore]
        private string sid = "";

        public ServiceData()
        {
            name = "";
            address = "";
            countryid = 0;
            // The VoIP branch of the mode setter does nothing, so countryid stays 0.
            mode = ServiceMode.VoIP;
        }

        [CustomRequired]
        [JsonProperty("@name")]
        public string name { get; set; }

        [CustomRequired]
        [JsonProperty("@address")]
        public string address { get; set; }

        [JsonProperty("@country-id")]
        public int countryid { get; set; }

        /// <summary>
        /// A number to call, or an address of the web.
        /// </summary>
        public enum ServiceMode
        {
            VoIP = 0,
            Web = 1
        }

        /// <summary>
        /// Not stored: VoIP when the address is empty or reads as a number with an optional leading
        /// plus, otherwise Web.
        /// </summary>
        [JsonIgnore]
        public ServiceMode mode
        {
            get
            {
                if (address != "")
                {
                    ulong val;

                    // For example, "+4912345" and "4912345" give VoIP, and "user.name" gives Web.
                    if ((address.StartsWith("+") && ulong.TryParse(address.Substring(1), out val)) || ulong.TryParse(address, out val))
                        return ServiceMode.VoIP;
                    else
                        return ServiceMode.Web;
                }
                else
                {
                    return ServiceMode.VoIP;
                }
            }
            // Setting Web clears the country id, since a non-numeric address has no country;
            // setting VoIP changes nothing.
            set
            {
                switch (value)
                {
                    case ServiceMode.VoIP:
                        break;
                    case ServiceMode.Web:
                        countryid = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a GUID string on first read and returns the same one afterwards for this
        /// instance. It is not saved, so a reloaded service gets a different ID.
        /// </summary>
        [JsonIgnore]
        public string ServiceID
        {
            get
            {
                if (sid == "")
                    sid = System.Guid.NewGuid().ToString();
                return sid;
            }
        }

        private string ConvertNumber(string input)
        {
            return "";
        }
    }

    public abstract class ProviderData
    {
        [JsonProperty("@name")]
        public abstract string name { get; }
    }

    /// <summary>
    /// Provider entry whose name is fixed at construction. Its settings are an untyped JObject that
    /// is excluded from this class's own JSON mapping.
    /// </summary>
    public class GenericProviderData : ProviderData, ICustomConfigurationNode
    {
        public GenericProviderData(string name)
        {
            _name = name;
        }

        private string _name;

        [JsonProperty("@name")]
        public override string name
        {
            get { return _name; }
        }

        [JsonIgnore]
        public JObject config { get; set; }
    }
}
