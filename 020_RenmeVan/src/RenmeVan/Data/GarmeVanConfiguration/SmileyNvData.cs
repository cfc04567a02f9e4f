/*
 * Describes a bill acceptor device: a fixed class id, a port, an escrow switch, and a table of
 * sixteen note slots wrapped in a notes object. The constructor sets port 2, turns escrow on and
 * builds the note table, whose slots carry index 0 to 15. Slot 0 is the only enabled slot and the
 * only one with a nonzero value. Slots 1 to 3 get names only, and slots 4 to 15 keep empty names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// structure for "smiley-nv" device node
    /// </summary>
    public class SmileyNvData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "1c741585-2172-4e38-8885-41a729071e41";

        [JsonProperty("@save-mode")]
        public override String savemode
        {
            get;
            set;
        }

        [JsonProperty("@name")]
        public override String name
        {
            get;
            set;
        }

        [JsonIgnore]
        public String type
        {
            get
            {
                return "BillAcceptor";
            }
        }

        [JsonProperty("@clsid")]
        public override String clsid
        {
            get
            {
                return Clsid;
            }
            set { }
        }

        [JsonProperty("@enabled")]
        public override Boolean enabled
        {
            get;
            set;
        }


        [JsonProperty("com-port")]
        public Int32 comport
        {
            get;
            set;
        }


        [JsonProperty("enable-escrow")]
        public Boolean enableescrow
        {
            get;
            set;
        }

        [JsonProperty]
        public NotesData notes
        {
            get;
            set;
        }

        /// <summary>
        /// Wrapper that nests the note array under a "notes" key, so the output is notes holding
        /// note entries rather than a bare array.
        /// </summary>
        public class NotesData
        {
            /// <summary>
            /// Default constructor preset some default settings
            /// </summary>
            public NotesData()
            {
                note = new NoteData[16];
                for (Int32 i = 0; i < 16; ++i)
                {
                    // The initializer overrides NoteData's index of 0 after its constructor runs,
                    // so note i carries index i.
                    note[i] = new NoteData
                    {
                        index = i
                    };
                }

                // preset values for the first 4 notes
                note[0].enabled = true;
                note[0].name = "EURO 5";
                note[0].value = 50000;

                // These names are set without enabling the note or giving it a value, so notes 1
                // to 3 stay disabled with value 0.
                note[1].name = "EURO 10";
                note[2].name = "EURO 20";
                note[3].name = "EURO 50";
            }

            [JsonProperty]
            [JsonConverter(typeof(JsonArrayPropertyConverter))]
            public NoteData[] note
            {
                get;
                set;
            }
        }

        public class NoteData
        {
            /// <summary>
            /// Sets some default values
            /// </summary>
            public NoteData()
            {
                index = 0;
                enabled = false;
                name = "";
                value = 0;
            }

            [JsonProperty("@index")]
            public Int32 index
            {
                get;
                set;
            }

            [JsonProperty("@enabled")]
            public Boolean enabled
            {
                get;
                set;
            }

            [JsonProperty]
            public String name
            {
                get;
                set;
            }

            [JsonProperty]
            public Int32 value
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public SmileyNvData()
        {
            name = "Bill Acceptor: Smiley NV 4/7/8/9/10";
            comport = 2;
            enableescrow = true;
            // Builds a new note table for each device, so two SmileyNvData instances never share
            // note slots.
            notes = new SmileyNvData.NotesData();
        }
    }
}
