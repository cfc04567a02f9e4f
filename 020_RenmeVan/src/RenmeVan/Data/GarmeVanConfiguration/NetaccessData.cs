/*
 * Holds the browser's network and content flags: online mode, scripts, applets, background music,
 * ActiveX, videos, cache clearing, and suppression of script errors and HTTP uploads. Each flag is
 * a plain boolean serialized under the names below.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    using Newtonsoft.Json;
    
    public class NetaccessData
    {
        /// <summary>
        /// Every flag starts on except downloading new ActiveX controls and clearing the cache at
        /// shutdown; clearing at midnight is on by default.
        /// </summary>
        public NetaccessData()
        {
            online = true;
            scripts = true;
            applets = true;
            backgroundmusic = true;
            downloadnewactivex = false;
            videos = true;
            activex = true;
            clearcacheshutdown = false;
            clearcachemidnight = true;
            noscripterrors = true;
            nohttpuploads = true;
        }

        [JsonProperty]
        public bool online { get; set; }

        [JsonProperty]
        public bool scripts { get; set; }

        [JsonProperty]
        public bool applets { get; set; }

        [JsonProperty("background-music")]
        public bool backgroundmusic { get; set; }

        [JsonProperty("download-new-activex")]
        public bool downloadnewactivex { get; set; }

        [JsonProperty]
        public bool videos { get; set; }

        [JsonProperty]
        public bool activex { get; set; }

        [JsonProperty("clear-cache-shutdown")]
        public bool clearcacheshutdown { get; set; }

        [JsonProperty("clear-cache-midnight")]
        public bool clearcachemidnight { get; set; }

        [JsonProperty("no-script-errors")]
        public bool noscripterrors { get; set; }

        [JsonProperty("no-http-uploads")]
        public bool nohttpuploads { get; set; }
    }
}
