/*
 * Describes a session time limit setting: a fixed class id, whether an end-of-session dialog is
 * shown and can be closed, how long it is shown, and the session length. The constructor shows the
 * dialog, makes it not closable, and sets 15 for the display duration and 900 for the session
 * duration.
 */
using Newtonsoft.Json;
using RenmeVan.Data.GarmeVanConfiguration.Plugin;
using System;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SurftimeLimiterData : SiteCashDeviceData, ISiteCashDevice
    {
        [JsonIgnore]
        public const String Clsid = "8a2ac223-6d91-491a-8d3c-b2fd440ef933";

        [JsonIgnore]
        public String type
        {
            get
            {
                return "SurftimeLimiter";
            }
        }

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

        /// <summary>
        /// Keys are hyphenated forms of the setting names; a renamed key no longer matches data
        /// written under the old one.
        /// </summary>
        [JsonProperty("show-end-session-dialog")]
        public Boolean showendsessiondialog
        {
            get;
            set;
        }

        [JsonProperty("dialog-closable")]
        public Boolean dialogclosable
        {
            get;
            set;
        }

        /// <summary>
        /// The durations are plain integers with no unit attached in this class; they are written
        /// and read back unchanged, so a default of 900 stays 900.
        /// </summary>
        [JsonProperty("dialog-display-duration")]
        public Int32 dialogdisplayduration
        {
            get;
            set;
        }

        [JsonProperty("session-duration")]
        public Int32 sessionduration
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor preset some default settings
        /// </summary>
        public SurftimeLimiterData()
        {
            name = "Others: Surftime Limiter";

            showendsessiondialog = true;
            dialogclosable = false;
            dialogdisplayduration = 15;
            sessionduration = 900;
        }
    }
}
