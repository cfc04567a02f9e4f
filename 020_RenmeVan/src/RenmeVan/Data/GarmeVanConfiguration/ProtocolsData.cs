/*
 * Lists the allowed URL prefixes; the default is file, http, https and ftp, each with its "://"
 * suffix.
 */
using System;
using System.Web;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ProtocolsData
    {
        public ProtocolsData()
        {
            protocol = new String[] { "file://", "http://", "https://", "ftp://" };
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public String[] protocol { get; set; }
    }
}
