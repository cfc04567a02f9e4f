/*
 * Holds the download-manager settings as JSON-mapped properties. The constructor creates the
 * directory list and both URL lists, so they are not null on a fresh instance. The JsonIgnore
 * properties read and write the same stored values, so they always agree with what is serialized:
 * hours and megabytes over the raw seconds and bytes, and one selector over two delete flags.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class DeleteDirectoriesData
    {
        public DeleteDirectoriesData()
        {
            // Starts as an empty array rather than null, so code reading dir on a fresh object can
            // iterate it without a check.
            dir = new string[0]; //quick fix
        }

        //JsonArrayPropertyConverter is a custom array converter aggregating
        //both the form _arr property format and a more natural format
        //(available for common cfgs e.g. custom-var-arr, deletedirectories, ...)
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public string[] dir { get; set; }
    }

    public class DownloadAllowedUrlsData : UrlListData
    {
        public DownloadAllowedUrlsData()
        {
            enabled = false;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }
    }

    public class DownloadManagerData
    {
        public DownloadManagerData()
        {
            enabled = false;
            downloadfolder = "C:\\Users\\Public\\Documents\\GarmeVan";
            deletedownloads = false;
            deleteatlogout = true;
            deleteoldfiles = false;
            maxdownloadage = 7200;
            limitdownloadsize = false;
            maxdownloadsize = 10485760;
            deletedirectories = new DeleteDirectoriesData();
            downloadallowedurls = new DownloadAllowedUrlsData();
            msdownloaddlgurls = new UrlListData();
        }
        
        private bool mEnabled;
        [JsonProperty("@enabled")]
        public bool enabled
        { 
            get
            {
                return mEnabled;
            }
            set
            {
                mEnabled = value;
            }
        }

        [JsonProperty("download-folder")]
        public string downloadfolder { get; set; }

        [JsonProperty("delete-downloads")]
        public bool deletedownloads { get; set; }

        [JsonProperty("delete-at-logout")]
        public bool deleteatlogout { get; set; }

        [JsonProperty("delete-old-files")]
        public bool deleteoldfiles { get; set; }

        [JsonProperty("max-download-age")]
        public int maxdownloadage { get; set; }

        [JsonProperty("limit-download-size")]
        public bool limitdownloadsize { get; set; }

        [JsonProperty("max-download-size")]
        public int maxdownloadsize { get; set; } // = maximum download size 

        [JsonProperty("delete-directories")]
        public DeleteDirectoriesData deletedirectories { get; set; }

        [JsonProperty("download-allowed-urls")]
        public DownloadAllowedUrlsData downloadallowedurls { get; set; }

        [JsonProperty("msdownloaddlg-urls")]
        public UrlListData msdownloaddlgurls { get; set; }

        /// <summary>
        /// Integer division truncates, so the default 7200 reads as 2 and 5400 would read as 1. The
        /// setter ignores zero and negative input, so this property never stores an age of 0.
        /// </summary>
        [JsonIgnore]
        public int maxdownloadagehours {
            get { return (maxdownloadage / 3600); }
            set { if (value > 0) maxdownloadage = (value * 3600); }
        }
        
        /// <summary>
        /// Uses the same pattern with 1048576 bytes per unit: the default 10485760 reads as 10, and
        /// input that is not positive leaves maxdownloadsize unchanged.
        /// </summary>
        [JsonIgnore]
        public int maxdowloadsizemb
        {
            get { return (maxdownloadsize / 1048576); }
            set { if (value > 0) maxdownloadsize = (value * 1048576); }
        }

        /// <summary>
        /// Maps the two delete flags to one choice. Setting 0 sets deleteatlogout and clears
        /// deleteoldfiles; any other value does the reverse. The getter checks only deleteatlogout,
        /// so setting 5 reads back as 1.
        /// </summary>
        [JsonIgnore]
        public int deleteMethod
        {
            get {
                return (deleteatlogout) ? 0 : 1;
            }
            set {
                deleteatlogout = (value == 0);
                deleteoldfiles = (value != 0);
            }
        }
    }
}
