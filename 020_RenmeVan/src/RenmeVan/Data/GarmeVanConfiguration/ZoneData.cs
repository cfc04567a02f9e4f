/*
 * Describes a tariff zone for one usage type and maps it to JSON. A zone holds its category,
 * whether it is free, forbidden or charged, a fee and a rate in ten-thousandths, a literal name or
 * string-table id, addresses and nested zones. Editor properties convert fee and rate to
 * two-decimal strings, resolve the name, and keep hasfee in step with the rate type.
 * DefaultZoneLoader reads an XML default-zones file into DefaultZonesData, and toZoneData turns
 * each GlobalZoneData entry into a ZoneData, copying every field and address. ZonesData wraps a
 * zone array so that zones can nest.
 */
using System;
using Newtonsoft.Json;
using RenmeVan.Validation;
using System.Globalization;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ZoneData
    {
        /// <summary>
        /// Stored in usagetype as an int; CategoryID adds that int to a base, so reordering the
        /// members changes the IDs.
        /// </summary>
        public enum UsageType
        {
            OutgoingPhone = 0,     // Calls from site to public phone
            OutgoingUser = 1,      // Calls from site to external user
            SMS = 2,               // Text messages from site to public phone
            IncomingPhone = 3,     // Calls from public phone to site
            IncomingUser = 4,      // Calls from external user to site
            Video = 5              // Video for outgoing phone
        }

        /// <summary>
        /// PaymentMode switches on these values to decide whether to clear hasfee.
        /// </summary>
        public enum RateType
        {
            Free = 0,
            Forbidden = 1,
            Standard = 2
        }

        public enum ZoneCategory
        {
            Root = 0,
            Default = 1,
            Custom = 2
        };
        
        public ZoneData()
        {
            category = (int)ZoneCategory.Custom;
            usagetype = (int)UsageType.OutgoingPhone;
            ratetype = (int)RateType.Standard;
            hasfee = true;     // Payment anticipated by default
            // A fee of 500 shows as "0.05" in FeeDouble, and a rate of 5000 shows as "0.50".
            fee = 500;
            rate = 5000;
            nameid = -1;      // Use zone name by default
            address = new AddressData[0];    // Specify no addresses by default
        }

        // ====== Properties mapped to the XML ======

        [JsonProperty("@category")]
        public int category { get; set; }   // Use ZoneCategory
        
        [JsonProperty("@usage-type")]
        public int usagetype { get; set; }   // Use UsageType
        
        [JsonProperty("@rate-type")]
        public int ratetype { get; set; }   // Use RateType
        
        [JsonProperty("@has-fee")]
        public bool hasfee { get; set; }      // Payment anticipated (otherwise payment on arrival right away)
        
        [JsonProperty("@fee")]
        public int fee { get; set; }      // Initial fee (1/10,000 Euro)
        
        [JsonProperty("@rate")]
        public int rate { get; set; }      // Reloading amount (1/10,000 Euro)
        
        [JsonProperty("@name", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string name { get; set; }
        
        /// <summary>
        /// Ignore skips nameid only when it is 0, the default for int, while -1 is still written. A
        /// zone with nameid 0 is therefore written without the key, and reading that JSON back
        /// leaves the constructor's -1.
        /// </summary>
        [JsonProperty("@name-id", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int nameid { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public AddressData[] address { get; set; }
        
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ZonesData zones { get; set; }

        /// <summary>
        /// Adds usagetype to a fixed base, so SMS (2) gives 22011 and Video (5) gives 22014.
        /// </summary>
        [JsonIgnore]
        public int CategoryID {
            get {
                return 22009 + usagetype;
            }
        }
        
        // ====== Additional editor properties ======

        [JsonIgnore]
        [CustomRequired]
        public string NameString {
            get {
                // With nameid -1 the literal name is shown; otherwise the string-table entry is
                // shown. The setter only writes name, so it changes the displayed text only while
                // nameid is -1.
                if(nameid == -1) 
                    return name;
                return StringTable.Instance[nameid];
            } set {
                name = value;
            }
        }

        [JsonIgnore]
        public int PaymentMode {
            get { return ratetype; }
            set {
                // Free and Forbidden clear hasfee, Standard keeps its current value, and any other
                // value is stored without touching hasfee.
                switch(value)
                {
                    case (int)RateType.Free: hasfee = false; break;
                    case (int)RateType.Forbidden: hasfee = false; break;
                    case (int)RateType.Standard: break;
                }
                ratetype = value; 
            }
        }
        
        [JsonIgnore]
        public string FeeDouble {
            get {  
                // A fee of 15000 becomes 1.5 and formats as "1.50"; "n2" also adds group
                // separators, which the setter accepts.
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", fee * 0.0001);
            }
            set { 
                // The decimal product is truncated, not rounded, so "0.00009" gives 0.9 and stores
                // 0. Values beyond int range throw OverflowException and non-numeric text throws
                // FormatException, leaving fee unchanged in both cases.
                fee = (int)(Decimal.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture) * 10000m); 
            }
        }

        [JsonIgnore]
        public string RateDouble {
            get {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", rate * 0.0001);
            }
            set { 
                // Same conversion as FeeDouble: "1,234.5" parses with AllowThousands and stores
                // 12345000.
                rate = (int)(Decimal.Parse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture) * 10000m); 
            }
        }
        
        /// <summary>
        /// Builds a new AddressData for each entry, so the copies can be edited without touching
        /// this zone; a null address array makes Array.ConvertAll throw.
        /// </summary>
        public AddressData[] GetAddressDataClone() {
            return Array.ConvertAll(address, addressItem => {
                return new AddressData {
                    text = addressItem.text,
                    countryid = addressItem.countryid
                };
            });
        }
    }

    public class DefaultZoneLoader
    {
        public DefaultZoneLoader() { }
        /// <summary>
        /// Opens the file at Path and reads it with DTD processing ignored and no XmlResolver. It
        /// deserializes the root into DefaultZonesData, then closes the reader.
        /// </summary>
        public static DefaultZonesData Load(string Path)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DefaultZonesData));
            System.IO.TextReader reader = new System.IO.StreamReader(Path);
            System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Ignore, XmlResolver = null });
            DefaultZonesData data =(DefaultZonesData) serializer.Deserialize(xmlReader);
            reader.Close();
            return data;
        }
    }

    [Serializable]
    [System.Xml.Serialization.XmlRootAttribute("default-zones")]
    public class DefaultZonesData
    {
        [System.Xml.Serialization.XmlElement("file-version")]
        public FileVersionData fileversion {get;set;}

        [System.Xml.Serialization.XmlElement("phone-zones")]
        public PhoneZonesData phonezones { get; set; }

        [System.Xml.Serialization.XmlElement("sms-zones")]
        public SmsZonesData smszones { get; set; }
    }

    public class PhoneZonesData
    {
        /// <summary>
        /// XmlElement on a list maps each "phone-zone" child of "phone-zones" to one entry, with no
        /// further wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("phone-zone")]
        public System.Collections.Generic.List<GlobalZoneData> phonezones{get;set;}
    }

    public class SmsZonesData
    {
        [System.Xml.Serialization.XmlElement("sms-zone")]
        public System.Collections.Generic.List<GlobalZoneData> smszones { get; set; }
    }

    public class GlobalZoneData
    {
        [System.Xml.Serialization.XmlAttribute("category")]
        public int category { get; set; }

        [System.Xml.Serialization.XmlAttribute("usage-type")]
        public int usagetype { get; set; }

        [System.Xml.Serialization.XmlAttribute("rate-type")]
        public int ratetype { get; set; }

        [System.Xml.Serialization.XmlAttribute("has-fee")]
        public bool hasfee { get; set; }

        [System.Xml.Serialization.XmlAttribute("fee")]
        public int fee { get; set; }
        /// <summary>
        /// A missing name-id attribute leaves 0 here, not the -1 that ZoneData uses to mean the
        /// literal name.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("name-id")]
        public int nameid { get; set; }

        [System.Xml.Serialization.XmlAttribute("rate")]
        public int rate { get; set; }

        [System.Xml.Serialization.XmlElement("address")]
        public System.Collections.Generic.List<DefaultAddressData> address { get; set; }

        /// <summary>
        /// Starts from a new ZoneData, so name and zones keep their constructor values. The address
        /// list must be non-null, since its Count is read, and each entry is converted with
        /// toAddressData.
        /// </summary>
        public ZoneData toZoneData()
        {
            ZoneData Temp = new ZoneData();
            Temp.category = category;
            Temp.usagetype = usagetype;
            Temp.ratetype = ratetype;
            Temp.hasfee = hasfee;
            Temp.fee = fee;
            Temp.nameid = nameid;
            Temp.rate = rate;
            System.Collections.Generic.List<AddressData> addressData = new System.Collections.Generic.List<AddressData>();
            for (int i = 0; i < address.Count; i++)
            {
                addressData.Add(address[i].toAddressData());
            }
            Temp.address = addressData.ToArray();
            return Temp;
        }
    }

    public class DefaultAddressData
    {
        [System.Xml.Serialization.XmlAttribute("country-id")]
        public int countryid { get; set; }

        [System.Xml.Serialization.XmlText]
        public String text { get; set; }

        public AddressData toAddressData()
        {
            return new AddressData { countryid = countryid, text = text };
        }
    }

    public class FileVersionData
    {
        [System.Xml.Serialization.XmlText]
        public double text { get; set; }
    }

    public class ZonesData
    {
        /// <summary>
        /// Empty array so that zone is not null after construction; the Ignore setting drops the
        /// key only when it is null.
        /// </summary>
        public ZonesData()
        {
            zone = new ZoneData[0];
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ZoneData[] zone { get; set; }
    }
}
