/*
 * Holds screensaver settings, with helper properties that convert between the stored fields and
 * views suited to editing. welcomepage is split into welcomeprotocol and welcomeurl on write and
 * joined on read. advtimehelper and adenabled both work on advtime, and ScreenSaverType maps the
 * application file name to a numeric type. Helpers marked JsonIgnore are not serialized; the JSON
 * carries the underlying fields.
 */
#region Using directives
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeVan.Validation;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class ScreensaverData
    {
        /// <summary>
        /// The field initializer runs before the constructor, so advtime starts at 4, and
        /// advtimehelper falls back to this value whenever advtime is 0.
        /// </summary>
        private int defaultadvtime = 4;

        public ScreensaverData()
        {
            enabled = true;
            application = "SKPlayer.scr";
            appmode = 0;
            idletime = 300;
            interval = 30;
            random = false;
            fullscreen = false;
            hidemouse = true;
            capturemouse = true;
            returnhomepage = true;
            clearcache = true;
            checkdirectinput = true;
            disableifcredit = true;
            deletecookies = true;
            resetcounter = 100;
            welcome = false;
            // Goes through the welcomepage setter, so welcomeprotocol and welcomeurl both start as
            // "" rather than null.
            welcomepage = "";

            url = new ScreensaverUrl[]{
                new ScreensaverUrl(){
                    text="http://www.kioskvendor.example/link/WindowsIdle", duration=140
                }
            };

            advtime = defaultadvtime;
            advtext = "Powered by www.kioskvendor.example";
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("application")]
        public string application { get; set; }

        [JsonProperty("app-mode")]
        public int appmode { get; set; }

        [JsonProperty("idletime")]
        public int idletime { get; set; }

        [JsonProperty("interval")]
        public int interval { get; set; }

        [JsonProperty("random")]
        public bool random { get; set; }

        [JsonProperty("fullscreen")]
        public bool fullscreen { get; set; }

        [JsonProperty("hide-mouse")]
        public bool hidemouse { get; set; }

        [JsonProperty("capture-mouse")]
        public bool capturemouse { get; set; }

        [JsonProperty("return-homepage")]
        public bool returnhomepage { get; set; }

        [JsonProperty("clear-cache")]
        public bool clearcache { get; set; }

        [JsonProperty("check-direct-input")]
        public bool checkdirectinput { get; set; }

        [JsonProperty("disable-if-credit")]
        public bool disableifcredit { get; set; }

        [JsonProperty("delete-cookies")]
        public bool deletecookies { get; set; }

        [JsonProperty("reset-counter")]
        public int resetcounter { get; set; }

        [JsonProperty("welcome")]
        public bool welcome { get; set; }

        [JsonProperty("welcome-page")]
        public string welcomepage {
            get
            {
                // Joins the two parts; string concatenation treats null as empty, so two null
                // parts give "".
                return welcomeprotocol + welcomeurl;
            }
            set
            {
                if (value != "")
                {
                    int offset = (value.IndexOf("//") + 2);
                    welcomeprotocol = value.Substring(0, offset);
                    welcomeurl = value.Substring(offset, value.Length - offset);
                }
                else
                {
                    welcomeprotocol = "";
                    welcomeurl = "";
                }
            }
        }

        /// <summary>
        /// Serialized under "url" through the array converter; the default holds a single entry
        /// with duration 140.
        /// </summary>
        [JsonProperty("url")]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ScreensaverUrl[] url { get; set; }

        [JsonProperty("adv-time")]
        public int advtime { get; set; }

        [JsonProperty("adv-text"), CustomStringLength(160)]
        public string advtext { get; set; }

        [JsonIgnore]
        public int advtimehelper
        {
            get
            {
                // advtime 0 means ads are off, but this view still shows 4, while adenabled reads
                // false.
                if (advtime != 0)
                {
                    return advtime;
                }
                else
                {
                    return defaultadvtime;
                }
            }
            set {
                advtime = value;
            }
        }

        [JsonIgnore]
        public bool adenabled { get { return advtime != 0; } set { if (!value) advtime = 0; } }

        [JsonIgnore]
        public int ScreenSaverType {
            get
            {
                // With the default application "SKPlayer.scr", this returns 0.
                switch (application)
                {
                    case "QuaraFen.scr":
                        return 1;//Multimedia Screensaver
                    case null:
                    case "":
                        return 2;//Idle Mode Control Manager
                    default:
                        return 0;//Web Screensaver
                }
            }
            set {
                // Only 1 and 2 rewrite application. For 0, the caller must also set application to
                // another file name; otherwise the getter keeps returning the previous type.
                if (value == 1)
                {
                    application = "QuaraFen.scr";
                }
                if (value == 2)
                {
                    application = "";
                }
            }
        }

        /// <summary>
        /// The parts are serialized as well as the joined welcome-page, so the address appears
        /// twice in the JSON. On load, whichever of them is read last sets the stored values.
        /// </summary>
        [JsonProperty("welcomeprotocol")]
        public string welcomeprotocol { get; set; }

        [JsonProperty("welcomeurl")]
        public string welcomeurl { get; set; }

        [JsonIgnore]
        public bool isApplicationChanged { get; set; }

        /// <summary>
        /// Inverse view of enabled; writing true sets enabled to false.
        /// </summary>
        [JsonIgnore]
        public bool isScreensaverDisabled { get { return !enabled; } set { enabled = !value; } }
    }
}
