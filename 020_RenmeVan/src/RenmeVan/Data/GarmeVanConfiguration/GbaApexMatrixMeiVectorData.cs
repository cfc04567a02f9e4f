using System.Web;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Bill Acceptor
    /// GBA/APEX/MATRIX/MEI/VECTOR
    /// </summary>
    public class GbaApexMatrixMeiVectorData : SiteCashDeviceData, ISiteCashDevice
    {
        #region "Inner Classes"
        /// <summary>
        /// Inner class
        /// </summary>
        public class NotesData
        {
            /// <summary></summary>
            public NotesData()
            {
                // Seven note entries are always created.
                note = new NoteData[7];

                // Notes are numbered 0 to 6 in "@nr".
                for (int i = 0; i < 7; i++)
                {
                    // Every note starts with value 0 and disabled.
                    note[i] = new NoteData() { nr = i, value = 0 };
                }
            }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// This is an array node.
            /// </remarks>
            [Newtonsoft.Json.JsonConverter(typeof(JsonArrayPropertyConverter))]
            [Newtonsoft.Json.JsonProperty]
            public NoteData[] note { get; set; }
        }

        /// <summary>
        /// Inner class
        /// </summary>
        public class NoteData
        {
            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@nr")]
            public int nr { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty("@enabled")]
            public bool enabled { get; set; }

            /// <remarks>
            /// This value is known by the GarmeVan software
            /// DO NOT CHANGE
            /// </remarks>
            [Newtonsoft.Json.JsonProperty]
            public int value { get; set; }
        }
        #endregion

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public const string Clsid = "82ab5fbb-c059-4fdf-b50b-8e3ef2466742";

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonIgnore]
        public string type { get { return "BillAcceptor"; } }

        /// <summary>
        /// Constructor
        /// Sets all default values
        /// </summary>
        public GbaApexMatrixMeiVectorData()
        {
            // Set defaults!
            this.name = "Bill Acceptor: GBA/APEX/MATRIX/MEI/VECTOR";
            // This acceptor defaults to port 2, while the other devices here default to port 1.
            this.comport = 2;
            // The device type is written under "device-type", not under the property name.
            this.devicetype = 0;
            this.chip = "";
            // The notes object is created here so that its seven note entries are written even if
            // nothing else sets them.
            this.notes = new NotesData();

            
        }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@save-mode")]
        public override string savemode { get; set; }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@name")]
        public override string name { get; set; }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@clsid")]
        public override string clsid { get { return Clsid; } set { } }
        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("com-port")]
        public int comport { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty("device-type")]
        public int devicetype { get; set; }

        /// <summary></summary>
        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public string chip { get; set; }

        /// <remarks>
        /// This value is known by the GarmeVan software
        /// DO NOT CHANGE
        /// </remarks>
        [Newtonsoft.Json.JsonProperty]
        public NotesData notes { get; set; }

    }
}
