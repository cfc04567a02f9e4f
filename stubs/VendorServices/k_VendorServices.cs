// Stand-in for the kiosk vendor's online services (servers that can't be had), as the
// configuration site (026) calls them: the SOAP 1.1 services knowledge base
// (SearchSpecificWithTotal), update versions (GetLastVersion, by language in the path
// /Versions/LANG/) and skin gallery (GetSkins), and the files it downloads (program patcher, VoIP
// zones). Everything is answered from the files of a data folder: kb.xml, versions.xml, skins.xml,
// and any other file by its path.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace VendorServices
{
    public class k_VendorServices : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        static readonly XNamespace Kb = "http://www.dralevio.com/Kb";
        static readonly XNamespace Versions = "http://www.dralevio.com/Versions/";
        static readonly XNamespace Skins = "http://dralevio.com/Skins";
        static readonly XNamespace SkinItem = "http://skins.example/Skins";

        readonly HttpListener listener = new HttpListener();
        readonly string data;

        /// <summary>
        /// Serves on 127.0.0.1 and localhost at port from the data folder.
        /// </summary>
        public k_VendorServices(int port, string dataFolder)
        {
            data = dataFolder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Prints each request it answers when set.
        /// </summary>
        public TextWriter Log { get; set; }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (Log != null)
                    Log.WriteLine(context.Request.HttpMethod + " " + path);
                if (context.Request.HttpMethod == "POST")
                {
                    XElement call;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        call = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Elements().First();
                    Write(response, 200, "text/xml; charset=utf-8", Envelope(Call(call, path)).ToString(SaveOptions.DisableFormatting));
                }
                else
                {
                    string file = Path.Combine(data, Uri.UnescapeDataString(path).TrimStart('/'));
                    if (!File.Exists(file))
                        Write(response, 404, "text/plain", "Not found");
                    else
                        Write(response, 200, file.EndsWith(".xml") ? "text/xml" : "application/octet-stream", File.ReadAllBytes(file), context.Request.HttpMethod == "HEAD");
                }
            }
            catch (Exception e)
            {
                try { Write(response, 500, "text/xml; charset=utf-8", Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", e.Message))).ToString()); }
                catch (Exception) { }
            }
        }

        static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            Write(response, status, contentType, Encoding.UTF8.GetBytes(text), false);
        }

        static void Write(HttpListenerResponse response, int status, string contentType, byte[] body, bool head)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            if (!head)
                response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static XElement Envelope(XElement content)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XAttribute(XNamespace.Xmlns + "xsi", Xsi),
                new XElement(Soap + "Body", content));
        }

        XElement Call(XElement call, string path)
        {
            switch (call.Name.LocalName)
            {
                case "SearchSpecificWithTotal":
                    return SearchSpecificWithTotal((string)call.Element(Kb + "as_SearchString"), (int)call.Element(Kb + "ai_Top"), (int)call.Element(Kb + "ai_LCID"), (string)call.Element(Kb + "ae_KBType"));
                case "GetLastVersion":
                    return GetLastVersion((string)call.Element(Versions + "ProductName"), path.Split('/')[2]);
                case "GetSkins":
                    return GetSkins((string)call.Element(Skins + "ae_Type"));
            }
            throw new InvalidOperationException("Unknown operation " + call.Name);
        }

        /// <summary>
        /// The entries of kb.xml whose text holds the search string, in the language (-1: any)
        /// and of the kind (All: any) asked for: the first top of them and how many there are.
        /// </summary>
        XElement SearchSpecificWithTotal(string search, int top, int lcid, string kind)
        {
            var found = XDocument.Load(Path.Combine(data, "kb.xml")).Root.Elements("entry")
                .Where(entry => entry.Value.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0
                    && (lcid == -1 || (int)entry.Attribute("lcid") == lcid)
                    && (kind == "All" || (string)entry.Attribute("type") == kind)).ToList();
            return new XElement(Kb + "SearchSpecificWithTotalResponse",
                new XElement(Kb + "SearchSpecificWithTotalResult", found.Take(top).Select(entry =>
                    new XElement(Kb + "k_Entry", new XAttribute(Xsi + "type", (string)entry.Attribute("format"))))),
                new XElement(Kb + "li_Total", found.Count));
        }

        /// <summary>
        /// The latest version of the product for the service's language, from versions.xml.
        /// </summary>
        XElement GetLastVersion(string product, string language)
        {
            XElement latest = XDocument.Load(Path.Combine(data, "versions.xml")).Root.Elements("product")
                .Where(entry => (string)entry.Attribute("name") == product && (string)entry.Attribute("language") == language)
                .OrderByDescending(entry => Version.Parse((string)entry.Attribute("version"))).FirstOrDefault();
            if (latest == null)
                throw new InvalidOperationException("No version of " + product + " in " + language);
            Version version = Version.Parse((string)latest.Attribute("version"));
            return new XElement(Versions + "GetLastVersionResponse", new XElement(Versions + "GetLastVersionResult",
                new XElement(Versions + "Version", new XElement(Versions + "Major", version.Major), new XElement(Versions + "Minor", version.Minor),
                    new XElement(Versions + "Build", version.Build), new XElement(Versions + "Revision", Math.Max(0, version.Revision))),
                new XElement(Versions + "DatePublished", (string)latest.Attribute("published"))));
        }

        /// <summary>
        /// The gallery's skins of a type (Browser, Startpage, Touchscreens), from skins.xml.
        /// </summary>
        XElement GetSkins(string type)
        {
            return new XElement(Skins + "GetSkinsResponse", new XElement(Skins + "GetSkinsResult",
                XDocument.Load(Path.Combine(data, "skins.xml")).Root.Elements("skin").Where(skin => (string)skin.Attribute("type") == type)
                    .Select((skin, index) => new XElement(Skins + "k_SkinItem",
                        new XElement(SkinItem + "SKSkinName", (string)skin.Attribute("name")),
                        new XElement(SkinItem + "Name", (string)skin.Attribute("displayname")),
                        new XElement(SkinItem + "Position", index),
                        new XElement(SkinItem + "PreviewUrl", (string)skin.Attribute("preview")),
                        skin.Attribute("info") == null ? null : new XElement(SkinItem + "InfoUrl", (string)skin.Attribute("info")),
                        skin.Attribute("download") == null ? null : new XElement(SkinItem + "DownloadUrl", (string)skin.Attribute("download")),
                        new XElement(SkinItem + "Languages", ((string)skin.Attribute("languages") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(language => new XElement(SkinItem + "int", language))),
                        new XElement(SkinItem + "MinSKVersion", (int?)skin.Attribute("min") ?? 0),
                        new XElement(SkinItem + "MaxSKVersion", (int?)skin.Attribute("max") ?? 0),
                        new XElement(SkinItem + "Version", (int?)skin.Attribute("version") ?? 1),
                        new XElement(SkinItem + "Idx", index),
                        new XElement(SkinItem + "IsDocked", false)))));
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
