/*
 * URL wrappers: PlainUrlData maps "#text" onto a SafeUrl, and UrlListData holds an array of them
 * under "url".
 */
using System;
using Newtonsoft.Json;

using RenmeVan.Data.DefaultParts;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class PlainUrlData 
    {
        [JsonProperty("#text")]
        public string text
        {
            get { return SafeUrl == null ? null : SafeUrl.ToString(); }
            set { SafeUrl = new SafeUrl(value); }
        }

        [JsonIgnore]
        public SafeUrl SafeUrl { get; set; }

        public PlainUrlData()
        { 
            // Starting with an empty SafeUrl makes the text getter go through SafeUrl rather than
            // return null.
            SafeUrl = new SafeUrl();
        }

        public static implicit operator PlainUrlData(string value)
        {
            return new PlainUrlData { text = value };
        }
    }

    public class UrlListData
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public PlainUrlData[] url { get; set; }

        public UrlListData()
        {
            // The list starts empty rather than null, so GetPlainUrlDataClone works on a new
            // instance.
            url = new PlainUrlData[] { };
        }

        public PlainUrlData[] GetPlainUrlDataClone()
        {
            // Each copy is rebuilt from the item's text and so gets its own SafeUrl. An empty list
            // gives an empty array, and a null url throws.
            return Array.ConvertAll<PlainUrlData, PlainUrlData>(url, urlItem => new PlainUrlData { text = urlItem.text });
        }
    }
}
