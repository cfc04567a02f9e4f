/*
 * Holds display mode settings and an optional work area rectangle for the screen.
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
    public class ScreenmodeData
    {
        public ScreenmodeData()
        {
            // The defaults are 800 by 600 at 16 bits, with frequency 0 and opticalzoom 100.
            // autoset is left false because the constructor does not set it.
            xres = 800;
            yres = 600;
            bitdepth = 16;
            frequency = 0;
            workarea = new WorkareaData();
            opticalzoom = 100;
        }
        [JsonProperty("xres")]
        public int xres { get; set; }

        [JsonProperty("yres")]
        public int yres { get; set; }

        [JsonProperty("bitdepth")]
        public int bitdepth { get; set; }

        [JsonProperty("frequency")]
        public int frequency { get; set; }

        [JsonProperty("autoset")]
        public bool autoset { get; set; }

        [JsonProperty("workarea")]
        public WorkareaData workarea { get; set; }

        [JsonProperty("optical-zoom")]
        public int opticalzoom { get; set; }

    }

    public class WorkareaData
    {
        /// <summary>
        /// The work area starts disabled. With absolute-coordinates off, its edges span 0 to 100 on
        /// both axes, and mouse capture starts on.
        /// </summary>
        public WorkareaData()
        {
            enabled = false;
            capturemouse = true;
            left = 0;
            top = 0;
            right = 100;
            bottom = 100;
            absolutecoordinates = false;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@absolute-coordinates")]
        public bool absolutecoordinates { get; set; }

        [JsonProperty("capture-mouse")]
        public bool capturemouse { get; set; }

        [JsonProperty("left")]
        public int left { get; set; }

        [JsonProperty("top")]
        public int top { get; set; }

        [JsonProperty("right")]
        public int right { get; set; }

        [JsonProperty("bottom")]
        public int bottom { get; set; }
    }
}
