/*
 * Holds one image entry whose five values all use "@"-prefixed keys, the Json.NET form for XML
 * attributes, so each entry serializes as a single element carrying only attributes.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ImageData
    {
        [JsonProperty("@isocode")]
        public String isocode
        {
            get;
            set;
        }

        [JsonProperty("@value")]
        public int value
        {
            get;
            set;
        }

        [JsonProperty("@desc")]
        public String desc
        {
            get;
            set;
        }

        [JsonProperty("@isNote")]
        public Boolean isNote
        {
            get;
            set;
        }

        [JsonProperty("@filename")]
        public String filename
        {
            get;
            set;
        }
    }
}
