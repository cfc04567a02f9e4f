/*
 * Holds the browser's search engine setting as an enabled flag, a protocol and a URL, and offers
 * two derived views. SearchType numbers the three preset engines, and urltext hides a preset URL
 * so that only a custom one shows as text.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SearchEngineData
    {
        private string bingUrl;
        private string googleUrl;
        private string yahooUrl;
        private string _url;
        
        /// <summary>
        /// The three preset URLs are read from StringTable once, here, and both derived views
        /// compare against these copies.
        /// </summary>
        public SearchEngineData()
        {
            bingUrl   = StringTable.Instance[20084];
            googleUrl = StringTable.Instance[20085];
            yahooUrl  = StringTable.Instance[20086];
            
            enabled = true;
            protocol = "http://";
            url = bingUrl;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty]
        public string protocol { get; set; }

        [JsonProperty]
        public string url 
        {
            get { return _url; }
            set { _url = value; }
        }

        [JsonIgnore]
        public string urltext
        {
            get
            {
                if(protocol == "http://")
                {
                    if(_url == bingUrl ||
                       _url == googleUrl ||
                       _url == yahooUrl)
                    {
                        return string.Empty;
                    }
                }
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        [JsonIgnore]
        public int SearchType
        {
            get
            {
                if(!enabled)
                {
                    return 0;
                }
                else if(protocol == "http://")
                {
                    if(_url == bingUrl)
                    {
                        return 1;
                    }
                    else if(_url == googleUrl)
                    {
                        return 2;
                    }
                    else if(_url == yahooUrl)
                    {
                        return 3;
                    }
                }
                return 4;
            }
            set
            {
                enabled = true;
                switch(value)
                {
                    case 0: enabled = false; break;
                    case 1: protocol = "http://"; url = bingUrl;   break;
                    case 2: protocol = "http://"; url = googleUrl; break;
                    case 3: protocol = "http://"; url = yahooUrl;  break;
                    case 4: break;
                    default: enabled = false; break;
                }
            }
        }
    }
}
