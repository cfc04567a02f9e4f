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
