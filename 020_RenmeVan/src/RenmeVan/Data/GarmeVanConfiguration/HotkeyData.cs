/*
 * Holds one hotkey as a virtual-key code plus four modifier flags, mapped to "@"-prefixed JSON
 * names.
 */
#region Using directives
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class HotkeyData
    {
        /// <summary>
        /// The defaults describe an empty hotkey: key code 0 with no modifier held.
        /// </summary>
        public HotkeyData()
        {
            vkey = 0;
            alt = false;
            control = false;
            shift = false;
            windows = false;
        }

        [JsonProperty("@vkey")]
        public int vkey { get; set; }

        [JsonProperty("@alt")]
        public bool alt { get; set; }

        [JsonProperty("@control")]
        public bool control { get; set; }

        [JsonProperty("@shift")]
        public bool shift { get; set; }

        [JsonProperty("@windows")]
        public bool windows { get; set; }
    }
}
