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
        static readonly XNamespace Config = "urn:schemas-garmevan-com:configuration";
        readonly ConfigServerHost host;
        readonly CookieContainer cookies = new CookieContainer();

        public WebConfigurationTests(ConfigServerHost host)
        {
            this.host = host;
        }

        string SampleConfiguration { get { return Path.Combine(host.Sample, "Config", "GarmeVan.skcfg"); } }

        ConfigServerHost.Answer Get(string path)
        {
            return host.Send("GET", path, cookies);
        }

        ConfigServerHost.Answer Post(string path, string form)
        {
            return host.Send("POST", path, cookies, Encoding.UTF8.GetBytes(form));
        }

        /// <summary>
        /// Opens the main page with the session guid, which starts a new configuration.
        /// </summary>
        ConfigServerHost.Answer Open()
        {
            var page = Get("/Home/Index?guid=" + host.Guid);
            Assert.Equal(200, page.Status);
            return page;
        }

        void Import(string xml)
        {
            var answer = host.Send("POST", "/Home/LoadConfiguration", cookies, Encoding.Unicode.GetBytes(xml), "application/octet-stream");
            Assert.Equal(200, answer.Status);
            Assert.Contains("\"serializable\":true", answer.Text);
        }

        [Fact]
        public void RequestsWithoutTheSessionGuidGoTo401AndWithItPass()
        {
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/Index", null).Location);
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/Index?guid=" + Guid.NewGuid(), null).Location);
            Assert.EndsWith("/401.htm", host.Send("GET", "/Home/GetConfiguration?guid=", null).Location);

            var page = host.Send("GET", "/Home/Index?guid=" + host.Guid, cookies);
            Assert.Equal(200, page.Status);
            // The guid comes back as a cookie, so the next request passes without it.
            Assert.Equal(200, Get("/Home/GetConfiguration").Status);
        }

        [Fact]
        public void MainPageShowsTheKioskVersionItsLanguageTheFileOfLoadConfigAndTheSkcmdDialog()
        {
            cookies.Add(new Cookie("LoadConfig", HttpUtility.UrlEncode(SampleConfiguration), "/", "127.0.0.1"));
            cookies.Add(new Cookie("Skcmd", "show+LicenseDialog", "/", "127.0.0.1"));
            string page = Open().Text;

            Assert.Contains("Version 4.2 Build 0", page);
            Assert.Contains("(1031)", page);
            Assert.Contains("flag_de.ico.png", page);
            Assert.Contains("<span id=\"file-name\">GarmeVan.skcfg</span>", page);
            Assert.Contains("LicenseDialog", page);
            Assert.DoesNotContain("load-error", page);
            // The file named by the cookie is the configuration now being edited.
            Assert.Contains("<max-browserwindows>3</max-browserwindows>", Get("/Home/GetConfiguration").Text);
        }

        [Fact]
        public void ImportedConfigurationComesBackOnExportWithEverySectionTheModelKnows()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            var exported = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root;

            Assert.Equal(Config + "garmevan-configuration", exported.Name);
            foreach (XElement element in XDocument.Load(SampleConfiguration).Root.Descendants())
                Assert.True(exported.Descendants(element.Name).Any(other =>
                    (element.HasElements || element.IsEmpty || other.Value == element.Value)
                    && element.Attributes().All(attribute => (string)other.Attribute(attribute.Name) == attribute.Value)),
                    element.ToString());
            foreach (string section in new[] { "global", "browserbar", "downloadmanager", "filemanager", "programs", "printing", "email", "favorites", "dialupnetworking", "logfile", "multimedia", "multimonitor", "netaccess", "password", "protocols", "proxy", "schemes", "screenmode", "screensaver", "screensaver-activators", "security", "siteskin", "surfarea", "touchscreen", "windowmanager" })
                Assert.NotNull(exported.Element(Config + section));
        }

        [Fact]
        public void PagesOfConfigurationXmlShowTheirSectionsAsFormsAndTakeTheirValues()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));

            var pages = Post("/Home/GetPageConfig", "").Text;
            foreach (string id in new[] { "\"Id\":\"Browser\"", "\"Id\":\"System\"", "\"Id\":\"Files\"", "\"Id\":\"Communication\"", "\"Id\":\"ScreenSaver\"", "GarmeVanConfig/_ScreenSaver.cshtml" })
                Assert.Contains(id, pages);

            var system = Get("/Home/GetContent?TryLoadPageId=System");
            Assert.Equal(200, system.Status);
            Assert.Contains("<h2 id=\"page-title\">System</h2>", system.Text);
            Assert.Contains("name=\"Configuration.garmevanconfiguration.screensaver.idletime\" type=\"text\" value=\"600\"", system.Text);

            var view = Get("/Home/GetPartialView?viewId=" + HttpUtility.UrlEncode("~/Views/Shared/GarmeVanConfig/_Search.cshtml"));
            Assert.Contains("name=\"Configuration.garmevanconfiguration.global.searchengine.url\"", view.Text);

            // The page's form posted back changes the configuration and shows the page asked for.
            var files = Post("/Home/GetContent", "currentPageId=System&TryLoadPageId=Files&Configuration.garmevanconfiguration.screensaver.idletime=120");
            Assert.Contains("<h2 id=\"page-title\">Files</h2>", files.Text);
            Assert.Contains("<idletime>120</idletime>", Get("/Home/GetConfiguration").Text);
        }

        [Fact]
        public void SavedConfigurationIsTheEditedOneAndLoadsBackEqual()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".skcfg");
            try
            {
                Open();
                Import(File.ReadAllText(SampleConfiguration));
                Post("/Home/UpdateConfig", "Configuration.garmevanconfiguration.screensaver.idletime=90");
                string edited = Get("/Home/GetConfiguration").Text;
                Assert.Contains("<idletime>90</idletime>", edited);

                Assert.Contains("<span id=\"saved-file\">" + file + "</span>", Post("/Home/SaveCurrentConfig", "key=&filePath=" + HttpUtility.UrlEncode(file)).Text);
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
            Assert.Contains("\"valid\":true,\"page\":\"Files\"", Post("/Home/UpdateConfig", "currentPageId=System&TryLoadPageId=Files&Configuration.garmevanconfiguration.screensaver.idletime=120").Text);
            Assert.Contains("<idletime>120</idletime>", Get("/Home/GetConfiguration").Text);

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
            Assert.Contains("\"unlicensed\":[\"SiteCoach\"]", Post("/Home/CheckCurrentConfig", "license=no+licence").Text);
            Assert.Contains("\"unlicensed\":[]", Post("/Home/CheckCurrentConfig", "license=SiteCoach%2C+SiteCash").Text);

            Assert.Contains("\"unlicensed\":[]", Post("/Home/SetConfigToLicense", "LicenseType=SiteCash").Text);
            var plugin = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Elements(Config + "plugin").Single(element => (string)element.Attribute("name") == "SiteCoach");
            Assert.Equal("false", (string)plugin.Attribute("enabled"));
        }

        [Fact]
        public void ContentFilterUpdateUrlDialogShowsTheUrlAndTakesAValidOne()
        {
            Open();
            Assert.Contains("value=\"updates.example/sitecoach4/coachinfo.xml\"", Post("/SiteCoach/EditUpdateUrl", "").Text);
            Post("/SiteCoach/UpdateUrl", "SafeUrl.Path=lists.example/coach.xml&SafeUrl.Protocol=https://");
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
            Assert.Equal(200, Get("/WindowManager/Dialog").Status);
            string update = Get("/WindowManager/UpdateDialog").Text;
            foreach (string choice in new[] { "c0c2", "c2c1", "c1c3" })
                Assert.Contains("name=\"" + choice + "\"", update);

            var windows = Items(Post("/WindowManager/ItemAction", "actionType=update&selectedIndex=-1&c0c2=true&c2c1=true&c1c3=true").Text);
            Assert.Equal(new[] { "Internet Options / #32770", "Save as / #32770" }, windows);
            Post("/WindowManager/UpdateConfigFromWindowManager", "");
            var manager = XDocument.Parse(Get("/Home/GetConfiguration").Text).Root.Element(Config + "windowmanager");
            Assert.Equal("Delete", (string)manager.Elements(Config + "window").First().Element(Config + "subwindow").Element(Config + "title"));
            Assert.Equal("2", (string)manager.Element(Config + "lang").Attribute("version"));
        }

        [Fact]
        public void SurfAreaEditorKeepsHiddenUrlsOutOfItsListAndInTheConfiguration()
        {
            Open();
            Import(File.ReadAllText(SampleConfiguration));
            var urls = Items(Post("/SurfArea/Action", "actionType=add&selectedIndex=-1&SafeUrl.Path=news.example&SafeUrl.Protocol=http://").Text);
            Assert.Equal(new[] { "http://intranet.local/", "http://news.example" }, urls);
            Assert.Contains("<url hidden=\"true\">http://intranet.local/admin</url>", Get("/Home/GetConfiguration").Text);
        }

        /// <summary>
        /// Every list editor: the requests that open its parent, its dialog and action, the
        /// indexes of the parent, the form of an added item and of its edit with the texts the
        /// list shows for them, and a form whose required field is empty (null: none is required).
        /// </summary>
        public static IEnumerable<object[]> ListEditors()
        {
            const string url = "SafeUrl.Path=shop.example&SafeUrl.Protocol=http://", urlEdit = "SafeUrl.Path=hall.example&SafeUrl.Protocol=https://", urlEmpty = "SafeUrl.Path=shop.example&SafeUrl.Protocol=";
            const string safeUrl = "Path=shop.example&Protocol=http://", safeUrlEdit = "Path=hall.example&Protocol=https://", safeUrlEmpty = "Path=shop.example&Protocol=";
            const string shop = "http://shop.example", hall = "https://hall.example";
            const string windows = "GET /WindowManager/Dialog", zone = "POST /VoIP/ZoneDialog?actionType=add&selectedIndex=-1&selectedCapIndex=0";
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
                new[] { "", "PaymentDevices/TimeZoneDataDialog", "", "days=1100000&colors=000000000000111111111111&GreyPrice=1.5&BluePrice=2", "1100000 000000000000111111111111", "days=0000011", "0000011 000000000000111111111111", null },
                new[] { "", "VoIP/ZoneDialog", "&selectedCapIndex=0", "NameString=Local&PaymentMode=2&FeeDouble=0.05&RateDouble=0.50&hasfee=true", "Local", "NameString=City&FeeDouble=0.10&RateDouble=1.00", "City", "NameString=&PaymentMode=2&FeeDouble=0.05&RateDouble=0.50" },
                new[] { zone, "VoIP/AddressDialog", "", "text=0301234", "0301234", "text=0401234", "0401234", "text=" },
                new[] { zone, "VoIP/SkypeAddressDialog", "", "text=kiosk.shop", "kiosk.shop", "text=kiosk.hall", "kiosk.hall", null },
                new[] { "", "VoIP/ServiceDialog", "", "name=Help desk&address=0301234&mode=VoIP", "Help desk: 0301234", "name=Support&address=support.example&mode=Web", "Support: support.example", "name=&address=0301234&mode=VoIP" },
                new[] { windows, "WindowManager/ItemDialog", "", "name=Print&className=%2332770&action=0&enumsubwindows=0", "Print / #32770", "name=Save as&className=%2332770&action=0", "Save as / #32770", null },
                new[] { windows + " POST /WindowManager/ItemDialog?actionType=add&selectedIndex=-1", "WindowManager/SubwindowDialog", "", "name=OK&className=Button&controlid=1", "OK / Button", "name=Cancel&className=Button&controlid=2", "Cancel / Button", null },
            };
            return editors.Select(editor => editor.Cast<object>().ToArray());
        }

        static List<string> Items(string list)
        {
            return Regex.Matches(list, "<li>([^<]*)</li>").Cast<Match>().Select(item => WebUtility.HtmlDecode(item.Groups[1].Value).Trim()).ToList();
        }

        [Theory, MemberData(nameof(ListEditors))]
        public void ListEditorAddsEditsAndDeletesAnItemAndRefusesAnEmptyRequiredField(string parent, string dialog, string indexes, string add, string added, string edit, string edited, string invalid)
        {
            Open();
            foreach (Match request in Regex.Matches(parent, "(GET|POST) (\\S+)"))
                Assert.Equal(200, host.Send(request.Groups[1].Value, request.Groups[2].Value, cookies).Status);
            string action = "/" + dialog.Replace("Dialog", "Action");
            dialog = "/" + dialog;

            var form = Post(dialog, "actionType=add&selectedIndex=-1" + indexes).Text;
            Assert.Contains("<form action=\"" + action + "\" method=\"post\">", form);
            var items = Items(Post(action, "actionType=add&selectedIndex=-1" + indexes + "&" + add).Text);
            int index = items.IndexOf(added);
            Assert.True(index >= 0, string.Join(", ", items));

            string shown = HttpUtility.UrlDecode(add.Split('&')[0].Split('=')[1]);
            Assert.Contains("value=\"" + HttpUtility.HtmlAttributeEncode(shown) + "\"", Post(dialog, "actionType=edit&selectedIndex=" + index + indexes).Text);
            items = Items(Post(action, "actionType=edit&selectedIndex=" + index + indexes + "&" + edit).Text);
            Assert.Equal(edited, items[index]);
            Assert.DoesNotContain(added, items);

            items = Items(Post(action, "actionType=delete&selectedIndex=" + index + indexes).Text);
            Assert.DoesNotContain(edited, items);
            if (invalid != null)
            {
                string refused = Post(action, "actionType=add&selectedIndex=-1" + indexes + "&" + invalid).Text;
                Assert.Contains("<li>This field is required.</li>", refused);
                Assert.Equal(items, Items(refused).Where(item => item != "This field is required.").ToList());
            }
        }
    }

    /// <summary>
    /// The site's remote-management registration against the remote client service stand-in,
    /// which an appSettings file of the site (SrcService.config) names; a server of its own, as
    /// the file must be there when the site starts.
    /// </summary>
    public class WebConfigurationRemoteManagementTests
    {
        readonly CookieContainer cookies = new CookieContainer();

        [Fact]
        public void RemoteManagementActionsRegisterReportTheStatusAndUnregister()
        {
            int port = JsonRpcTests.FreePort();
            string settings = Path.Combine(ConfigServerHostRoot(), "026_WebConfiguration", "SrcService.config");
            File.WriteAllText(settings, "<appSettings><add key=\"SrcServiceAddress\" value=\"net.tcp://127.0.0.1:" + port + "/SrcService\" /></appSettings>");
            try
            {
                using (var service = new SrcService.k_SrcService(port))
                using (var site = new ConfigServerHost())
                {
                    service.Accounts["kiosk"] = "secret";
                    site.Send("GET", "/Home/Index?guid=" + site.Guid, cookies);
                    string form = "hostName=portal.example&port=8086&machineName=KIOSK-9&userName=kiosk&mobileNo=&streetAddress=&city=Ulm&postalCode=&state=&country=&notes=&replaceIfNameExists=false&password=";
                    Assert.Equal("104", site.Send("POST", "/SiteRemote/RegisterSRServer", cookies, Encoding.UTF8.GetBytes(form + "wrong")).Text);
                    Assert.Equal("Success", site.Send("POST", "/SiteRemote/RegisterSRServer", cookies, Encoding.UTF8.GetBytes(form + "secret")).Text);
                    Assert.Equal("KIOSK-9", service.MachineName);
                    Assert.Equal("Ulm", service.Address[1]);

                    string status = site.Send("POST", "/SiteRemote/GetSRStatus", cookies, new byte[0]).Text;
                    foreach (string value in new[] { "\"Registered\":\"True\"", "\"ServerName\":\"portal.example\"", "\"Port\":\"8086\"", "\"MachineName\":\"KIOSK-9\"", "\"TeamName\":\"kiosk\"", "\"MachineGuid\":\"" + service.MachineGuid + "\"" })
                        Assert.Contains(value, status);

                    Assert.Equal("Success", site.Send("POST", "/SiteRemote/UnregisterSRServer", cookies, Encoding.UTF8.GetBytes("userName=kiosk&password=secret")).Text);
                    Assert.False(service.Registered);
                    Assert.Contains("\"Registered\":\"False\"", site.Send("POST", "/SiteRemote/GetSRStatus", cookies, new byte[0]).Text);
                }
            }
            finally
            {
                File.Delete(settings);
            }
        }

        static string ConfigServerHostRoot()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "003_ConfigServer")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            return root;
        }
    }
}
