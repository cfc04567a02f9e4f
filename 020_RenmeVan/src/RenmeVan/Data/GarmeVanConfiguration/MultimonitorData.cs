/*
 * Holds the multi-monitor screensaver settings: which screensaver program to run, the cycle
 * interval, random order, a reset counter and a list of URLs. ScreenSaverType adds a numeric
 * selector over the program name.
 */
using RenmeVan.Validation;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class MultimonitorData
    {
        public MultimonitorData()
        {
            enabled = false;
            application = MultimonitorData.GarmeVanScreenSaverApplication;
            interval = 30;
            random = false;
            mainwindowonsecondary = false;
            resetcounter = 100;
            url = new ScreensaverUrl[0];
        }

        public const string GarmeVanScreenSaverApplication = "SKPlayer.scr";

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty]
        public string application { get; set; }

        [JsonProperty]
        public int interval { get; set; }

        [JsonProperty]
        public bool random { get; set; }

        [JsonProperty("mainwindow-on-secondary")]
        public bool mainwindowonsecondary { get; set; }

        [JsonProperty("reset-counter")]
        public int resetcounter { get; set; }

        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ScreensaverUrl[] url { get; set; }
        
        /// <summary>
        /// Maps the program name to 0 or 1. It returns 1 only when application is exactly
        /// "QuaraFen.scr" (the comparison is case-sensitive) and 0 for anything else. Setting 1
        /// writes that name; setting 0 or any other value leaves application unchanged, so a
        /// selector that reads 1 still reads 1 after 0 is assigned.
        /// </summary>
        [JsonIgnore]
        public int ScreenSaverType
        {
            get
            {
                if (application == "QuaraFen.scr")
                    return 1;
                else
                    return 0;
            }
            set
            {
                if (value == 1)
                    application = "QuaraFen.scr";
            }
        }
    }
}
