/*
 * Defines the device types that can serve as screensaver activators, each a ComponentData with a
 * fixed class id and port settings. ActivatorConverter compares that class id with a list entry's
 * "@clsid" to choose which of these types to deserialize into.
 */
#region Using directives
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class HRUSBMaxSonarEZData : ComponentData, IActivators
    {
        public HRUSBMaxSonarEZData()
        {
            // Defaults: port 1, idletime 1 and max-distance 50. name starts as a fixed display
            // label that a loaded "@name" can overwrite.
            name = "HRUSB-MaxSonar-EZ (Annäherungssensor)";
            comport = 1;
            idletime = 1;
            maxdistance = 50;
        }

        /// <summary>
        /// Fixed id for this device type; the clsid property always returns it.
        /// </summary>
        public const String Clsid = "a9bb6baf-b0c2-42f1-bfa7-3cf3f7ebf674";

        [JsonProperty("@name")]
        public override String name { get; set; }

        public override String clsid
        {
            get
            {
                return Clsid;
            }
            // The setter discards its value, so deserializing or assigning a clsid cannot change
            // which type an object reports.
            set
            {
            }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty("comport")]
        public int comport { get; set; }

        [JsonProperty("idletime")]
        public int idletime { get; set; }

        [JsonProperty("max-distance")]
        public int maxdistance { get; set; }        
    }

    public class LarcoComMatData : ComponentData, IActivators
    {
        public LarcoComMatData()
        {
            // Same layout as the sensor above but without a distance limit; port and idletime both
            // default to 1.
            name = "Larco COM mat (COM-Port mat)";
            comport = 1;
            idletime = 1;
        }

        public const String Clsid = "6fb4b7a7-f1eb-4422-a78b-c23680c74c39";

        [JsonProperty("@name")]
        public override String name { get; set; }

        public override String clsid
        {
            get
            {
                return Clsid;
            }
            // Ignores assigned values, so the id stays fixed.
            set
            {
            }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty("comport")]
        public int comport { get; set; }

        [JsonProperty("idletime")]
        public int idletime { get; set; }
    }


    public class EchoFinderHB1033Data : ComponentData, IActivators
    {
        public EchoFinderHB1033Data()
        {
            name = "Echo-Finder HB1033 (Proximity Sensor)";
            // Only a port setting, defaulting to 1; this type has no idletime.
            comport = 1;
        }

        public const String Clsid = "3a926cc8-460d-4551-a0b2-c0f399602b38";

        [JsonProperty("@name")]
        public override String name { get; set; }

        public override String clsid
        {
            get
            {
                return Clsid;
            }
            // Ignores assigned values, so the id stays fixed.
            set
            {
            }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty("comport")]
        public int comport { get; set; }
    }
}
