/*
 * Holds the logging settings: whether logging is on, where the files go, console output, session
 * ids, old-file cleanup and the lowest level that is logged.
 */
using RenmeVan.Validation;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Dralevio.Common;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class LogfileData
    {
        /// <summary>
        /// The "$(GarmeVanPath)" token is stored as literal text, and nothing in this class expands
        /// it.
        /// </summary>
        public const string DefaultPath = "$(GarmeVanPath)\\Logfiles\\";

        public LogfileData()
        {
            enabled = true;
            path = DefaultPath;
            debugconsole = false;
            nosessionid = false;
            deletefiles = true;
            deletefilesage = 90;
            minlevel = LogMessages.e_LogLevel.lvlError;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [CustomRequired]
        [JsonProperty]
        public string path { get; set; }

        [JsonProperty("debug-console")]
        public bool debugconsole { get; set; }

        [JsonProperty("no-session-id")]
        public bool nosessionid { get; set; }

        [JsonProperty("delete-files")]
        public bool deletefiles { get; set; }

        [JsonProperty("delete-files-age")]
        public int deletefilesage { get; set; }

        [JsonProperty("min-level")]
        public LogMessages.e_LogLevel minlevel { get; set; }

        /// <summary>
        /// Integer view of minlevel for callers that work with numbers. JsonIgnore keeps it out of
        /// the JSON, so the level is written only once, through minlevel. The cast in the setter
        /// accepts any int, including one that matches no e_LogLevel member.
        /// </summary>
        [JsonIgnore]
        public int minlevelint
        {
            get { return (int)minlevel; }
            set { minlevel = (LogMessages.e_LogLevel)value; }
        }
    }
}
