/*
 * Small wrappers that pair an "@enabled" flag with a "#text" value of type double, int or string,
 * using the key names Json.NET gives an XML attribute and element text.
 */
using System;
using System.Globalization;

using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public sealed class EnableAttributeDoubleContentData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("#text")]
        public double text { get; set; }

        [JsonIgnore]
        public string text_string
        {
            // Invariant n2 keeps two decimals and adds group separators, so 1234.5 reads as
            // "1,234.50".
            get { return string.Format(CultureInfo.InvariantCulture, "{0:n2}", text); }
            // Invariant parsing accepts that grouped form back, but digits past two decimals are
            // lost in a round trip: 2.345678 becomes "2.35" and then 2.35. Null or non-numeric
            // input throws.
            set { text = Double.Parse(value, CultureInfo.InvariantCulture); }
        }
    }

    [JsonObject]
    public sealed class EnableAttributeIntContentData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("#text")]
        public int text { get; set; }

        /// <summary>
        /// A converted int leaves enabled false.
        /// </summary>
        public static implicit operator EnableAttributeIntContentData(int value)
        {
            return new EnableAttributeIntContentData { text = value };
        }
    }

    [JsonObject]
    public sealed class EnableAttributeStringContentData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        /// <summary>
        /// A null text is left out of the output rather than written as null.
        /// </summary>
        [JsonProperty("#text", NullValueHandling = NullValueHandling.Ignore), RenmeVan.Validation.CustomRequired]
        public string text { get; set; }

        /// <summary>
        /// A converted string leaves enabled false.
        /// </summary>
        public static implicit operator EnableAttributeStringContentData(string value)
        {
            return new EnableAttributeStringContentData { text = value };
        }
    }
}
