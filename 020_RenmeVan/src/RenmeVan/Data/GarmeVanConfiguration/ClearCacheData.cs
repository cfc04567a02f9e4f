/*
 * Element whose text is a boolean (default true) and which carries one boolean attribute (default
 * false), mapped through the "@" and "#text" names.
 */
using System;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class ClearCacheData
    {
        public ClearCacheData()
        {
            ie10ForceCleanupCachedir = false;
            text = true;
        }
        [JsonProperty("@ie10-force-cleanup-cachedir")]
        public Boolean ie10ForceCleanupCachedir { get; set; }
        [JsonProperty("#text")]
        public Boolean text { get; set; }
    }
}
