/*
 * Browser bar settings, mapped by Json.NET onto the hyphenated names of the configuration XML. The
 * constructor's values are the defaults; because loading fills an existing instance, they are kept
 * for any setting the loaded XML does not contain.
 */
using System;
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class BrowserbarData
    {
        /// <summary>
        /// The nested objects are created here so that a configuration lacking those sections still
        /// yields objects to read and write.
        /// </summary>
        public BrowserbarData()
        {
            style = 2;
            showaddressbox = true;
            // The default text comes from the shared string table rather than a literal.
            animurl = StringTable.Instance[11500];
            hidemode = 0;
            showwindowbar = true;
            showexternalwindows = true;
            hidewindowbariffullscreen = true;
            hidescrollbarsinfullscreen = false;
            hidetaskbarinfullscreen = false;
            showlogoutbutton = true;
            newwindowsmaximized = false;
            taskbarnotificationarea = new TaskbarNotificationAreaData();
            logoutnavigation = new LogoutNavigationData();
            browserbarurls = new UrlListData();
            logoutonlastbrowser = false;
        }

        /// <summary>
        /// A JsonProperty without a name maps to the property name itself, here "style".
        /// </summary>
        [JsonProperty]
        public Int32 style { get; set; }
        [JsonProperty("show-address-box")]
        public Boolean showaddressbox { get; set; }
        [JsonProperty("anim-url")]
        public String animurl { get; set; }
        [JsonProperty]
        public Int32 hidemode { get; set; }
        [JsonProperty("show-window-bar")]
        public Boolean showwindowbar { get; set; }
        [JsonProperty("show-external-windows")]
        public Boolean showexternalwindows { get; set; }
        [JsonProperty("hide-window-bar-if-fullscreen")]
        public Boolean hidewindowbariffullscreen { get; set; }
        [JsonProperty("hide-scrollbars-in-fullscreen")]
        public Boolean hidescrollbarsinfullscreen { get; set; }
        [JsonProperty("hide-taskbar-in-fullscreen")]
        public Boolean hidetaskbarinfullscreen { get; set; }
        [JsonProperty("show-logout-button")]
        public Boolean showlogoutbutton { get; set; }
        [JsonProperty("new-windows-maximized")]
        public Boolean newwindowsmaximized { get; set; }
        [JsonProperty("taskbar-notification-area")]
        public TaskbarNotificationAreaData taskbarnotificationarea { get; set; }
        [JsonProperty("logout-navigation")]
        public LogoutNavigationData logoutnavigation { get; set; }
        [JsonProperty("logout-on-last-browser")]
        public Boolean logoutonlastbrowser { get; set; }
        [JsonProperty("browserbar-urls")]
        public UrlListData browserbarurls { get; set; }
        /// <summary>
        /// Nullable and null by default. With this setting a null value is left out, so the element
        /// only appears in output once it has been set.
        /// </summary>
        [JsonProperty("show-nav-error", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public Boolean? shownaverror { get; set; }
    }
}
