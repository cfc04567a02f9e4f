/*
 * Holds the start-up audio settings for playback, recording and the microphone. Each setting is a
 * start value plus two flags: one for applying it at start and one for restoring it on reset.
 * Volumes are doubles written as attribute strings in the invariant culture, and mute states are
 * plain booleans.
 */
namespace RenmeVan.Data.GarmeVanConfiguration
{
    using Newtonsoft.Json;

    public class MultimediaData
    {
        [JsonProperty]
        public SettableDoubleValue volume;
        [JsonProperty]
        public SettableBooleanValue mute;
        [JsonProperty("rec-volume")]
        public SettableDoubleValue recvolume;
        [JsonProperty("rec-mute")]
        public SettableBooleanValue recmute;
        [JsonProperty("mic-volume")]
        public SettableDoubleValue micvolume;
        [JsonProperty("mic-mute")]
        public SettableBooleanValue micmute;

        /// <summary>
        /// Playback and microphone start at volume 0.6, unmuted, and are both applied at start and
        /// restored on reset. The recording pair holds the same values but is neither applied at
        /// start nor restored.
        /// </summary>
        public MultimediaData()
        {
            volume = new SettableDoubleValue() { startvalue = 0.6, setonstart = true, restoreonreset = true };
            mute = new SettableBooleanValue() { startvalue = false, setonstart = true, restoreonreset = true };
            recvolume = new SettableDoubleValue() { startvalue = 0.6, setonstart = false, restoreonreset = false };
            recmute = new SettableBooleanValue() { startvalue = false, setonstart = false, restoreonreset = false };
            micvolume = new SettableDoubleValue() { startvalue = 0.6, setonstart = true, restoreonreset = true };
            micmute = new SettableBooleanValue() { startvalue = false, setonstart = true, restoreonreset = true };
        }
    }

    public class SettableBooleanValue
    {
        [JsonProperty("@start-value")]
        public bool startvalue { get; set; }

        [JsonProperty("@set-on-start")]
        public bool setonstart { get; set; }

        [JsonProperty("@restore-on-reset")]
        public bool restoreonreset { get; set; }
    }

    public class SettableDoubleValue
    {
        /// <summary>
        /// The number itself is hidden from the JSON; startvalueOut carries it as text.
        /// </summary>
        [JsonIgnore]
        public double startvalue;

        /// <summary>
        /// Formats and parses with the invariant culture, so 0.6 is always "0.6" and never "0,6",
        /// whatever the machine's locale. Text that is not a number makes double.Parse throw a
        /// FormatException.
        /// </summary>
        [JsonProperty("@start-value")]
        public string startvalueOut 
        { 
            get { return startvalue.ToString(System.Globalization.NumberFormatInfo.InvariantInfo); } 
            set { startvalue = double.Parse(value, System.Globalization.NumberFormatInfo.InvariantInfo); }
        }

        [JsonProperty("@set-on-start")]
        public bool setonstart { get; set; }

        [JsonProperty("@restore-on-reset")]
        public bool restoreonreset { get; set; }
    }
}
