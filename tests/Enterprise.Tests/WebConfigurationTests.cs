using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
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
            foreach (string section in new[] { "global", "browserbar", "downloadmanager", "filemanager", "programs", "printing", "email", "favorites", "dialupnetworking", "logfile", "multimedia", "multimonitor", "netaccess", "password", "protocols", "proxy", "schemes", "screenmode", "screensaver", "screensaveractivators", "security", "siteskin", "surfarea", "touchscreen", "windowmanager" })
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

                Assert.Contains("<span id=\"saved-file\">" + file + "</span>", Post("/Home/SaveCurrentConfig", "key=&filePath=" + HttpUtility.UrlEncode(file)).Text);
                cookies.Add(new Cookie("LoadConfig", HttpUtility.UrlEncode(file), "/", "127.0.0.1"));
                Open();
                Assert.Contains("<idletime>90</idletime>", edited);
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
    }
}
