/*
 * Describes a hotkey as modifier attributes (alt, ctrl, shift, ext) plus a numeric key stored as
 * "#text". The default is a disabled Ctrl+Alt combination with key 119.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class PasswordHotkeyData
    {
        public PasswordHotkeyData()
        {
            enabled = false;
            alt = true;
            ctrl = true;
            shift = false;
            ext = false;
            text = 119;
        }

        /// <summary>
        /// An int converts to a hotkey with that key value and every other member at its
        /// constructor default.
        /// </summary>
        public static implicit operator PasswordHotkeyData(int value)
        {
            return new PasswordHotkeyData() { text = value };
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@alt")]
        public bool alt { get; set; }

        [JsonProperty("@ctrl")]
        public bool ctrl { get; set; }

        [JsonProperty("@shift")]
        public bool shift { get; set; }

        [JsonProperty("@ext")]
        public bool ext { get; set; }

        [JsonProperty("#text")]
        public int text { get; set; }
    }
}
