/*
 * FilterData describes one filter entry: an enabled flag, a player, a content string and an action
 * code. FilemanagerData's constructor takes a DownloadManagerData, sets the permission booleans
 * and creates the two nested collections. Its enabled property is backed by a private field.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    
    /// <summary>
    /// Has no constructor, so a new entry starts disabled, with null player and content and action
    /// 0.
    /// </summary>
    public class FilterData
    {
        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@player")]
        public string player { get; set; }

        [JsonProperty("@content")]
        public string content { get; set; }

        [JsonProperty("@action")]
        public int action { get; set; }
    }
    public class FilemanagerData
    {
        public FilemanagerData(DownloadManagerData dlmanager)
        {
            allowexecutefiles = false;
            allowburn = true;
            showcopyrightnotice = true;
            visiblepaths = new VisiblePathsData();
            mimefilters = new MimeFiltersData();

            mDlmanager = dlmanager;
        }

        /// <summary>
        /// Private and without a JsonProperty attribute, so Json.NET does not write it.
        /// </summary>
        private DownloadManagerData mDlmanager;

        [JsonProperty("@enabled")]
        public bool enabled { 
            get
            {
                return mEnabled;
            }
            set
            {
                mEnabled = value;
            }
        }
        private bool mEnabled;

        [JsonProperty("allow-execute-files")]
        public bool allowexecutefiles { get; set; }

        [JsonProperty("allow-burn")]
        public bool allowburn { get; set; }

        [JsonProperty("show-copyright-notice")]
        public bool showcopyrightnotice { get; set; }

        [JsonProperty("visible-paths")]
        public VisiblePathsData visiblepaths { get; set; }
        
        [JsonProperty("mime-filters")]
        public MimeFiltersData mimefilters { get; set; }
    }
}
