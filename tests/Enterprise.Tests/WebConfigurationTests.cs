using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The configuration site (026 with 020's model) through HTTP, served by ConfigServer as its
    /// start command starts it, over the sample kiosk installation.
    /// </summary>
    public class WebConfigurationTests : IClassFixture<ConfigServerHost>
    {
        /// <summary>
        /// Exported elements are in this namespace, so every XML lookup here joins it with a local
        /// name; a bare local name would match nothing.
        /// </summary>
        static readonly XNamespace Config = "urn:schemas-garmevan-com:configuration";
        /// <summary>
        /// One server per test class, so its language, format data and notice flags carry over from
        /// test to test unless a test restores them.
        /// </summary>
        readonly ConfigServerHost host;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with an empty jar and
        /// has no session until it opens the main page or sends the guid.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();

        public WebConfigurationTests(ConfigServerHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// The same file is read as text for Import and loaded as XML when tests compare against it
        /// or read its values.
        /// </summary>
        string SampleConfiguration { get { return Path.Combine(host.Sample, "Config", "GarmeVan.skcfg"); } }

        /// <summary>
        /// Sends the shared cookies, so once a session cookie exists every request made through
        /// here is authorised without the guid.
        /// </summary>
        ConfigServerHost.Answer Get(string path)
        {
            return host.Send("GET", path, cookies);
        }

        /// <summary>
        /// The form must already be URL-encoded by the caller (values such as %2C and %3B are
        /// written that way); it goes out as UTF-8 bytes with no content type given here, unlike
        /// Import.
        /// </summary>
        ConfigServerHost.Answer Post(string path, string form)
        {
            return host.Send("POST", path, cookies, Encoding.UTF8.GetBytes(form));
        }

        /// <summary>
        /// Opens the main page with the session guid, which starts a new configuration.
        /// </summary>
        ConfigServerHost.Answer Open()
        {
            // Only the guid in the query string authenticates this first request; its answer sets
            // the cookie that later requests rely on.
            var page = Get("/Home/Index?guid=" + host.Guid);
            Assert.Equal(200, page.Status);
            return page;
        }

        void Import(string xml)
        {
            // The file text is sent as UTF-16 bytes with an octet-stream type, as a raw upload
            // rather than a form; a 200 whose JSON says serializable is true is the sign that it
            // was read.
            var answer = host.Send("POST", "/Home/LoadConfiguration", cookies, Encoding.Unicode.GetBytes(xml), "application/octet-stream");
            Assert.Equal(200, answer.Status);
            Assert.Contains("\"serializable\":true", answer.Text);
        }

        [Fact]
        public void RequestsWithoutTheSessionGuidGoTo401AndWithItPass()
        {
            // A null cookie container means no earlier session cookie can stand in for the guid; a
            // missing guid, an unknown random guid and an empty guid are each redirected, which is
            // checked on the Location header.
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/Index", null).Location);
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/Index?guid=" + Guid.NewGuid(), null).Location);
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/GetConfiguration?guid=", null).Location);

            // Cookies are collected this time, and the follow-up request without a guid shows that
            // the cookie alone now passes.
            var page = host.Send("GET", "/Home/Index?guid=" + host.Guid, cookies);
            Assert.Equal(200, page.Status);
            // The guid comes back as a cookie, so the next request passes without it.
            Assert.Equal(200, Get("/Home/GetConfiguration").Status);
        }

        [Fact]
        public void MainPageShowsTheKioskVersionItsLanguageTheFileOfLoadConfigAndTheSkcmdDialog()
        {
            cookies.Add(new Cookie("LoadConfig", HttpUtility.UrlEncode(SampleConfiguration), "/", "127.0.0.1"));
            // The value is URL-encoded like the one above, so the plus stands for a space between
            // the command and the dialog name.
            cookies.Add(new Cookie("Skcmd", "show+LicenseDialog", "/", "127.0.0.1"));
            string page = Open().Text;

            // Version, locale id and flag image come from the sample installation; 1031 is the
            // fixture's language, whose German flag image the page shows.
            Assert.Contains("Version 4.2 Build 0", page);
            Assert.Contains("(1031)", page);
            Assert.Contains("flag_de.ico.png", page);
            Assert.Contains("<span id=\"file-name\">GarmeVan.skcfg</span>", page);
            Assert.Contains("LicenseDialog", page);
            // No load-error marker means the file named in the cookie was read without failure.
            Assert.DoesNotContain("load-error", page);
            // The file named by the cookie is the configuration now being edited.
            Assert.Contains("<max-browserwindows>3</max-browserwindows>", Get("/Home/GetConfiguration").Text);
        }

        [Fact]
        public void ImportedConfigurationComesBackOnExportWithEverySectionTheModelKnows()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            // Root is the configuration element itself, so sections are looked up among its direct
            // children below.
            var exported = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root;

            Assert.Equal(Config + "garmevan-configuration", exported.Name);
            // Each element of the sample must have a same-named element somewhere in the export:
            // elements with children and empty elements are matched by name, leaf elements also by
            // value, and every attribute on the sample element must be present with the same
            // value. Extra exported elements and attributes are allowed. The failure message is
            // the sample element's XML, for example the screensaver idletime leaf with its value
            // 600.
            foreach (XElement element in XDocument.Load(SampleConfiguration).Root.Descendants())
                Assert.True(exported.Descendants(element.Name).Any(other =>
                    (element.HasElements || element.IsEmpty || other.Value == element.Value)
                    && element.Attributes().All(attribute => (string)other.Attribute(attribute.Name) == attribute.Value)),
                    element.ToString());
            // Element looks only at direct children of the root, so each of these sections must be
            // written at top level of the export.
            foreach (string section in new[] { "global", "browserbar", "downloadmanager", "filemanager", "programs", "printing", "email", "favorites", "dialupnetworking", "logfile", "multimedia", "multimonitor", "netaccess", "password", "protocols", "proxy", "schemes", "screenmode", "screensaver", "screensaver-activators", "security", "siteskin", "surfarea", "touchscreen", "windowmanager" })
                Assert.NotNull(exported.Element(Config + section));
        }

        [Fact]
        public void PagesOfConfigurationXmlShowTheirSectionsAsFormsAndTakeTheirValues()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));

            // An empty body is enough; the JSON page list is matched as raw text, including the
            // partial view path used for the screen saver page.
            var pages = Post("/Home/GetPageConfig", "").Text;
            foreach (string id in new[] { "\"Id\":\"Browser\"", "\"Id\":\"System\"", "\"Id\":\"Files\"", "\"Id\":\"Communication\"", "\"Id\":\"ScreenSaver\"", "GarmeVanConfig/_ScreenSaver.cshtml" })
                Assert.Contains(id, pages);

            // A GET with TryLoadPageId alone renders that page; input names are the dotted model
            // path, and the imported idle time shows up as the input value 600.
            var system = Get("/Home/GetContent?TryLoadPageId=System");
            Assert.Equal(200, system.Status);
            Assert.Contains("<h2 id=\"page-title\">System</h2>", system.Text);
            Assert.Contains("name=\"Configuration.garmevanconfiguration.screensaver.idletime\" type=\"text\" value=\"600\"", system.Text);

            // viewId is a virtual path with a tilde and slashes, so it has to be URL-encoded to
            // reach the action intact.
            var view = Get("/Home/GetPartialView?viewId=" + HttpUtility.UrlEncode("~/Views/Shared/GarmeVanConfig/_Search.cshtml"));
            Assert.Contains("name=\"Configuration.garmevanconfiguration.global.searchengine.url\"", view.Text);

            // The page's form posted back changes the configuration and shows the page asked for.
            var files = Post("/Home/GetContent", "currentPageId=System&TryLoadPageId=Files&Configuration.garmevanconfiguration.screensaver.idletime=120");
            // The answer is the page asked for, not the page the form came from.
            Assert.Contains("<h2 id=\"page-title\">Files</h2>", files.Text);
            Assert.Contains("<idletime>120</idletime>", Get("/Home/GetConfiguration").Text);
        }

        [Fact]
        public void SavedConfigurationIsTheEditedOneAndLoadsBackEqual()
        {
            // A unique name in the temp folder keeps runs apart; finally deletes it even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".skcfg");
            try
            {
                Open();
                Import(File.ReadAllText(SampleConfiguration));
                // UpdateConfig accepts a single model field without page ids and applies it to the
                // current configuration.
                Post("/Home/UpdateConfig", "Configuration.garmevanconfiguration.screensaver.idletime=90");
                string edited = Get("/Home/GetConfiguration").Text;
                Assert.Contains("<idletime>90</idletime>", edited);

                // The key is left empty; the reply echoes the path written, inside a span, and the
                // path is URL-encoded because it holds separators.
                Assert.Contains("<span id=\"saved-file\">" + file + "</span>", Post("/Home/SaveCurrentConfig", "key=&filePath=" + HttpUtility.UrlEncode(file)).Text);
                // The saved file is named by the LoadConfig cookie, and opening the main page
                // again starts a new configuration from it, so the export matches the edited text
                // exactly.
                cookies.Add(new Cookie("LoadConfig", HttpUtility.UrlEncode(file), "/", "127.0.0.1"));
                Open();
                Assert.Equal(edited, Get("/Home/GetConfiguration").Text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PageFormPostedToUpdateConfigChangesTheModelOrStaysOnThePageWithItsErrors()
        {
            Open();
            // The JSON reply says the form was valid and names the page to show next, here the one
            // in TryLoadPageId.
            Assert.Contains("\"valid\":true,\"page\":\"Files\"", Post("/Home/UpdateConfig", "currentPageId=System&TryLoadPageId=Files&Configuration.garmevanconfiguration.screensaver.idletime=120").Text);
            Assert.Contains("<idletime>120</idletime>", Get("/Home/GetConfiguration").Text);

            // "soon" is no number, so the reply reports invalid, stays on currentPageId and names
            // the field that failed.
            string refused = Post("/Home/UpdateConfig", "currentPageId=System&TryLoadPageId=Files&Configuration.garmevanconfiguration.screensaver.idletime=soon").Text;
            Assert.Contains("\"valid\":false,\"page\":\"System\"", refused);
            Assert.Contains("Configuration.garmevanconfiguration.screensaver.idletime", refused);
        }

        [Fact]
        public void ConfigurationIsCheckedAgainstTheLicenceAndSetToItsType()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            // The sample's content filter (SiteCoach) is on: a licence without it is reported.
            Assert.Contains("\"unlicensed\":[\"SiteCoach\"]", Post("/Home/CheckCurrentConfig", "license=SiteCash").Text);
            // A licence text naming neither plugin leaves the content filter unlicensed as well.
            Assert.Contains("\"unlicensed\":[\"SiteCoach\"]", Post("/Home/CheckCurrentConfig", "license=no+licence").Text);
            // The licence is a comma-and-space list, URL-encoded as %2C and +; because it names
            // the filter, nothing is reported.
            Assert.Contains("\"unlicensed\":[]", Post("/Home/CheckCurrentConfig", "license=SiteCoach%2C+SiteCash").Text);

            // Setting the configuration to the licence type changes it until nothing is
            // unlicensed, and the export shows the uncovered plugin with enabled set to false.
            Assert.Contains("\"unlicensed\":[]", Post("/Home/SetConfigToLicense", "LicenseType=SiteCash").Text);
            var plugin = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Elements(Config + "plugin").Single(element => (string)element.Attribute("name") == "SiteCoach");
            Assert.Equal("false", (string)plugin.Attribute("enabled"));
        }

        [Fact]
        public void ContentFilterUpdateUrlDialogShowsTheUrlAndTakesAValidOne()
        {
            Open();
            // No import happens here, so the dialog shows the model's default update URL.
            Assert.Contains("value=\"updates.example/sitecoach4/coachinfo.xml\"", Post("/SiteCoach/EditUpdateUrl", "").Text);
            // A path with the https protocol is accepted and stored.
            Post("/SiteCoach/UpdateUrl", "SafeUrl.Path=lists.example/coach.xml&SafeUrl.Protocol=https://");
            // The same post with an empty protocol is not taken, so the URL stored by the previous
            // post remains, as the next assertion checks.
            Post("/SiteCoach/UpdateUrl", "SafeUrl.Path=lists.example/other.xml&SafeUrl.Protocol=");
            Assert.Contains("value=\"lists.example/coach.xml\"", Post("/SiteCoach/EditUpdateUrl", "").Text);
        }

        [Fact]
        public void WindowManagerTakesTheNewerWindowRulesChosenFromItsUpdateDialog()
        {
            Open();
            // The sample has version 1 of the rules; version 2 adds a window, a sub-window of
            // another and removes a third.
            Import(File.ReadAllText(SampleConfiguration));
            // The dialog is opened before any item action, as every other window manager sequence
            // in this file does.
            Assert.Equal(200, Get("/WindowManager/Dialog").Status);
            string update = Get("/WindowManager/UpdateDialog").Text;
            // The update dialog offers one named checkbox for each change between the rule
            // versions.
            foreach (string choice in new[] { "c0c2", "c2c1", "c1c3" })
                Assert.Contains("name=\"" + choice + "\"", update);

            // All three changes are picked in one update post; selectedIndex is -1 as for an add,
            // since no item is selected, and the returned list holds the two windows left.
            var windows = Items(Post("/WindowManager/ItemAction", "actionType=update&selectedIndex=-1&c0c2=true&c2c1=true&c1c3=true").Text);
            Assert.Equal(new[] { "Internet Options / #32770", "Save as / #32770" }, windows);
            // The editor's list reaches the configuration only through this post, and only then
            // does the export show the new sub-window and version 2.
            Post("/WindowManager/UpdateConfigFromWindowManager", "");
            var manager = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Element(Config + "windowmanager");
            // The first window's sub-window titled Delete is one of the changes picked above.
            Assert.Equal("Delete", (string)manager.Elements(Config + "window").First().Element(Config + "subwindow").Element(Config + "title"));
            Assert.Equal("2", (string)manager.Element(Config + "lang").Attribute("version"));
        }

        [Fact]
        public void WindowManagersDefaultRulesChosenTwiceKeepOneSubwindow()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            Assert.Equal(200, Get("/WindowManager/Dialog").Status);
            // Choosing the default rules a second time must replace the first result rather than
            // add to it.
            Post("/WindowManager/ItemAction", "actionType=makedefault&selectedIndex=-1");
            Post("/WindowManager/ItemAction", "actionType=makedefault&selectedIndex=-1");
            Post("/WindowManager/UpdateConfigFromWindowManager", "");
            var window = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Element(Config + "windowmanager")
                .Elements(Config + "window").Single(w => (string)w.Attribute("id") == "1");
            // Window 1 keeps exactly one sub-window after the two default choices.
            Assert.Single(window.Elements(Config + "subwindow"));
        }

        [Fact]
        public void VoIPZoneKeepsTheFeeAndRateAsTyped()
        {
            Open();
            // Opening the add dialog first gives the hidden fields that Hidden copies into the
            // action post, as the browser would.
            string form = Post("/VoIP/ZoneDialog", "actionType=add&selectedIndex=-1&selectedCapIndex=0").Text;
            const string zone = "NameString=Local&PaymentMode=2&FeeDouble=0.29&RateDouble=0.57&hasfee=true";
            Post("/VoIP/ZoneAction", "actionType=add&selectedIndex=-1&selectedCapIndex=0&" + zone + Hidden(form, zone));
            string config = Get("/Home/GetConfiguration").Text;
            // The fee and rate typed as 0.29 and 0.57 appear as 2900 and 5700, that is, multiplied
            // by 10,000.
            Assert.Contains("fee=\"2900\"", config);
            Assert.Contains("rate=\"5700\"", config);
        }

        [Fact]
        public void SurfAreaEditorKeepsHiddenUrlsOutOfItsListAndInTheConfiguration()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            var urls = Items(Post("/SurfArea/Action", "actionType=add&selectedIndex=-1&SafeUrl.Path=news.example&SafeUrl.Protocol=http://").Text);
            Assert.Equal(new[] { "http://intranet.local/", "http://news.example" }, urls);
            // The hidden URL is still in the configuration with its hidden attribute, so the
            // editor hides it from the list without dropping it.
            Assert.Contains("<url hidden=\"true\">http://intranet.local/admin</url>", Get("/Home/GetConfiguration").Text);
        }

        [Fact]
        public void LanguageChangeKeepsTheMarkedConfigurationAndStringsLoadByIdAndLanguage()
        {
            string page = Open().Text;
            // The main page lists each language as a link with its flag image and display name.
            Assert.Contains("<a href=\"/String/ChangeLanguage/1033\"><img src=\"/Content/images/flags/1033.png\" alt=\"\" /> English (United States)</a>", page);
            Import(File.ReadAllText(SampleConfiguration));
            // Posting changeLanguage through TryUpdateConfig keeps the imported configuration
            // across the language change that follows.
            Post("/Home/TryUpdateConfig", "changeLanguage=1033");
            try
            {
                // The language change answers with a redirect to the site root.
                Assert.Equal("/", Get("/String/ChangeLanguage/1033").Location);
                // The main page takes the language from LocaleID and keeps the configuration.
                Assert.Contains("(1033)", Open().Text);
                Assert.Contains("<max-browserwindows>3</max-browserwindows>", Get("/Home/GetConfiguration").Text);
                // LoadStringTable takes repeated values parameters and uses the current language,
                // now English; the reply maps each id to its text.
                Assert.Equal("{\"24000\":\"Language\",\"1000\":\"This field is required.\"}", Get("/String/LoadStringTable?values=24000&values=1000").Text);
                // The by-language call takes ids as one comma-separated list and an explicit
                // language: id 24000 comes back in German while 1000 gives the same English text
                // as before.
                Assert.Equal("{\"24000\":\"Sprache\",\"1000\":\"This field is required.\"}", Get("/String/LoadStringTableByLanguage?lang=1031&stringIds=24000,1000").Text);
            }
            finally
            {
                // The fixture starts in German (1031), and other tests expect that, so the
                // language is set back whatever the outcome.
                Get("/String/ChangeLanguage/1031");
            }
        }

        [Fact]
        public void FormatDataBecomesTheSystemsAndTheConfigurationsCurrencyAndItsLanguageGivesDefaults()
        {
            Open();
            // The system settings set again at the end, and the base of the isNew posts; %24, %2C
            // and %3B are the encoded dollar sign, comma and semicolon.
            const string system = "currency=%24&digits=2&placement=0&locale=1033&decimalseperator=.&currencygroupseperator=%2C&currencyseperator=.&currencygroupsize=3%3B0&listsep=%2C";
            try
            {
                // isNew=false writes the values as given, and GetFormatData then returns the same
                // JSON text.
                string format = Post("/System/SetFormatData", "isNew=false&currency=EUR&digits=3&placement=3&locale=1031&decimalseperator=%2C&currencygroupseperator=.&currencyseperator=%2C&currencygroupsize=3%3B0&listsep=%3B").Text;
                Assert.Equal(format, Get("/System/GetFormatData").Text);
                foreach (string value in new[] { "\"currency\":\"EUR\"", "\"isosymbol\":\"EUR\"", "\"digits\":3", "\"placement\":3", "\"locale\":1031", "\"decimalseperator\":\",\"", "\"currencygroupsize\":\"3;0\"", "\"listsep\":\";\"" })
                    Assert.Contains(value, format);
                // The currency is read from the plugin whose name attribute matches, inside the
                // exported configuration.
                var currency = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Elements(Config + "plugin").Single(plugin => (string)plugin.Attribute("name") == "SiteCash").Element(Config + "currency");
                // The symbol and the ISO symbol both become EUR, and digits and placement both 3,
                // as posted.
                Assert.Equal(new[] { "1031", "EUR", "EUR", "3", "3" }, new[] { "locale", "symbol", "isosymbol", "digits", "placement" }.Select(name => (string)currency.Element(Config + name)));
                // Defaults follow the posted locale 1031, not the posted values: its group size is
                // "3" where "3;0" was posted.
                foreach (string value in new[] { "\"decimalseperator\":\",\"", "\"currencygroupseperator\":\".\"", "\"currencygroupsize\":\"3\"", "\"listsep\":\";\"" })
                    Assert.Contains(value, Get("/System/GetDefaultData").Text);
                // The ISO code is looked up from the locale id alone and returned as a JSON
                // string.
                Assert.Equal("\"JPY\"", Get("/System/GetISOFromLCID?LCID=1041").Text);

                // A new currency is read from the system's settings just written.
                Assert.Contains("\"currency\":\"$\",\"isosymbol\":\"USD\",\"digits\":2,\"placement\":0,\"locale\":1033", Post("/System/SetFormatData", "isNew=true&" + system).Text);
                // A locale whose sublanguage isn't the default one keeps it: British English pays in pounds.
                Assert.Contains("\"isosymbol\":\"GBP\",\"digits\":2,\"placement\":0,\"locale\":2057", Post("/System/SetFormatData", "isNew=true&" + system.Replace("locale=1033", "locale=2057")).Text);
            }
            finally
            {
                // Writes the system values back so later tests see the starting format data.
                Post("/System/SetFormatData", "isNew=true&" + system);
            }
        }

        [Fact]
        public void NoticesAreShownUntilSentWithDoNotShowAgainAndHelpIdsGiveTheirPages()
        {
            // Each notice flag under the site's key is set to null, after which the test expects
            // every notice to show.
            foreach (string notice in new[] { "ShowNotice", "ShowScreenNotice", "VersionHistoryShown" })
                host.Set(ConfigServerHost.GarmeVanKey + @"\WebConfig", notice, null);
            string page = Open().Text;
            Assert.Contains("action=\"/System/GarmeVanNoticeAction\"", page);
            Assert.Contains("<li>Configuration in the browser.</li>", page);
            // The screen saver notice belongs to the System page content, not to the main page.
            Func<string> screenSaver = () => Get("/Home/GetContent?TryLoadPageId=System").Text;
            Assert.Contains("action=\"/System/GarmeVanScreenNoticeAction\"", screenSaver());

            // Posting without dontshow leaves the notice in place; only dontshow=true hides it.
            Post("/System/GarmeVanScreenNoticeAction", "");
            Assert.Contains("action=\"/System/GarmeVanScreenNoticeAction\"", screenSaver());
            Post("/System/GarmeVanScreenNoticeAction", "dontshow=true");
            Assert.DoesNotContain("action=\"/System/GarmeVanScreenNoticeAction\"", screenSaver());
            // The main notice and the version history are hidden as well, so the next main page
            // shows neither.
            Post("/System/GarmeVanNoticeAction", "dontshow=true");
            Post("/System/GarmeVanVersionHistoryAction", "dontshow=true");
            page = Open().Text;
            Assert.DoesNotContain("action=\"/System/GarmeVanNoticeAction\"", page);
            Assert.DoesNotContain("Configuration in the browser.", page);
            // Posting the three actions without dontshow makes the notices show again, which the
            // last check confirms and which leaves the shared server as it was found.
            Post("/System/GarmeVanNoticeAction", "");
            Post("/System/GarmeVanScreenNoticeAction", "");
            Post("/System/GarmeVanVersionHistoryAction", "");
            Assert.Contains("action=\"/System/GarmeVanNoticeAction\"", Open().Text);

            // A known help id answers with a JSON url and an isExtern flag; an unknown one answers
            // with an empty body.
            Assert.Equal("{\"url\":\"/Help/index.htm\",\"isExtern\":false}", Get("/System/GetHelpPath/1").Text);
            Assert.Equal("", Get("/System/GetHelpPath/99").Text);
        }

        [Fact]
        public void DeviceEditorsSetAndGetTheirDeviceXmlAndListTheDevices()
        {
            Open();
            const string mat = "6fb4b7a7-f1eb-4422-a78b-c23680c74c39", reader = "9a3e2d5c-0000-4000-8000-000000000001";
            // SetDeviceXML returns the activator list as JSON, with element values turned into
            // typed JSON, comport and idletime as numbers and enabled as a boolean.
            string activators = Post("/ActivatorDevice/SetDeviceXML", "clsid=" + mat + "&xml=" + HttpUtility.UrlEncode("<screensaver-activators loadonlyactive=\"true\"><activator name=\"Larco COM mat\" clsid=\"" + mat + "\" enabled=\"true\"><comport>3</comport><idletime>5</idletime></activator></screensaver-activators>")).Text;
            Assert.Contains("\"clsid\":\"" + mat + "\",\"enabled\":true,\"comport\":3,\"idletime\":5", activators);
            // GetDevices returns exactly the text that SetDeviceXML returned.
            Assert.Equal(activators, Post("/ActivatorDevice/GetDevices", "").Text);
            Assert.Contains("<comport>3</comport>", Post("/ActivatorDevice/GetDevicesXML", "").Text);

            Post("/PaymentDevice/SetDeviceXML", "clsid=" + reader + "&xml=" + HttpUtility.UrlEncode("<device-data clsid=\"" + reader + "\" enabled=\"true\"><port>COM2</port></device-data>"));
            Assert.Contains("<port>COM2</port>", Get("/PaymentDevice/GetDeviceXML?clsid=" + reader).Text);
            // Only enabled devices are listed as active, so the list is empty after the same
            // device is written with enabled set to false.
            Assert.Equal("[\"" + reader + "\"]", Get("/PaymentDevice/GetActiveDevices").Text);
            // GetDevices is keyed by clsid; attributes get an @ prefix and every value is a
            // string.
            Assert.Equal("{\"" + reader + "\":{\"@clsid\":\"" + reader + "\",\"@enabled\":\"true\",\"port\":\"COM2\"}}", Post("/PaymentDevice/GetDevices", "").Text);
            Post("/PaymentDevice/SetDeviceXML", "clsid=" + reader + "&xml=" + HttpUtility.UrlEncode("<device-data clsid=\"" + reader + "\" enabled=\"false\"><port>COM4</port></device-data>"));
            Assert.Contains("<port>COM4</port>", Get("/PaymentDevice/GetDeviceXML?clsid=" + reader).Text);
            Assert.Equal("[]", Get("/PaymentDevice/GetActiveDevices").Text);

            // The monitor number chooses which XML is stored: 1 takes the screensaver element and
            // 3 the multimonitor element, and each reads back by the same number.
            Post("/ScreenSaver/SetScreenSaverXML", "monitor=1&xml=" + HttpUtility.UrlEncode("<screensaver enabled=\"true\"><idletime>42</idletime></screensaver>"));
            Assert.Contains("<idletime>42</idletime>", Get("/ScreenSaver/GetScreenSaverXML?monitor=1").Text);
            Post("/ScreenSaver/SetScreenSaverXML", "monitor=3&xml=" + HttpUtility.UrlEncode("<multimonitor enabled=\"true\"><interval>9</interval></multimonitor>"));
            Assert.Contains("<interval>9</interval>", Get("/ScreenSaver/GetScreenSaverXML?monitor=3").Text);

            // The camera plugin is switched on through a model field, and the lambda reads its
            // enabled attribute from a fresh export each time.
            Post("/Home/UpdateConfig", "Configuration.garmevanconfiguration.sitecam.enabled=true");
            Func<string> sitecam = () => (string)XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Elements(Config + "plugin").Single(plugin => (string)plugin.Attribute("name") == "SiteCam").Attribute("enabled");
            Assert.Equal("true", sitecam());
            // The reset action switches that plugin off again.
            Post("/Videomail/Reset", "");
            Assert.Equal("false", sitecam());
        }

        [Fact]
        public void ScriptTestAndUITestPagesRender()
        {
            Open();
            var script = Get("/ScriptTest/Index");
            Assert.Equal(200, script.Status);
            // The script test page embeds the string table as a JavaScript object with the
            // current-language texts.
            Assert.Contains("var strings = { 23001: 'Kiosk configuration', 1000: 'This field is required.' };", script.Text);
            // The skins path sits in a JavaScript string literal, so each backslash is doubled: a
            // sample path a\b appears as a\\b\\Skins.
            Assert.Contains("skins: '" + host.Sample.Replace("\\", "\\\\") + "\\\\Skins'", script.Text);
            var ui = Get("/UITest/Index");
            Assert.Equal(200, ui.Status);
            // Each part checks one section of the UI test page, including a German entry in the
            // language list and the formatted sample amount.
            foreach (string part in new[] { "<div id=\"header\">", "<form id=\"format-form\"", "'i1031':'German (Germany)'", "<p id=\"format-sample\">1234.50 $</p>", "<ul id=\"version-history\">" })
                Assert.Contains(part, ui.Text);
        }

        /// <summary>
        /// Every list editor: the requests that open its parent, its dialog and action, the
        /// indexes of the parent, the form of an added item and of its edit with the texts the
        /// list shows for them, and a form whose required field is empty (null: none is required).
        /// </summary>
        public static IEnumerable<object[]> ListEditors()
        {
            // URL forms bound under the SafeUrl prefix; the Empty variant leaves the protocol
            // blank and is the form that must be refused.
            const string url = "SafeUrl.Path=shop.example&SafeUrl.Protocol=http://", urlEdit = "SafeUrl.Path=hall.example&SafeUrl.Protocol=https://", urlEmpty = "SafeUrl.Path=shop.example&SafeUrl.Protocol=";
            // The same three forms for editors that bind the URL fields without the prefix.
            const string safeUrl = "Path=shop.example&Protocol=http://", safeUrlEdit = "Path=hall.example&Protocol=https://", safeUrlEmpty = "Path=shop.example&Protocol=";
            // The texts the list shows for the URL forms: protocol followed by path.
            const string shop = "http://shop.example", hall = "https://hall.example";
            // Parent requests: window dialogs need the manager dialog open first, and address
            // dialogs need a zone dialog opened for an add.
            const string windows = "GET /WindowManager/Dialog", zone = "POST /VoIP/ZoneDialog?actionType=add&selectedIndex=-1&selectedCapIndex=0";
            // Columns in order: parent requests as METHOD path pairs separated by spaces, the
            // dialog route without a leading slash, extra index fields appended to every request,
            // the add form and its list text, the edit form and its list text, and the refused
            // form or null. For example, the zone URL row first adds zone Shop through its parent
            // request and then sends selectedParentIndex=0 to edit that zone's URLs.
            var editors = new[]
            {
                new[] { "", "ApplicationsFile/Dialog", "", "title=Notes&filename=/usr/bin/notes", "Notes (/usr/bin/notes)", "title=Editor&filename=/usr/bin/editor", "Editor (/usr/bin/editor)", "title=&filename=/usr/bin/notes" },
                new[] { "POST /ApplicationsFile/Dialog?actionType=add&selectedIndex=-1", "ApplicationsFile/IndirectProgramDialog", "", "Path=/usr/bin/helper", "/usr/bin/helper", "Path=/usr/bin/other", "/usr/bin/other", null },
                new[] { "", "BrowserZones/Dialog", "", "zonename=Shop&skinname=Metro", "Shop (Metro)", "zonename=Hall&skinname=Metro", "Hall (Metro)", null },
                new[] { "POST /BrowserZones/Action?actionType=add&selectedIndex=-1&zonename=Shop", "BrowserZones/UrlDialog", "&selectedParentIndex=0", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "DeleteFolder/Dialog", "", "Path=/tmp/downloads", "/tmp/downloads", "Path=/tmp/other", "/tmp/other", null },
                new[] { "", "DownloadAllowed/Dialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "ExcludeString/Dialog", "", safeUrl, shop, safeUrlEdit, hall, safeUrlEmpty },
                new[] { "", "Pattern/Dialog", "", "pattern=casino&allowrestrict=1", "casino", "pattern=poker", "poker", "pattern=" },
                new[] { "", "FileManager/Dialog", "", "Path=/home/kiosk", "/home/kiosk", "Path=/media", "/media", null },
                new[] { "", "Fullscreen/Dialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "MaintenanceDay/Dialog", "", "hour=6&minute=30&action=1&weekday=2", "Shut down Wednesday 06:30:00", "hour=22&minute=0&action=0&weekday=4", "Reboot Friday 22:00:00", null },
                new[] { "", "Printer/Dialog", "", "name=Laser&chargeforprinting=true&price=0.25", "Laser", "name=Inkjet", "Inkjet", null },
                new[] { "", "ScriptUrl/Dialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "SurfArea/Dialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "SurfArea/DialogList", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "TouchScreenUrl/Dialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "SiteRemote/HeatmapDialog", "", safeUrl, shop, safeUrlEdit, hall, safeUrlEmpty },
                new[] { "", "PaymentDevices/ZoneRatesDialog", "", "name=Shop&debitmode=0&percentage=50", "Shop", "name=Hall&percentage=25", "Hall", "name=" },
                new[] { "POST /PaymentDevices/ZoneRatesDialog?actionType=add&selectedIndex=-1", "PaymentDevices/SearchPatternUrlDialog", "", url, shop, urlEdit, hall, urlEmpty },
                new[] { "", "PaymentDevices/TimeZoneDataDialog", "", "days=1100000&colors=000000000000111111111111&GreyPrice=1.5&BluePrice=2&GreenPrice=", "1100000 000000000000111111111111", "days=0000011", "0000011 000000000000111111111111", null },
                new[] { "", "VoIP/ZoneDialog", "&selectedCapIndex=0", "NameString=Local&PaymentMode=2&FeeDouble=0.05&RateDouble=0.50&hasfee=true", "Local", "NameString=City&FeeDouble=0.10&RateDouble=1.00", "City", "NameString=&PaymentMode=2&FeeDouble=0.05&RateDouble=0.50" },
                new[] { zone, "VoIP/AddressDialog", "", "text=0301234", "0301234", "text=0401234", "0401234", "text=" },
                new[] { zone, "VoIP/SkypeAddressDialog", "", "text=kiosk.shop", "kiosk.shop", "text=kiosk.hall", "kiosk.hall", null },
                new[] { "", "VoIP/ServiceDialog", "", "name=Help desk&address=0301234&mode=VoIP", "Help desk: 0301234", "name=Support&address=support.example&mode=Web", "Support: support.example", "name=&address=0301234&mode=VoIP" },
                new[] { windows, "WindowManager/ItemDialog", "", "name=Print&className=%2332770&enumsubwindows=0", "Print / #32770", "name=Save as&className=%2332770", "Save as / #32770", null },
                new[] { windows + " POST /WindowManager/ItemDialog?actionType=add&selectedIndex=-1", "WindowManager/SubwindowDialog", "", "name=OK&className=Button&controlid=1", "OK / Button", "name=Cancel&className=Button&controlid=2", "Cancel / Button", null },
            };
            // MemberData needs one object array per case; Cast keeps each string, and a null last
            // column stays null.
            return editors.Select(editor => editor.Cast<object>().ToArray());
        }

        /// <summary>
        /// The dialog's hidden fields that the form doesn't post already, as a browser adds them.
        /// </summary>
        static string Hidden(string dialog, string form)
        {
            // Only field names are kept, the part before the first equals sign, so a field posted
            // with any value is left out of the result.
            var posted = form.Split('&').Select(field => field.Split('=')[0]).ToList();
            // The pattern needs name before type="hidden" and value in that order within one input
            // tag. Each value is HTML-decoded from the markup and URL-encoded for the post, and
            // each pair starts with an ampersand so the result can be appended to the form: a
            // hidden input Id with value a&amp;b becomes &Id=a%26b.
            return string.Concat(Regex.Matches(dialog, "<input[^>]* name=\"([^\"]*)\"[^>]* type=\"hidden\" value=\"([^\"]*)\"").Cast<Match>()
                .Where(field => !posted.Contains(field.Groups[1].Value))
                .Select(field => "&" + field.Groups[1].Value + "=" + HttpUtility.UrlEncode(WebUtility.HtmlDecode(field.Groups[2].Value))));
        }

        static List<string> Items(string list)
        {
            // Only list items holding plain text match; each is HTML-decoded and trimmed.
            // Validation messages are list items too, so they appear among the results.
            return Regex.Matches(list, "<li>([^<]*)</li>").Cast<Match>().Select(item => WebUtility.HtmlDecode(item.Groups[1].Value).Trim()).ToList();
        }

        [Theory, MemberData(nameof(ListEditors))]
        public void ListEditorAddsEditsAndDeletesAnItemAndRefusesAnEmptyRequiredField(string parent, string dialog, string indexes, string add, string added, string edit, string edited, string invalid)
        {
            Open();
            // Each METHOD path pair of the parent column is sent in turn with the session cookies,
            // and each must answer 200 before the dialog is used.
            foreach (Match request in Regex.Matches(parent, "(GET|POST) (\\S+)"))
                Assert.Equal(200, host.Send(request.Groups[1].Value, request.Groups[2].Value, cookies).Status);
            // The action route comes from the dialog route by replacing every "Dialog":
            // VoIP/ZoneDialog becomes /VoIP/ZoneAction and SurfArea/DialogList becomes
            // /SurfArea/ActionList.
            string action = "/" + dialog.Replace("Dialog", "Action");
            dialog = "/" + dialog;

            // The add dialog must post to the derived action, which shows the mapping above holds
            // for this editor.
            var form = Post(dialog, "actionType=add&selectedIndex=-1" + indexes).Text;
            Assert.Contains("<form action=\"" + action + "\" method=\"post\">", form);
            // Hidden is given the add form so fields already posted are not sent twice.
            var items = Items(Post(action, "actionType=add&selectedIndex=-1" + indexes + "&" + add + Hidden(form, add)).Text);
            // The position of the added text is used as selectedIndex for the edit and the delete;
            // if it is missing the assertion message lists what was shown.
            int index = items.IndexOf(added);
            Assert.True(index >= 0, string.Join(", ", items));

            // The value of the first field, URL-decoded, must appear in the edit form:
            // "title=Notes&filename=/usr/bin/notes" gives Notes and "name=Help desk&..." gives
            // Help desk.
            string shown = HttpUtility.UrlDecode(add.Split('&')[0].Split('=')[1]);
            form = Post(dialog, "actionType=edit&selectedIndex=" + index + indexes).Text;
            Assert.Contains("value=\"" + HttpUtility.HtmlAttributeEncode(shown) + "\"", form);
            // The edit replaces the item in place, so the new text sits at the same index and the
            // old text is gone.
            items = Items(Post(action, "actionType=edit&selectedIndex=" + index + indexes + "&" + edit + Hidden(form, edit)).Text);
            Assert.Equal(edited, items[index]);
            Assert.DoesNotContain(added, items);

            // Deleting by the same index removes the edited item.
            items = Items(Post(action, "actionType=delete&selectedIndex=" + index + indexes).Text);
            Assert.DoesNotContain(edited, items);
            // Rows with null have no required field to leave empty, so the refusal check is
            // skipped.
            if (invalid != null)
            {
                string refused = Post(action, "actionType=add&selectedIndex=-1" + indexes + "&" + invalid).Text;
                Assert.Contains("<li>This field is required.</li>", refused);
                // Apart from the error item, the refused add returns the list just as it was after
                // the delete.
                Assert.Equal(items, Items(refused).Where(item => item != "This field is required.").ToList());
            }
        }

        [Fact]
        public void TimeZonePriceThatIsNoNumberIsRefused()
        {
            Open();
            // GreyPrice is not a number, so the add is refused by the binding of that field.
            var refused = Post("/PaymentDevices/TimeZoneDataAction", "actionType=add&selectedIndex=-1&days=1100000&colors=000000000000111111111111&GreyPrice=abc");
            // The only list item is the binding message, so nothing was added to the list.
            Assert.Equal(new[] { "The value 'abc' is not valid for GreyPrice." }, Items(refused.Text));
        }
    }

    /// <summary>
    /// The site's remote-management registration against the remote client service stand-in,
    /// which an appSettings file of the site (SrcService.config) names; a server of its own, as
    /// the file must be there when the site starts.
    /// </summary>
    public class WebConfigurationRemoteManagementTests
    {
        /// <summary>
        /// A new jar per test instance; the site used here is its own server, not a shared fixture.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();

        [Fact]
        public void RemoteManagementActionsRegisterReportTheStatusAndUnregister()
        {
            // The service port comes from the JSON-RPC tests' free-port helper, and the settings
            // file points the site at it.
            int port = JsonRpcTests.FreePort();
            string settings = Path.Combine(ConfigServerHostRoot(), "026_WebConfiguration", "SrcService.config");
            // The file names a net.tcp address on the local port, and it is written before the
            // site is created because the site reads it when it starts.
            File.WriteAllText(settings, "<appSettings><add key=\"SrcServiceAddress\" value=\"net.tcp://127.0.0.1:" + port + "/SrcService\" /></appSettings>");
            try
            {
                // The service is started before the site and disposed after it, since using blocks
                // dispose in reverse order.
                using (var service = new SrcService.k_SrcService(port))
                using (var site = new ConfigServerHost())
                {
                    // The only account the service knows; the registration below succeeds with
                    // this password and fails with another.
                    service.Accounts["kiosk"] = "secret";
                    site.Send("GET", "/Home/Index?guid=" + site.Guid, cookies);
                    // The form ends with "password=", so appending a password completes it.
                    string form = "hostName=portal.example&port=8086&machineName=KIOSK-9&userName=kiosk&mobileNo=&streetAddress=&city=Ulm&postalCode=&state=&country=&notes=&replaceIfNameExists=false&password=";
                    // A wrong password answers with a code as plain text instead of "Success".
                    Assert.Equal("104", site.Send("POST", "/SiteRemote/RegisterSRServer", cookies, Encoding.UTF8.GetBytes(form + "wrong")).Text);
                    Assert.Equal("Success", site.Send("POST", "/SiteRemote/RegisterSRServer", cookies, Encoding.UTF8.GetBytes(form + "secret")).Text);
                    Assert.Equal("KIOSK-9", service.MachineName);
                    // The service stores the address fields as a list; the city is the second
                    // entry.
                    Assert.Equal("Ulm", service.Address[1]);

                    // An empty body is enough for the status request.
                    string status = site.Send("POST", "/SiteRemote/GetSRStatus", cookies, new byte[0]).Text;
                    // The status JSON holds each value as a string, including the registration
                    // flag, and its machine guid must match the one the service holds.
                    foreach (string value in new[] { "\"Registered\":\"True\"", "\"ServerName\":\"portal.example\"", "\"Port\":\"8086\"", "\"MachineName\":\"KIOSK-9\"", "\"TeamName\":\"kiosk\"", "\"MachineGuid\":\"" + service.MachineGuid + "\"" })
                        Assert.Contains(value, status);

                    Assert.Equal("Success", site.Send("POST", "/SiteRemote/UnregisterSRServer", cookies, Encoding.UTF8.GetBytes("userName=kiosk&password=secret")).Text);
                    // Unregistering with the same account clears the service's registration, and
                    // the status then says False.
                    Assert.False(service.Registered);
                    Assert.Contains("\"Registered\":\"False\"", site.Send("POST", "/SiteRemote/GetSRStatus", cookies, new byte[0]).Text);
                }
            }
            finally
            {
                // The settings file is removed even when the test fails, so it does not outlive
                // the test.
                File.Delete(settings);
            }
        }

        internal static string ConfigServerHostRoot()
        {
            // Walks up from the test binaries folder until a folder containing 003_ConfigServer is
            // found, which is the root the site folders hang from.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "003_ConfigServer")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            return root;
        }
    }
}

namespace Enterprise.Tests
{
    /// <summary>
    /// A copy of the site whose settings name the vendor's stand-in (stubs/VendorServices) on a free
    /// port, over a copy of the sample installation (the downloads write into it) whose current
    /// log (Log\Current) is a file of its own; ConfigServer serves it.
    /// </summary>
    public sealed class WebConfigurationVendorHost : IDisposable
    {
        /// <summary>
        /// The server of the copied site over the copied installation.
        /// </summary>
        public readonly ConfigServerHost Site;
        /// <summary>
        /// Installation copy that downloads and updates write into; tests read its files to see
        /// what changed.
        /// </summary>
        public readonly string Installation;
        /// <summary>
        /// Log file inside the temp folder, which the site's log setting points to and tests
        /// rewrite freely.
        /// </summary>
        public readonly string Log;
        /// <summary>
        /// A unique folder holding the site copy, the installation copy and the log; Dispose
        /// deletes it recursively.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), "vendorsite-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Data folder that the vendor service is started with, each time StartVendor runs.
        /// </summary>
        readonly string data;
        /// <summary>
        /// The port is chosen once, so a restarted vendor service listens where the rewritten
        /// Web.config already points.
        /// </summary>
        readonly int port = JsonRpcTests.FreePort();
        /// <summary>
        /// Replaced by each StartVendor call.
        /// </summary>
        VendorServices.k_VendorServices services;

        public WebConfigurationVendorHost()
        {
            string root = WebConfigurationRemoteManagementTests.ConfigServerHostRoot();
            data = Path.Combine(root, "stubs", "VendorServices", "data");
            string site = Path.Combine(temp, "site");
            Installation = Path.Combine(temp, "installation");
            // The names left out apply only to direct subfolders of the source folder, because the
            // recursive call passes none.
            Copy(Path.Combine(root, "026_WebConfiguration"), site, "src", "obj");
            Copy(Path.Combine(root, "stubs", "GarmeVanInstallation"), Installation, "GarmeVan");
            string settings = Path.Combine(site, "Web.config");
            // Every ":8890/" in the copied Web.config becomes the free port, so the site's vendor
            // addresses reach the local service.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace(":8890/", ":" + port + "/"));
            Log = Path.Combine(temp, "kiosk.log");
            // The vendor service is started before the site is created.
            StartVendor();
            Site = new ConfigServerHost(site, Installation);
            // Before the site first reads it (Mono's registry keeps what a process has read).
            Site.Set(ConfigServerHost.GarmeVanKey + @"\Log", "Current", Log);
        }

        /// <summary>
        /// Copies files first, then subfolders recursively; File.Copy is not allowed to overwrite,
        /// which holds because the target folder is new.
        /// </summary>
        static void Copy(string from, string to, params string[] leftOut)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from).Where(folder => !leftOut.Contains(Path.GetFileName(folder))))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        /// <summary>
        /// Used by the constructor and after a test stops the service, so later tests in the shared
        /// fixture find it running again.
        /// </summary>
        public void StartVendor()
        {
            services = new VendorServices.k_VendorServices(port, data);
        }

        /// <summary>
        /// Makes the site's vendor calls fail, so tests can see how the site answers without the
        /// service.
        /// </summary>
        public void StopVendor()
        {
            services.Dispose();
        }

        /// <summary>
        /// The site is disposed first, then the service, then the temp tree with the site copy, the
        /// installation copy and the log.
        /// </summary>
        public void Dispose()
        {
            Site.Dispose();
            services.Dispose();
            Directory.Delete(temp, true);
        }
    }

    /// <summary>
    /// What the site asks of the vendor's online services: update versions, the knowledge base,
    /// the skin gallery, the program patcher and the VoIP zones, with the stand-in and without it.
    /// </summary>
    public class WebConfigurationVendorTests : IClassFixture<WebConfigurationVendorHost>
    {
        /// <summary>
        /// Same configuration namespace as above, for reading saved and exported configurations.
        /// </summary>
        static readonly XNamespace Config = "urn:schemas-garmevan-com:configuration";
        readonly WebConfigurationVendorHost vendor;
        readonly ConfigServerHost host;
        readonly CookieContainer cookies = new CookieContainer();

        public WebConfigurationVendorTests(WebConfigurationVendorHost vendor)
        {
            this.vendor = vendor;
            host = vendor.Site;
            // Each test gets a new instance and so a new session, opened here before the test body
            // runs.
            Assert.Equal(200, Get("/Home/Index?guid=" + host.Guid).Status);
        }

        ConfigServerHost.Answer Get(string path)
        {
            return host.Send("GET", path, cookies);
        }

        ConfigServerHost.Answer Post(string path, string form)
        {
            return host.Send("POST", path, cookies, Encoding.UTF8.GetBytes(form));
        }

        [Fact]
        public void UpdateChecksAndSearchesAnswerFromTheVendorAndTheirOwnErrorWithoutIt()
        {
            // The site speaks German (the fixture's LocaleID): the German update service.
            Assert.Contains("\"update\":{\"Version\":{\"Major\":4,\"Minor\":3,\"Build\":0,", Post("/Home/GetUpdateVersion", "").Text);
            // GetVersion reports the vendor's latest version, GetCurrentVersion the installed one.
            Assert.StartsWith("{\"Version\":\"4.3.1\",", Get("/Online/GetVersion").Text);
            Assert.StartsWith("{\"Version\":\"4.2.0.0\"", Get("/Online/GetCurrentVersion").Text);
            // This search is over the site's own pages; it still finds the screen saver page once
            // the vendor service is stopped.
            Assert.Contains("\"Id\":\"ScreenSaver\"", Get("/Online/Search/idle").Text);
            // The vendor returns three results, each serialised as an empty object, and the total.
            Assert.Equal("{\"SearchResult\":[{},{},{}],\"Total\":3}", Get("/Online/SearchOnline/screen").Text);
            Assert.Contains("\"remote\":2}", Post("/VoIP/VersionNumbers", "").Text);

            // The restart in finally keeps the service available to the other tests of the
            // fixture.
            vendor.StopVendor();
            try
            {
                // Without the vendor, no update is reported but the current version is still
                // returned.
                Assert.Contains("\"update\":null,\"current\":{", Post("/Home/GetUpdateVersion", "").Text);
                var version = Get("/Online/GetVersion");
                // GetVersion fails with 500 and passes on the connection error text.
                Assert.Equal(500, version.Status);
                Assert.Contains("Connection refused", version.Text);
                // Online search falls back to a null result with a total of 0 instead of an error
                // status.
                Assert.Equal("{\"SearchResult\":null,\"Total\":0}", Get("/Online/SearchOnline/screen").Text);
                Assert.Contains("\"Id\":\"ScreenSaver\"", Get("/Online/Search/idle").Text);
                // The patcher and zone updates answer 503 when the vendor is not reachable.
                Assert.Equal(503, Post("/Maintenance/UpdateProgramPatcher", "").Status);
                Assert.Equal(503, Post("/VoIP/UpdateZoneData", "").Status);
                // With no vendor, the remote version number becomes 0.
                Assert.Contains("\"remote\":0}", Post("/VoIP/VersionNumbers", "").Text);
            }
            finally
            {
                vendor.StartVendor();
            }
        }

        [Fact]
        public void OnlineSearchAsksInTheSiteLanguageAndInEveryLanguageForGerman()
        {
            // In German the online search finds three results.
            Assert.Contains("\"Total\":3}", Get("/Online/SearchOnline/screen").Text);
            Get("/String/ChangeLanguage/1033");
            try
            {
                // After the switch to English the search finds two results and the update check
                // reports build 1, both answered for English.
                Assert.Equal("{\"SearchResult\":[{},{}],\"Total\":2}", Get("/Online/SearchOnline/screen").Text);
                Assert.Contains("\"update\":{\"Version\":{\"Major\":4,\"Minor\":3,\"Build\":1,", Post("/Home/GetUpdateVersion", "").Text);
            }
            finally
            {
                // Set back to German so other tests of the shared fixture keep the fixture's
                // language.
                Get("/String/ChangeLanguage/1031");
            }
        }

        [Fact]
        public void SkinsOfTheKioskFolderAndTheGalleryAreListed()
        {
            string browser = Get("/Skin/BrowserSkins").Text;
            // Metro is installed and in the gallery, Ocean only there; Retro is for older kiosks.
            Assert.Contains("{\"Name\":\"Metro\",\"DisplayName\":\"Metro\",\"Type\":\"Browser\",\"IsInstalled\":true,", browser);
            // A gallery skin carries its download URL and the language ids it supports.
            Assert.Contains("\"DownloadUrl\":\"~/download/metro.exe\",\"Languages\":[1031,1033]", browser);
            // A skin only in the gallery is listed as not installed, with the gallery's preview
            // URL.
            Assert.Contains("{\"Name\":\"Ocean\",\"DisplayName\":\"Ocean\",\"Type\":\"Browser\",\"IsInstalled\":false,\"PreviewUrl\":\"http://www.skins.example/previews/ocean.png\"", browser);
            Assert.DoesNotContain("Retro", browser);
            // Start page skins come back in this order: Portal, then News.
            Assert.Equal(new[] { "Portal", "News" }, Regex.Matches(Get("/Skin/StartpageSkins").Text, "\"Name\":\"(\\w+)\"").Cast<Match>().Select(name => name.Groups[1].Value));
            // GetSkin lists the skin's languages with a display name and whether each is on by
            // default.
            Assert.Contains("\"LanguageOptions\":[{\"Id\":1031,\"Name\":\"Deutsch\",\"EnabledByDefault\":true}", Get("/Skin/GetSkin?SkinName=Metro").Text);
            // A touch screen skin's colours come back under Painting.
            Assert.Contains("\"Painting\":{\"colorboard\":\"#202020\"", Get("/Skin/GetSkin?SkinName=Keys").Text);
        }

        [Fact]
        public void SkinSettingsAreChangedSavedAndLoadedBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".skcfg");
            try
            {
                // SetSkin answers with the chosen skin's JSON.
                Assert.Contains("\"Name\":\"Metro\"", Post("/Skin/SetSkin", "newSkin=Metro").Text);
                string dialog = Get("/Skin/SkinConfigDialog?skinName=Metro").Text;
                Assert.Contains("<form action=\"/Skin/UpdateConfigFromSkin?skinName=Metro\" method=\"post\">", dialog);
                // Before any change English is checked and French is not; the double space is part
                // of the unchecked markup.
                Assert.Contains("value=\"1033\" checked", dialog);
                Assert.Contains("value=\"1036\"  />", dialog);
                // Repeated language fields post both languages, and RawXml carries the skin's
                // custom settings.
                Post("/Skin/UpdateConfigFromSkin?skinName=Metro", "language=1033&language=1036&RawXml=" + HttpUtility.UrlEncode("<config buttons=\"large\"><home>http://shop.example/</home></config>"));

                // The start page is set together with its definition file in the copied
                // installation.
                Post("/Skin/SetStartpage", "newStartpage=Portal&DefinitionFilePath=" + HttpUtility.UrlEncode(Path.Combine(vendor.Installation, "Skins", "Portal", "startpage.xml")));
                // The start page has its own settings page, which starts from the definition's.
                Assert.Contains("<iframe src=\"file:///Skins/Portal/config.htm\"></iframe>", Get("/Skin/StartpageConfigDialog?startpageName=Portal").Text);
                Assert.Equal("\"\\u003cconfig title=\\\"Welcome\\\" columns=\\\"2\\\"\\u003e\\u003clink\\u003ehttp://intranet.local/\\u003c/link\\u003e\\u003c/config\\u003e\"", Get("/Skin/GetCustomStartpageConfig?startpageName=Portal").Text);
                Post("/Skin/UpdateCustomStartpageConfig", "startpageName=Portal&xmlData=" + HttpUtility.UrlEncode("<config title=\"Shop\" />"));

                Post("/Skin/SetTouchScreenSkin", "NewSkin=Keys");
                Assert.Contains("value=\"#f0f0f0\"", Get("/Skin/TouchscreenConfigDialog?skinName=Keys").Text);
                // The colours are URL-encoded, %23 for the hash sign.
                Post("/Skin/UpdateConfigFromTouchscreenSkin?skinName=Keys", "colorboard=%23111111&colorbuttonup=%23eeeeee");

                // Saving writes every change made above to the file, which is then read as XML.
                Post("/Home/SaveCurrentConfig", "key=&filePath=" + HttpUtility.UrlEncode(file));
                var saved = XDocument.Load(file).Root;
                var skin = saved.Element(Config + "siteskin").Element(Config + "skin");
                // Both posted languages are saved as separate language elements, in the order
                // posted.
                Assert.Equal(new[] { "1033", "1036" }, skin.Elements(Config + "language").Select(language => language.Value));
                Assert.Equal("http://shop.example/", (string)skin.Element(Config + "config").Element(Config + "home"));
                Assert.Equal("Shop", (string)saved.Element(Config + "siteskin").Element(Config + "startpage").Element(Config + "config").Attribute("title"));
                Assert.Equal("Keys", (string)saved.Element(Config + "touchscreen").Attribute("skin"));

                // Loading the saved file through the LoadConfig cookie and the main page makes it
                // the current configuration again.
                cookies.Add(new Cookie("LoadConfig", HttpUtility.UrlEncode(file), "/", "127.0.0.1"));
                Get("/Home/Index");
                Assert.Equal("\"\\u003cconfig buttons=\\\"large\\\"\\u003e\\u003chome\\u003ehttp://shop.example/\\u003c/home\\u003e\\u003c/config\\u003e\"", Get("/Skin/GetCustomSkinConfig?skinName=Metro").Text);
                Assert.Contains("value=\"1036\" checked", Get("/Skin/SkinConfigDialog?skinName=Metro").Text);
                Assert.Contains("value=\"#111111\"", Get("/Skin/TouchscreenConfigDialog?skinName=Keys").Text);
                // The converted colours show the skin's own #202020, not the #111111 saved in the
                // configuration.
                Assert.Contains("value=\"#202020\"", Get("/Skin/ConvertTouchscreenColors?skinName=Keys").Text);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ProgramPatcherAndVoIPZonesAreFetchedVersionedLoadedAndUnloaded()
        {
            // Reads the version attribute of the patcher file in the copied installation, which
            // the update rewrites.
            Func<string> version = () => XDocument.Load(Path.Combine(vendor.Installation, "programpatcher.xml")).Root.Attribute("version").Value;
            // Local version 1 against remote 2 before the update; after it both are 2, and the
            // file says 2.
            Assert.Equal("{\"local\":1,\"remote\":2}", Post("/Maintenance/VersionNumbers", "").Text);
            Assert.Equal(200, Post("/Maintenance/UpdateProgramPatcher", "").Status);
            Assert.Equal("2", version());
            Assert.Equal("{\"local\":2,\"remote\":2}", Post("/Maintenance/VersionNumbers", "").Text);

            // List items of the zone answer, trimmed but not HTML-decoded.
            Func<string, List<string>> zones = list => Regex.Matches(list, "<li>([^<]*)</li>").Cast<Match>().Select(zone => zone.Groups[1].Value.Trim()).ToList();
            Assert.Equal("{\"local\":1,\"remote\":2}", Post("/VoIP/VersionNumbers", "").Text);
            // Fetching the zones returns the list of the newer version, and local then matches
            // remote.
            Assert.Equal(new[] { "Local calls", "Long-distance calls", "Messages to all networks" }, zones(Post("/VoIP/UpdateZoneData", "").Text));
            Assert.Equal("{\"local\":2,\"remote\":2}", Post("/VoIP/VersionNumbers", "").Text);
            // Unloading removes the zones from the list and loading brings them back.
            Assert.DoesNotContain("Local calls", Post("/VoIP/UnloadZones", "").Text);
            Assert.Contains("Long-distance calls", Post("/VoIP/LoadZones", "").Text);
        }

        [Fact]
        public void LogFilesPageShowsTheLastFifteenLinesOfTheCurrentLog()
        {
            // Singleline lets the pattern span the header's line breaks, and the lazy match stops
            // at the first closing tag.
            Func<string> logs = () => Regex.Match(Get("/Home/GetContent?TryLoadPageId=System").Text, "<pre id=\"log-header\">(.*?)</pre>", RegexOptions.Singleline).Groups[1].Value;
            File.WriteAllLines(vendor.Log, Enumerable.Range(1, 20).Select(line => "line " + line));
            Assert.Equal(string.Concat(Enumerable.Range(6, 15).Select(line => "line " + line + "\r\n")), logs());
            // With fewer than fifteen lines, all of them are shown.
            File.WriteAllLines(vendor.Log, new[] { "one", "two" });
            Assert.Equal("one\r\ntwo\r\n", logs());
            File.Delete(vendor.Log);
            // A missing log file gives a fixed message instead of an error.
            Assert.Equal("The file is not available.", logs());
        }
    }
}
