/*
 * Integration tests for a WebDAV server and a set of ASP.NET web controls. WebDavSite starts the
 * example server as a child Mono process on a free loopback port over a data folder. Through
 * IClassFixture, xUnit shares one such site across all tests of DralevioWebTests. Three tests
 * start their own site instead, over a fresh folder, a missing folder or a reused one. Requests go
 * through Send, SendBytes and SendTo, which share one cookie container and return status, headers
 * and body as an Answer; tests then check results both in answers and straight on disk through
 * Disk. The control tests render controls in-process through Render and compare the HTML text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;
using Dralevio.Common.Text;
using Dralevio.Web;
using Dralevio.Web.Controls;
using Dralevio.Web.Text;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The example WebDAV site (006_DralevioWeb/example) served by stubs/CassiniDev in a process of
    /// its own, on a free port, over a fresh data directory.
    /// </summary>
    public sealed class WebDavSite : IDisposable
    {
        /// <summary>
        /// Base address with no trailing slash, so request paths that start with '/' are appended
        /// to it as they are.
        /// </summary>
        public readonly string Url;
        /// <summary>
        /// The folder the server serves; tests read and write it directly to seed or check what the
        /// server sees.
        /// </summary>
        public readonly string DataDir;
        /// <summary>
        /// The server's child process; Dispose closes its standard input, then waits for it to
        /// exit.
        /// </summary>
        private readonly Process mk_Process;

        /// <summary>
        /// Parameterless constructor that xUnit uses for the shared fixture; it always makes a
        /// fresh, empty data folder.
        /// </summary>
        public WebDavSite() : this(null)
        {
        }

        /// <summary>
        /// A site over the data directory (null: a fresh one; a missing one is left missing).
        /// </summary>
        internal WebDavSite(string as_DataDir)
        {
            // Walks up from the test binary folder until a parent holds 006_DralevioWeb, so the
            // tests must run from somewhere below such a folder.
            string ls_Root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(ls_Root, "006_DralevioWeb")))
                ls_Root = Path.GetDirectoryName(ls_Root.TrimEnd(Path.DirectorySeparatorChar));
            // One random temp folder per site holds both the data folder and a private tmp folder,
            // so sites started side by side keep their files apart.
            string ls_Temp = Path.Combine(Path.GetTempPath(), "webdav-" + Guid.NewGuid().ToString("N"));
            // A folder passed in by the caller is used as given and never created here, which lets
            // RequestWithoutFileSystem_Answers401 point at one that doesn't exist.
            DataDir = as_DataDir ?? Path.Combine(ls_Temp, "data");
            if (as_DataDir == null)
                Directory.CreateDirectory(DataDir);
            // The tmp folder is always created, even when the data folder comes from the caller.
            Directory.CreateDirectory(Path.Combine(ls_Temp, "tmp"));
            int li_Port = JsonRpcTests.FreePort();
            Url = "http://127.0.0.1:" + li_Port;
            // The arguments are the quoted executable path, the port and the quoted data folder,
            // so paths that contain spaces stay whole.
            var lk_Start = new ProcessStartInfo("mono", "\"" + Path.Combine(ls_Root, "006_DralevioWeb", "example", "bin", "WebDAVExample.exe") + "\" " + li_Port + " \"" + DataDir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Temporary files of the child go into this site's own tmp folder.
            lk_Start.EnvironmentVariables["TMPDIR"] = Path.Combine(ls_Temp, "tmp");
            // These runtime settings apply to the child process only; the test process's own
            // environment is untouched.
            lk_Start.EnvironmentVariables["MONO_MANAGED_WATCHER"] = "disabled";
            lk_Start.EnvironmentVariables["MONO_IOMAP"] = "all";
            mk_Process = Process.Start(lk_Start);
            // Blocks until the server writes its first line, so no request is sent before it
            // listens; a missing line or one not starting with Listening fails construction.
            string ls_Line = mk_Process.StandardOutput.ReadLine();
            Assert.StartsWith("Listening", ls_Line);
        }

        /// <summary>
        /// Closing standard input is the shutdown signal; a server still running after 20 seconds
        /// is killed.
        /// </summary>
        public void Dispose()
        {
            mk_Process.StandardInput.Close();
            if (!mk_Process.WaitForExit(20000))
                mk_Process.Kill();
        }
    }

    /// <summary>
    /// One WebDavSite is shared by every test of this class, so each test works inside its own
    /// random folder from Folder and leaves the others' files alone.
    /// </summary>
    public class DralevioWebTests : IClassFixture<WebDavSite>
    {
        private readonly WebDavSite mk_Site;
        /// <summary>
        /// xUnit creates a new class instance for each test, so cookies never carry from one test
        /// to the next.
        /// </summary>
        private readonly CookieContainer mk_Cookies = new CookieContainer();

        public DralevioWebTests(WebDavSite ak_Site)
        {
            mk_Site = ak_Site;
        }

        /// <summary>
        /// A whole response read into memory; Text decodes the bytes as UTF-8 whatever Content-Type
        /// the server sent.
        /// </summary>
        private class Answer
        {
            public int Status;
            public WebHeaderCollection Headers;
            public byte[] Bytes;
            public string Text { get { return Encoding.UTF8.GetString(Bytes); } }
        }

        /// <summary>
        /// Helper for text bodies: a null body sends no body at all, and headers go as flat
        /// name/value pairs.
        /// </summary>
        private Answer Send(string as_Method, string as_Path, string as_Body = null, params string[] ak_Headers)
        {
            return SendBytes(as_Method, as_Path, as_Body == null ? null : Encoding.UTF8.GetBytes(as_Body), null, ak_Headers);
        }

        /// <summary>
        /// Sends raw bytes to the shared site; a null content type falls back to text/xml in
        /// SendTo.
        /// </summary>
        private Answer SendBytes(string as_Method, string as_Path, byte[] ak_Body, string as_ContentType, params string[] ak_Headers)
        {
            return SendTo(mk_Site, as_Method, as_Path, ak_Body, as_ContentType, ak_Headers);
        }

        /// <summary>
        /// Builds one request per call against any site; automatic redirects are turned off so a
        /// redirect shows up as its own status.
        /// </summary>
        private Answer SendTo(WebDavSite ak_Site, string as_Method, string as_Path, byte[] ak_Body, string as_ContentType, params string[] ak_Headers)
        {
            var lk_Request = (HttpWebRequest)WebRequest.Create(ak_Site.Url + as_Path);
            lk_Request.Method = as_Method;
            lk_Request.CookieContainer = mk_Cookies;
            lk_Request.AllowAutoRedirect = false;
            // Headers are read two at a time, so an odd count indexes past the end. Range goes
            // through AddRange because HttpWebRequest rejects Range in its Headers collection;
            // AddRange(6) sends bytes=6-, from offset 6 to the end.
            for (int i = 0; i < ak_Headers.Length; i += 2)
            {
                if (ak_Headers[i] == "Range")
                    lk_Request.AddRange(long.Parse(ak_Headers[i + 1]));
                else
                    lk_Request.Headers[ak_Headers[i]] = ak_Headers[i + 1];
            }
            if (ak_Body != null)
            {
                // text/xml is the default because most bodies sent here are WebDAV XML.
                lk_Request.ContentType = as_ContentType ?? "text/xml";
                // The length has to be set before the request stream is opened.
                lk_Request.ContentLength = ak_Body.Length;
                using (Stream lk_Stream = lk_Request.GetRequestStream())
                    lk_Stream.Write(ak_Body, 0, ak_Body.Length);
            }
            HttpWebResponse lk_Response;
            // Error statuses throw WebException; when a response came with it, that response is
            // used, so callers can assert 4xx and 5xx codes. Failures without a response, such as
            // a refused connection, still throw.
            try { lk_Response = (HttpWebResponse)lk_Request.GetResponse(); }
            catch (WebException lk_Exception) when (lk_Exception.Response != null) { lk_Response = (HttpWebResponse)lk_Exception.Response; }
            using (lk_Response)
            using (var lk_Body = new MemoryStream())
            {
                // The body is copied out before the response is disposed, so Answer stays readable
                // afterwards.
                lk_Response.GetResponseStream().CopyTo(lk_Body);
                return new Answer { Status = (int)lk_Response.StatusCode, Headers = lk_Response.Headers, Bytes = lk_Body.ToArray() };
            }
        }

        private string Folder()
        {
            // "/t" plus the first eight hex digits of a new GUID, such as /t3f9a0c12; asserting
            // 201 makes a clash or a server failure fail the test at once.
            string ls_Name = "/t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.Equal(201, Send("MKCOL", ls_Name).Status);
            return ls_Name;
        }

        /// <summary>
        /// Asserts 201 and hands the path back, so a call can sit inside an assignment; extra
        /// headers such as If are passed through.
        /// </summary>
        private string Put(string as_Path, string as_Text, params string[] ak_Headers)
        {
            Assert.Equal(201, SendBytes("PUT", as_Path, Encoding.UTF8.GetBytes(as_Text), "text/plain", ak_Headers).Status);
            return as_Path;
        }

        /// <summary>
        /// Maps a URL path to its file under the data folder by dropping the leading slash, so
        /// /t1/a.txt becomes DataDir/t1/a.txt; a rooted second part would make Path.Combine ignore
        /// DataDir.
        /// </summary>
        private string Disk(string as_Path)
        {
            return Path.Combine(mk_Site.DataDir, as_Path.TrimStart('/'));
        }

        /// <summary>
        /// {0} is the lock scope element name (exclusive or shared) and {1} the owner href.
        /// </summary>
        private const string LockBody = "<?xml version=\"1.0\"?><D:lockinfo xmlns:D=\"DAV:\"><D:lockscope><D:{0}/></D:lockscope><D:locktype><D:write/></D:locktype><D:owner><D:href>{1}</D:href></D:owner></D:lockinfo>";

        /// <summary>
        /// Cuts from "opaquelocktoken:" up to the next '&lt;', which gives the text of the first
        /// token in the body. A token has to be present: with none, IndexOf gives -1 and Substring
        /// throws.
        /// </summary>
        private static string Token(Answer ak_Answer)
        {
            string ls_Text = ak_Answer.Text;
            int li_Start = ls_Text.IndexOf("opaquelocktoken:");
            return ls_Text.Substring(li_Start, ls_Text.IndexOf('<', li_Start) - li_Start);
        }

        [Fact]
        public void Options_AnswersVerbsAndDavClasses()
        {
            // OPTIONS on the root must report DAV classes 1 and 2 and list both the standard
            // PROPFIND and the extra MULTILOCK verb.
            var lk_Answer = Send("OPTIONS", "/");
            Assert.Equal(200, lk_Answer.Status);
            Assert.Equal("1,2", lk_Answer.Headers["DAV"]);
            Assert.Contains("PROPFIND", lk_Answer.Headers["Allow"]);
            Assert.Contains("MULTILOCK", lk_Answer.Headers["Allow"]);
        }

        [Fact]
        public void Get_DownloadsFileRangeFolderPageAndThumbnail()
        {
            string ls_Dir = Folder();
            Put(ls_Dir + "/a.txt", "hello world");
            var lk_File = Send("GET", ls_Dir + "/a.txt");
            Assert.Equal("hello world", lk_File.Text);
            Assert.Equal("text/plain", lk_File.Headers["Content-Type"]);

            // "hello world" is 11 bytes, so a range from offset 6 asks for bytes 6 to 10, "world",
            // and the server must answer 206 with bytes 6-10/11.
            var lk_Range = Send("GET", ls_Dir + "/a.txt", null, "Range", "6");
            Assert.Equal(206, lk_Range.Status);
            Assert.Equal("world", lk_Range.Text);
            Assert.Equal("bytes 6-10/11", lk_Range.Headers["Content-Range"]);

            // GET on a folder gives an HTML listing page, and a missing file gives 404.
            Assert.Contains("Directory info for", Send("GET", ls_Dir).Text);
            Assert.Equal(404, Send("GET", ls_Dir + "/missing.txt").Status);

            // The bitmap is written straight to disk rather than through PUT, then fetched with
            // width and height parameters; the answer must be a JPEG exactly 10 pixels wide.
            using (var lk_Bitmap = new System.Drawing.Bitmap(40, 30))
            {
                lk_Bitmap.Save(Disk(ls_Dir + "/p.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            var lk_Thumb = Send("GET", ls_Dir + "/p.png?width=10&height=8");
            Assert.Equal("image/jpeg", lk_Thumb.Headers["Content-Type"]);
            using (var lk_Image = System.Drawing.Image.FromStream(new MemoryStream(lk_Thumb.Bytes)))
                Assert.Equal(10, lk_Image.Width);
        }

        [Fact]
        public void Put_UploadsFiles()
        {
            string ls_Dir = Folder();
            Put(ls_Dir + "/put.txt", "put body");
            Assert.Equal("put body", File.ReadAllText(Disk(ls_Dir + "/put.txt")));
            // PUT into a folder that doesn't exist answers 409 Conflict instead of creating the
            // missing parents.
            Assert.Equal(409, SendBytes("PUT", ls_Dir + "/none/x.txt", Encoding.UTF8.GetBytes("x"), "text/plain").Status);
        }

        [Fact]
        public void Post_UploadsFilesIntoTheDataDirectoryFromTheFirstRequestOn()
        {
            // A separate site, so the POST below is the first request that server ever handles.
            using (var lk_Site = new WebDavSite())
            {
                // The target folder is made on disk rather than by MKCOL, so no request comes
                // before the POST.
                Directory.CreateDirectory(Path.Combine(lk_Site.DataDir, "up"));
                string ls_Boundary = "b0undary";
                // Builds a two-part multipart body for index i: one{i}.txt holding "first" and
                // two{i}.txt of 200000 'x' characters. Each index gets its own filenames, so the
                // parallel uploads can't overwrite each other.
                Func<int, byte[]> lk_Body = i => Encoding.UTF8.GetBytes(
                    "--" + ls_Boundary + "\r\nContent-Disposition: form-data; name=\"f1\"; filename=\"one" + i + ".txt\"\r\nContent-Type: text/plain\r\n\r\nfirst\r\n" +
                    "--" + ls_Boundary + "\r\nContent-Disposition: form-data; name=\"f2\"; filename=\"two" + i + ".txt\"\r\nContent-Type: text/plain\r\n\r\n" + new string('x', 200000) + "\r\n" +
                    "--" + ls_Boundary + "--\r\n");
                // The first request of the site, then five at once (other application instances).
                var lk_Post = SendTo(lk_Site, "POST", "/up/", lk_Body(0), "multipart/form-data; boundary=" + ls_Boundary);
                Assert.Equal(200, lk_Post.Status);
                // The answer body carries the status text as well as the 200 status code.
                Assert.Contains("HTTP/1.1 200 OK", lk_Post.Text);
                // Parallel.For(1, 6) runs i from 1 to 5; WebClient throws on an error status, so a
                // failed upload fails the test.
                System.Threading.Tasks.Parallel.For(1, 6, i =>
                {
                    using (var lk_Client = new WebClient())
                    {
                        lk_Client.Headers["Content-Type"] = "multipart/form-data; boundary=" + ls_Boundary;
                        lk_Client.UploadData(lk_Site.Url + "/up/", "POST", lk_Body(i));
                    }
                });
                // Six uploads in all, indexes 0 to 5; each file must arrive whole, and the large
                // one exactly 200000 bytes long.
                for (int i = 0; i < 6; i++)
                {
                    Assert.Equal("first", File.ReadAllText(Path.Combine(lk_Site.DataDir, "up", "one" + i + ".txt")));
                    Assert.Equal(200000, new FileInfo(Path.Combine(lk_Site.DataDir, "up", "two" + i + ".txt")).Length);
                }
            }
        }

        [Fact]
        public void Mkcol_MakesFolderOnceUnderAnExistingParent()
        {
            string ls_Dir = Folder();
            Assert.True(Directory.Exists(Disk(ls_Dir)));
            // A second MKCOL on an existing folder answers 405, and one whose intermediate parent
            // is missing answers 409.
            Assert.Equal(405, Send("MKCOL", ls_Dir).Status);
            Assert.Equal(409, Send("MKCOL", ls_Dir + "/no/sub").Status);
        }

        [Fact]
        public void Delete_RemovesFileAndTree()
        {
            string ls_Dir = Folder();
            Put(ls_Dir + "/a.txt", "a");
            Assert.Equal(201, Send("MKCOL", ls_Dir + "/sub").Status);
            Put(ls_Dir + "/sub/b.txt", "b");

            Assert.Equal(204, Send("DELETE", ls_Dir + "/a.txt").Status);
            Assert.False(File.Exists(Disk(ls_Dir + "/a.txt")));
            // Deleting a folder takes its whole tree, sub/b.txt included, with 204; the root can't
            // be deleted and answers 403.
            Assert.Equal(204, Send("DELETE", ls_Dir).Status);
            Assert.False(Directory.Exists(Disk(ls_Dir)));
            Assert.Equal(403, Send("DELETE", "/").Status);
        }

        [Fact]
        public void CopyAndMove_FollowDestinationOverwriteAndDepth()
        {
            string ls_Dir = Folder();
            Put(ls_Dir + "/a.txt", "aaa");
            Put(ls_Dir + "/b.txt", "bbb");
            // Destination has to be an absolute URL, so the site's Url goes in front. A new target
            // answers 201 and an overwritten one 204.
            Assert.Equal(201, Send("COPY", ls_Dir + "/a.txt", null, "Destination", mk_Site.Url + ls_Dir + "/c.txt").Status);
            Assert.Equal("aaa", File.ReadAllText(Disk(ls_Dir + "/c.txt")));
            // Overwrite F refuses an existing target with 412; the next COPY, without that header,
            // replaces c.txt.
            Assert.Equal(412, Send("COPY", ls_Dir + "/b.txt", null, "Destination", mk_Site.Url + ls_Dir + "/c.txt", "Overwrite", "F").Status);
            Assert.Equal(204, Send("COPY", ls_Dir + "/b.txt", null, "Destination", mk_Site.Url + ls_Dir + "/c.txt").Status);
            Assert.Equal("bbb", File.ReadAllText(Disk(ls_Dir + "/c.txt")));

            Assert.Equal(201, Send("MKCOL", ls_Dir + "/sub").Status);
            Put(ls_Dir + "/sub/x.txt", "x");
            // Depth 0 on a folder copies only the folder itself, so empty has no entries; Depth 1
            // on a folder copy is refused with 400.
            Assert.Equal(201, Send("COPY", ls_Dir + "/sub", null, "Destination", mk_Site.Url + ls_Dir + "/empty", "Depth", "0").Status);
            Assert.Empty(Directory.GetFileSystemEntries(Disk(ls_Dir + "/empty")));
            Assert.Equal(400, Send("COPY", ls_Dir + "/sub", null, "Destination", mk_Site.Url + ls_Dir + "/one", "Depth", "1").Status);

            // x.txt is locked, so moving its parent folder needs that lock's token in the If
            // header.
            string ls_Token = Token(Send("LOCK", ls_Dir + "/sub/x.txt", string.Format(LockBody, "exclusive", "me")));
            Assert.Equal(201, Send("MOVE", ls_Dir + "/sub", null, "Destination", mk_Site.Url + ls_Dir + "/moved", "If", "(<" + ls_Token + ">)").Status);
            Assert.False(Directory.Exists(Disk(ls_Dir + "/sub")));
            Assert.Equal("x", File.ReadAllText(Disk(ls_Dir + "/moved/x.txt")));
            // The move releases the lock on the file's old place.
            Assert.Equal(201, Send("MKCOL", ls_Dir + "/sub").Status);
            // Without an If header, this PUT would be refused if a lock were still held at the old
            // path.
            Put(ls_Dir + "/sub/x.txt", "y");
            // A move that only changes letter case must still leave A.txt on disk.
            Assert.Equal(201, Send("MOVE", ls_Dir + "/a.txt", null, "Destination", mk_Site.Url + ls_Dir + "/A.txt").Status);
            Assert.True(File.Exists(Disk(ls_Dir + "/A.txt")));
        }

        [Fact]
        public void Propfind_ListsAllOrNamedPropertiesAtDepth0And1()
        {
            string ls_Dir = Folder();
            Put(ls_Dir + "/a.txt", "12345");
            // Depth 0 describes only the folder: it shows as a collection and its child is absent.
            var lk_Self = Send("PROPFIND", ls_Dir, null, "Depth", "0");
            Assert.Equal(207, lk_Self.Status);
            Assert.Contains("<D:collection />", lk_Self.Text);
            Assert.DoesNotContain("a.txt", lk_Self.Text);

            // Depth 1 adds one response per child, with the path as href, the length 5 of "12345"
            // and the lock kinds on offer.
            var lk_Children = Send("PROPFIND", ls_Dir, null, "Depth", "1");
            Assert.Contains("<D:href>" + ls_Dir + "/a.txt</D:href>", lk_Children.Text);
            Assert.Contains("<D:getcontentlength>5</D:getcontentlength>", lk_Children.Text);
            Assert.Contains("<D:supportedlock>", lk_Children.Text);

            // Named properties return only those asked for: getlastmodified is missing, and the
            // unknown nosuch comes back under a 404 Not Found status.
            var lk_Named = Send("PROPFIND", ls_Dir + "/a.txt", "<?xml version=\"1.0\"?><D:propfind xmlns:D=\"DAV:\"><D:prop><D:getcontentlength/><D:nosuch/></D:prop></D:propfind>", "Depth", "0");
            Assert.Contains("<D:getcontentlength>5</D:getcontentlength>", lk_Named.Text);
            Assert.DoesNotContain("getlastmodified", lk_Named.Text);
            Assert.Contains("404 Not Found", lk_Named.Text);
        }

        [Fact]
        public void Proppatch_SetsAndRemovesCustomProperty()
        {
            string ls_Dir = Folder();
            string ls_File = Put(ls_Dir + "/a.txt", "a");
            // A propfind body that asks for the single custom property Z:color.
            const string Find = "<?xml version=\"1.0\"?><D:propfind xmlns:D=\"DAV:\" xmlns:Z=\"urn:example\"><D:prop><Z:color/></D:prop></D:propfind>";
            // The multistatus answer lists the property that was set as an empty element with its
            // status, not its value.
            var lk_Set = Send("PROPPATCH", ls_File, "<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\" xmlns:Z=\"urn:example\"><D:set><D:prop><Z:color>red</Z:color></D:prop></D:set></D:propertyupdate>");
            Assert.Equal(207, lk_Set.Status);
            Assert.Contains("<Z:color />", lk_Set.Text);
            Assert.Contains("<Z:color>red</Z:color>", Send("PROPFIND", ls_File, Find, "Depth", "0").Text);

            Send("PROPPATCH", ls_File, "<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\" xmlns:Z=\"urn:example\"><D:remove><D:prop><Z:color/></D:prop></D:remove></D:propertyupdate>");
            // After remove, the value is no longer returned.
            Assert.DoesNotContain("red", Send("PROPFIND", ls_File, Find, "Depth", "0").Text);

            // getetag can't be set; the failure shows as 409 Conflict inside the multistatus body
            // rather than as the HTTP status.
            var lk_ReadOnly = Send("PROPPATCH", ls_File, "<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\"><D:set><D:prop><D:getetag>x</D:getetag></D:prop></D:set></D:propertyupdate>");
            Assert.Contains("409 Conflict", lk_ReadOnly.Text);

            // The creation date in the form that PROPFIND gives it (this file system keeps no creation date).
            var lk_Created = Send("PROPPATCH", ls_File, "<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\"><D:set><D:prop><D:creationdate>2030-01-07T08:00:00Z</D:creationdate></D:prop></D:set></D:propertyupdate>");
            // The expected text mixes D: and lower-case d: prefixes and has to match the server's
            // output exactly as written.
            Assert.Contains("<D:creationdate /></d:prop><d:status>HTTP/1.1 200 OK", lk_Created.Text);
        }

        [Fact]
        public void LockAndUnlock_GuardWritesUntilUnlocked()
        {
            string ls_Dir = Folder();
            string ls_File = Put(ls_Dir + "/a.txt", "a");
            // Timeout Second-600 asks for a ten-minute lock; locking an existing file answers 200
            // with an exclusive lock in the body.
            var lk_Lock = Send("LOCK", ls_File, string.Format(LockBody, "exclusive", "me"), "Timeout", "Second-600");
            Assert.Equal(200, lk_Lock.Status);
            Assert.Contains("<d:exclusive />", lk_Lock.Text);
            string ls_Token = Token(lk_Lock);

            // Without the token, both a PUT and a COPY onto the locked file get 423 Locked, and
            // the content stays "a".
            Assert.Equal(423, SendBytes("PUT", ls_File, Encoding.UTF8.GetBytes("b"), "text/plain").Status);
            Put(ls_Dir + "/b.txt", "b");
            Assert.Equal(423, Send("COPY", ls_Dir + "/b.txt", null, "Destination", mk_Site.Url + ls_File).Status);
            Assert.Equal("a", File.ReadAllText(Disk(ls_File)));
            // With the token in the If header, the same PUT goes through.
            Put(ls_File, "c", "If", "(<" + ls_Token + ">)");
            // A shared lock asked for on top of the exclusive one fails with 424.
            Assert.Equal(424, Send("LOCK", ls_File, string.Format(LockBody, "shared", "other")).Status);
            // LOCK with the token in If refreshes the existing lock and returns the same token.
            var lk_Refresh = Send("LOCK", ls_File, string.Format(LockBody, "exclusive", "me"), "If", "(<" + ls_Token + ">)");
            Assert.Equal(200, lk_Refresh.Status);
            Assert.Equal(ls_Token, Token(lk_Refresh));

            // UNLOCK needs the Lock-Token header with the token in angle brackets; without it the
            // answer is 400.
            Assert.Equal(400, Send("UNLOCK", ls_File).Status);
            Assert.Equal(204, Send("UNLOCK", ls_File, null, "Lock-Token", "<" + ls_Token + ">").Status);
            Put(ls_File, "d");

            // Two shared locks from different owners can exist together, while an exclusive one on
            // top fails with 424; only the first shared token is released at the end.
            string ls_Shared = Token(Send("LOCK", ls_File, string.Format(LockBody, "shared", "one")));
            Assert.Equal(200, Send("LOCK", ls_File, string.Format(LockBody, "shared", "two")).Status);
            Assert.Equal(424, Send("LOCK", ls_File, string.Format(LockBody, "exclusive", "three")).Status);
            Assert.Equal(204, Send("UNLOCK", ls_File, null, "Lock-Token", "<" + ls_Shared + ">").Status);
        }

        [Fact]
        public void MultiLockAndMultiUnlock_LockSeveralResources()
        {
            string ls_Dir = Folder();
            string ls_A = Put(ls_Dir + "/a.txt", "a"), ls_B = Put(ls_Dir + "/b.txt", "b");
            // A single MULTILOCK request sent to the folder names both files as absolute URLs in
            // locktarget elements; the 207 body holds a 200 Ok status for each target.
            var lk_Lock = Send("MULTILOCK", ls_Dir, "<?xml version=\"1.0\"?><D:multilock xmlns:D=\"DAV:\"><D:lockscope><D:exclusive/></D:lockscope><D:locktype><D:write/></D:locktype>" +
                "<D:owner><D:href>me</D:href></D:owner><D:locktarget>" + mk_Site.Url + ls_A + "</D:locktarget><D:locktarget>" + mk_Site.Url + ls_B + "</D:locktarget></D:multilock>");
            Assert.Equal(207, lk_Lock.Status);
            Assert.Contains("HTTP/1.1 200 Ok", lk_Lock.Text);
            // b.txt is now locked like a single LOCK would leave it.
            Assert.Equal(423, SendBytes("PUT", ls_B, Encoding.UTF8.GetBytes("x"), "text/plain").Status);

            var lk_Tokens = new List<string>();
            // Splits the body at each <d:locktoken> and keeps parts that start with a GUID-shaped
            // token, 36 characters with a dash at index 8, such as 8-4-4-4-12 hex groups; at most
            // two are kept.
            foreach (string ls_Part in lk_Lock.Text.Split(new[] { "<d:locktoken>" }, StringSplitOptions.None))
                if (lk_Tokens.Count < 2 && ls_Part.Length > 36 && ls_Part[8] == '-')
                    lk_Tokens.Add(ls_Part.Substring(0, 36));
            Assert.Equal(2, lk_Tokens.Count);
            // Every path is paired with every token, 2 x 2 = 4 lockinfo entries, so each file is
            // released whichever token belongs to it.
            var lk_Body = new StringBuilder("<?xml version=\"1.0\"?><D:multiunlock xmlns:D=\"DAV:\">");
            foreach (string ls_Path in new[] { ls_A, ls_B })
                foreach (string ls_Token in lk_Tokens)
                    lk_Body.Append("<D:lockinfo><D:href>" + mk_Site.Url + ls_Path + "</D:href><D:locktoken>" + ls_Token + "</D:locktoken></D:lockinfo>");
            // 204 on success; the plain PUTs that follow prove both files are free again.
            Assert.Equal(204, Send("MULTIUNLOCK", ls_Dir, lk_Body.Append("</D:multiunlock>").ToString()).Status);
            Put(ls_A, "free");
            Put(ls_B, "free");

            // One missing target makes the whole MULTILOCK fail with 404, and the last PUT checks
            // that a.txt is not left locked.
            Assert.Equal(404, Send("MULTILOCK", ls_Dir, "<?xml version=\"1.0\"?><D:multilock xmlns:D=\"DAV:\"><D:lockscope><D:exclusive/></D:lockscope><D:locktype><D:write/></D:locktype>" +
                "<D:owner><D:href>me</D:href></D:owner><D:locktarget>" + mk_Site.Url + ls_A + "</D:locktarget><D:locktarget>" + mk_Site.Url + ls_Dir + "/none.txt</D:locktarget></D:multilock>").Status);
            Put(ls_A, "still free");
        }

        [Fact]
        public void Report_GivesUploadProgress()
        {
            string ls_Dir = Folder();
            string ls_File = Put(ls_Dir + "/a.txt", "0123456789");
            // REPORT on a file gives upload progress; right after the 10-byte PUT, bytes uploaded
            // and total length are both 10.
            var lk_Report = Send("REPORT", ls_File);
            Assert.Equal(207, lk_Report.Status);
            Assert.Contains(">10</bytes-uploaded>", lk_Report.Text);
            Assert.Contains(">10</total-content-length>", lk_Report.Text);
            // Asked a second time, the report shows 0 bytes uploaded.
            Assert.Contains(">0</bytes-uploaded>", Send("REPORT", ls_File).Text);
        }

        [Fact]
        public void RequestWithoutFileSystem_Answers401()
        {
            // The data folder is named but never created, so the server has no file system to
            // serve and answers 401 to both PROPFIND and GET.
            using (var lk_Site = new WebDavSite(Path.Combine(Path.GetTempPath(), "webdav-missing-" + Guid.NewGuid().ToString("N"))))
            {
                Assert.Equal(401, SendTo(lk_Site, "PROPFIND", "/", null, null, "Depth", "0").Status);
                Assert.Equal(401, SendTo(lk_Site, "GET", "/a.txt", null, null).Status);
            }
        }

        [Fact]
        public void LocksAndCustomPropertyNamesOutliveARestart()
        {
            // A data folder outside WebDavSite's own temp layout, so two sites can use it one
            // after the other.
            string ls_Data = Path.Combine(Path.GetTempPath(), "webdav-restart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ls_Data);
            File.WriteAllText(Path.Combine(ls_Data, "a.txt"), "a");
            // A stored name space with its prefix, which this run doesn't use.
            File.WriteAllText(Path.Combine(ls_Data, ".propnamecache"), "<Convertes><Converters><Converter Namespace=\"urn:other\" Prefix=\"O\"><PropertyNames /></Converter></Converters></Convertes>");
            // The first site sets a custom property in urn:test and takes an exclusive lock;
            // disposing it stops that server.
            using (var lk_Site = new WebDavSite(ls_Data))
            {
                Assert.Equal(207, SendTo(lk_Site, "PROPPATCH", "/a.txt", Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><D:propertyupdate xmlns:D=\"DAV:\" xmlns:Z=\"urn:test\"><D:set><D:prop><Z:color>red</Z:color></D:prop></D:set></D:propertyupdate>"), null).Status);
                Assert.Equal(200, SendTo(lk_Site, "LOCK", "/a.txt", Encoding.UTF8.GetBytes(string.Format(LockBody, "exclusive", "me")), null, "Timeout", "Second-600").Status);
            }
            // A second site over the same folder must still enforce the lock (423 on a PUT with no
            // token) and return the property value.
            using (var lk_Site = new WebDavSite(ls_Data))
            {
                Assert.Equal(423, SendTo(lk_Site, "PUT", "/a.txt", Encoding.UTF8.GetBytes("b"), "text/plain").Status);
                Assert.Contains("<Z:color>red</Z:color>", SendTo(lk_Site, "PROPFIND", "/a.txt", Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><D:propfind xmlns:D=\"DAV:\" xmlns:Z=\"urn:test\"><D:prop><Z:color/></D:prop></D:propfind>"), null, "Depth", "0").Text);
            }
            // The cached name space urn:other with prefix O is still in the file after both runs.
            Assert.Contains("Prefix=\"O\"", File.ReadAllText(Path.Combine(ls_Data, ".propnamecache")));
        }

        [Fact]
        public void WebStringTable_EncodesNegativeIds()
        {
            // A negative id loads the same entry HTML-encoded: -5 gives &lt;, &amp; and &quot; for
            // entry 5 and reports IsEncoded, while 5 gives the raw text.
            var lk_Table = new k_WebStringTable();
            lk_Table.Add(5, 1033, "a < b & \"c\"");
            lk_Table.AddInfo(5, 1033, new k_StringInfo(e_StringMetaFlags.None));
            lk_Table.ActiveLcid = 1033;
            Assert.Equal("a < b & \"c\"", lk_Table.Load(5));
            Assert.Equal("a &lt; b &amp; &quot;c&quot;", lk_Table.Load(-5));
            Assert.True(lk_Table.LoadInfo(-5, 1033).IsEncoded);
            Assert.False(lk_Table.LoadInfo(5, 1033).IsEncoded);
        }

        [Fact]
        public void UrlPathAndUriQuery_CombineAndParse()
        {
            // Combine resolves .. against the base folder, so /a/b/ plus ../c/d.aspx gives
            // /a/c/d.aspx, while a rooted second part replaces the base.
            Assert.Equal("/a/c/d.aspx", k_UrlPath.Combine("/a/b/", "../c/d.aspx"));
            Assert.Equal("/x", k_UrlPath.Combine("/a/b/", "/x"));
            // AddParam joins with & when a query is already there.
            Assert.Equal("p.aspx?x=1&y=2", k_UrlPath.AddParam("p.aspx?x=1", "y", "2"));
            // k_UriQuery accepts a leading ? and decodes %20 to a space; added pairs show up in
            // ToString.
            var lk_Query = new k_UriQuery("?a=1&b=two%20words");
            Assert.Equal("two words", lk_Query["b"]);
            lk_Query.Add("c", "3");
            Assert.Contains("c=3", lk_Query.ToString());
        }

        [Fact]
        public void Controls_RenderTheirHtml()
        {
            // ScriptControl wraps its children in a script tag, with CDATA markers inside
            // JavaScript comments; setting Type to vbscript changes the type attribute.
            var lk_Script = new ScriptControl();
            lk_Script.Controls.Add(new LiteralControl("var a = 1;"));
            string ls_Script = Render(lk_Script);
            Assert.StartsWith("<script type=\"text/javascript\">", ls_Script);
            Assert.Contains("/* <![CDATA[ */var a = 1;/* ]]> */", ls_Script);
            Assert.EndsWith("</script>", ls_Script);
            Assert.StartsWith("<style type=\"text/css\">", Render(new StyleControl()));
            Assert.StartsWith("<script type=\"text/vbscript\">", Render(new ScriptControl { Type = "vbscript" }));
            // CDATASection writes only the commented markers around its children, without any
            // enclosing tag.
            var lk_Section = new CDATASection();
            lk_Section.Controls.Add(new LiteralControl("a < b"));
            Assert.Equal("/* <![CDATA[ */a < b/* ]]> */", Render(lk_Section));

            // LabelEx given a table and an id renders that string HTML-encoded, with or without an
            // explicit Language of 1033; Text set directly renders as given.
            var lk_Table = new k_WebStringTable();
            lk_Table.Add(7, 1033, "Label <text>");
            lk_Table.ActiveLcid = 1033;
            Assert.Equal("Label &lt;text&gt;", Render(new LabelEx(lk_Table, 7)));
            Assert.Equal("Label &lt;text&gt;", Render(new LabelEx(lk_Table, 7) { Language = 1033 }));
            Assert.Equal("Set", Render(new LabelEx(lk_Table) { Text = "Set" }));
        }

        [Fact]
        public void TabMenu_RendersItsLinks()
        {
            // The menu reads its layout from an XML file: an image base path, a separator line,
            // and a class and image for each tab state (active, inactive, hovered, disabled).
            string ls_Config = Path.Combine(Path.GetTempPath(), "tabmenu-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(ls_Config, "<tabmenu class=\"menu\" basepath=\"/img/\"><line style=\"bottom\" class=\"line\" cellclass=\"linecell\" />" +
                "<style name=\"default\"><active><middle imgsrc=\"am.gif\" class=\"am\" /><text class=\"at\" /></active>" +
                "<inactive><left imgsrc=\"il.gif\" class=\"il\" /><middle imgsrc=\"im.gif\" class=\"im\" /></inactive><hovered><middle imgsrc=\"hm.gif\" class=\"hm\" /></hovered><disabled><middle imgsrc=\"dm.gif\" class=\"dm\" /></disabled></style></tabmenu>");
            // The menu sits in a form on a Page, because postback links and script registration go
            // through the page.
            var lk_Form = new System.Web.UI.HtmlControls.HtmlForm { ID = "f" };
            new Page().Controls.Add(lk_Form);
            var lk_Menu = new TabMenu { ID = "tm", ConfigPath = ls_Config };
            // Five links: a is active, b has an empty URL and so posts back, c opens in a new
            // window, d is hidden and e is disabled.
            lk_Menu.TabLinks.Add(new TabMenuLink(null, "a.aspx", "A & B", true) { ID = "a" });
            lk_Menu.TabLinks.Add(new TabMenuLink(null, "", "Post", false) { ID = "b" });
            lk_Menu.TabLinks.Add(new TabMenuLink(null, "c.aspx", "New", false) { ID = "c", Target = "_blank" });
            lk_Menu.TabLinks.Add(new TabMenuLink(null, "d.aspx", "Hidden", false) { ID = "d", Visible = false });
            lk_Menu.TabLinks.Add(new TabMenuLink(null, "e.aspx", "Off", false) { ID = "e", Enabled = false });
            lk_Form.Controls.Add(lk_Menu);
            lk_Menu.FindControl("Table"); // builds the child controls, as the page's PreRender does
            // The config file is deleted only after rendering, since the menu reads it while
            // building.
            string ls_Html = Render(lk_Form);
            File.Delete(ls_Config);

            // a is active and navigates through location.href; b posts back with its ID as the
            // argument and gets hover handlers, and an inactive tab carries a hidden hovered
            // table. c opens with its target, d isn't rendered and e uses the disabled image.
            Assert.Contains("class=\"menu\" ActiveTab=\"a\"", ls_Html);
            Assert.Contains("<td onclick=\"location.href = &#39;a.aspx&#39;;return false;\">", ls_Html);
            Assert.Contains("<td class=\"am\" name=\"a\" style=\"background-image:url(&#39;/img/am.gif&#39;);\"><span style=\"white-space:nowrap;\" class=\"at\" tabindex=\"0\">A &amp; B</span>", ls_Html);
            Assert.Contains("<td onclick=\"__doPostBack(&#39;tm&#39;,&#39;b&#39;);return false;\" onmouseover=\"SetTabState(this, 1);\" onmouseout=\"SetTabState(this, 0);\">", ls_Html);
            Assert.Contains("<td class=\"il\"><img src=\"/img/il.gif\" alt=\"\" /></td>", ls_Html);
            Assert.Contains("<table style=\"display:none;\" cellpadding=\"0\" cellspacing=\"0\"><tr><td><img alt=\"\" /></td><td class=\"hm\" name=\"b\"", ls_Html);
            Assert.Contains("window.open(&#39;c.aspx&#39;, &#39;_blank&#39;);return false;", ls_Html);
            Assert.DoesNotContain("d.aspx", ls_Html);
            Assert.Contains("<td><table style=\"display:;\" cellpadding=\"0\" cellspacing=\"0\"><tr><td><img alt=\"\" /></td><td class=\"dm\" name=\"e\" style=\"background-image:url(&#39;/img/dm.gif&#39;);\"><span style=\"white-space:nowrap;\">Off</span>", ls_Html);
            // The line table comes after the tabs, and the SetTabState script is written once and
            // registered under the TabMenu type.
            Assert.Matches("(?s)ActiveTab.*<table [^>]*class=\"line\"><tr><td class=\"linecell\">", ls_Html);
            Assert.Single(Regex.Matches(ls_Html, "function SetTabState"));
            Assert.True(lk_Form.Page.ClientScript.IsClientScriptBlockRegistered(typeof(TabMenu), "TabMenu_SetTabState"));
        }

        [Fact]
        public void Pagers_RenderPageLinks()
        {
            // 95 items give 10 pages; with page 5 active the links show 4, [5] and 6, Prev to 4,
            // Next to 6 and Last to 10, each URL extending BaseUrl with p=.
            string ls_Html = Render(new PagingCtrl(null) { Items = 95, ActivePage = 5, BaseUrl = "list.aspx?x=1", ActivePageParameterName = "p" });
            Assert.StartsWith("<div style=\"width:700px;text-align:right;font-family:verdana,arial,helvetica;font-size:8pt;\">", ls_Html);
            Assert.Contains("Pages (10): <a href=\"list.aspx?x=1&p=4\">&laquo Prev</a> <a href=\"list.aspx?x=1&p=4\">4</a> <b>[5]</b> <a href=\"list.aspx?x=1&p=6\">6</a> " +
                "<a href=\"list.aspx?x=1&p=6\">Next &raquo;</a>  ...  <a href=\"list.aspx?x=1&p=10\">Last</a>", ls_Html);
            // On the last page there is no Next, and without BaseUrl the links are just ?page=n.
            ls_Html = Render(new PagingCtrl(null) { Items = 95, ActivePage = 10 });
            Assert.Contains("Pages (10): <a href=\"?page=9\">&laquo Prev</a> <a href=\"?page=8\">8</a> <a href=\"?page=9\">9</a> <b>[10]</b>", ls_Html);
            Assert.DoesNotContain("Next", ls_Html);

            // Ids 977 to 980 replace the page label (with {0} for the page count) and the Prev,
            // Next and Last texts; they are HTML-encoded, so < and ü become &lt; and &#252;.
            var lk_Table = new k_WebStringTable();
            lk_Table.Add(977, 1033, "Seiten <{0}>:");
            lk_Table.Add(978, 1033, "Zur\u00fcck");
            lk_Table.Add(979, 1033, "Vor");
            lk_Table.Add(980, 1033, "Ende");
            lk_Table.ActiveLcid = 1033;
            // 21 items give 3 pages, shown as the encoded &lt;3&gt;.
            Assert.Contains("Seiten &lt;3&gt;: <a href=\"?page=1\">Zur&#252;ck</a> <a href=\"?page=1\">1</a> <b>[2]</b> <a href=\"?page=3\">3</a> <a href=\"?page=3\">Vor</a>",
                Render(new Paging(lk_Table) { Items = 21, ActivePage = 2 }));
            Assert.Contains("<a href=\"?page=10\">Ende</a>", Render(new Paging(lk_Table) { Items = 100, ActivePage = 1 }));

            // FormPaging posts back instead of linking: 500 items give 20 pages, and page 10 shows
            // 8 to 13 with first, last, prev, next and go:n as postback arguments.
            var lk_Form = new FormPaging { ID = "fp", ItemCount = 500, SelectedPage = 10 };
            new Page().Controls.Add(lk_Form);
            Assert.Equal("<span id=\"fp\">Pages (20): <a href=\"javascript:__doPostBack('fp','prev')\">&laquo; Prev</a> <a href=\"javascript:__doPostBack('fp','first')\">First</a>  ...   " +
                "<a href=\"javascript:__doPostBack('fp','go:8')\">8</a> <a href=\"javascript:__doPostBack('fp','go:9')\">9</a> <b>[10]</b> <a href=\"javascript:__doPostBack('fp','go:11')\">11</a> " +
                "<a href=\"javascript:__doPostBack('fp','go:12')\">12</a> <a href=\"javascript:__doPostBack('fp','go:13')\">13</a>  ...  " +
                "<a href=\"javascript:__doPostBack('fp','last')\">Last</a> <a href=\"javascript:__doPostBack('fp','next')\">Next &raquo;</a></span>", Render(lk_Form));
            // At 250 per page there are only 2 pages, so selected page 10 renders as [2], the last
            // one.
            lk_Form.ItemsPerPage = 250;
            Assert.Equal("<span id=\"fp\">Pages (2): <a href=\"javascript:__doPostBack('fp','prev')\">&laquo; Prev</a>  <a href=\"javascript:__doPostBack('fp','go:1')\">1</a> <b>[2]</b></span>", Render(lk_Form));
        }

        [Fact]
        public void EditRepeater_RendersEditAndSelectedRowsWithTheirLabels()
        {
            // Five rows with EditItemIndex 1 and SelectedItemIndex 2; ItemTypeLabel shows item,
            // alt or edit text according to the kind of row it sits in.
            var lk_Repeater = new EditRepeater
            {
                EditItemIndex = 1,
                SelectedItemIndex = 2,
                DataSource = new[] { "a", "b", "c", "d", "e" },
                ItemTemplate = new CompiledTemplateBuilder(ak_Item =>
                {
                    ak_Item.Controls.Add(new ItemTypeLabel { Text = "item", AlternatingText = "alt", EditText = "edit" });
                    ak_Item.Controls.Add(new LiteralControl("|"));
                }),
                SelectedItemTemplate = new CompiledTemplateBuilder(ak_Item => ak_Item.Controls.Add(new LiteralControl("[sel]|"))),
            };
            lk_Repeater.DataBind();
            // Rows 0 to 4 are item, edit (the item template with the edit label, since no edit
            // template is set), selected, alternating and item.
            Assert.Equal("item|edit|[sel]|alt|item|", Render(lk_Repeater));
            // With an edit template and EditItemIndex equal to the selected index 2, the edit
            // template wins for row 2, and row 1 goes back to alternating.
            lk_Repeater.EditItemIndex = 2;
            lk_Repeater.EditItemTemplate = new CompiledTemplateBuilder(ak_Item => ak_Item.Controls.Add(new LiteralControl("[edit]|")));
            lk_Repeater.DataBind();
            Assert.Equal("item|alt|[edit]|alt|item|", Render(lk_Repeater));
        }

        [Fact]
        public void CheckBoxesAndValidators_RenderStateErrorsAndScripts()
        {
            // CheckBoxEx renders like a standard checkbox followed by its label.
            Assert.Equal("<input id=\"cx\" type=\"checkbox\" name=\"cx\" checked=\"checked\" /><label for=\"cx\">Ex</label>", Render(new CheckBoxEx { ID = "cx", Text = "Ex", Checked = true }));

            // The visibility checkbox and the validators render from the page's life cycle (under Mono a Page runs
            // one only in a hosted application), so they are on a page of the example site.
            string ls_Html = Send("GET", "/Controls.aspx").Text;
            // On the first GET the panel pn is hidden, the client scripts are present and no
            // validator message shows.
            Assert.Contains("<input id=\"vc\" type=\"checkbox\" name=\"vc\" onclick=\"ChkToggle(&#39;pn&#39;, this.checked)\" />", ls_Html);
            Assert.Contains("<div id=\"pn\" style=\"display:none;\">", ls_Html);
            Assert.Contains("function ChkToggle(as_CtrlID, ab_Checked)", ls_Html);
            Assert.Contains("function CheckBoxIsValid()", ls_Html);
            Assert.Contains("function CheckTextLength(ak_Validator, ak_Args)", ls_Html);
            Assert.DoesNotContain("Tick it", ls_Html);

            // Posts the given fields plus __VIEWSTATE and __EVENTVALIDATION scraped from the last
            // page. The answer is stored back in ls_Html, so the next post reuses its fresh state.
            Func<string, string> lk_PostBack = as_Fields =>
            {
                foreach (string ls_Name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                    as_Fields += "&" + ls_Name + "=" + Uri.EscapeDataString(Regex.Match(ls_Html, "id=\"" + ls_Name + "\" value=\"([^\"]*)\"").Groups[1].Value);
                return ls_Html = SendBytes("POST", "/Controls.aspx", Encoding.UTF8.GetBytes(as_Fields), "application/x-www-form-urlencoded").Text;
            };
            // vc ticked shows the panel; cb left unticked and a four-character tb make both
            // validators show their messages, the length one with maxlength 3.
            lk_PostBack("vc=on&tb=four");
            Assert.Contains("<input id=\"vc\" type=\"checkbox\" name=\"vc\" checked=\"checked\" onclick=\"ChkToggle(&#39;pn&#39;, this.checked)\" />", ls_Html);
            Assert.Contains("<div id=\"pn\">", ls_Html);
            Assert.Contains("<span id=\"cv\" evaluationfunction=\"CheckBoxIsValid\" style=\"color:Red;\">Tick it</span>", ls_Html);
            Assert.Contains("<span id=\"lv\" maxlength=\"3\" style=\"color:Red;\">Too long</span>", ls_Html);
            // cb ticked, vc unticked and three characters: the panel is hidden again and neither
            // message shows.
            lk_PostBack("cb=on&tb=fou");
            Assert.Contains("<div id=\"pn\" style=\"display:none;\">", ls_Html);
            Assert.DoesNotContain("Tick it", ls_Html);
            Assert.DoesNotContain("Too long", ls_Html);
        }

        [Fact]
        public void RedirectForm_PostsToItsAction()
        {
            // Renders a post form with the action exactly as given and a name equal to its ID.
            var lk_Form = new RedirectForm { ID = "rf", Action = "http://example.com/pay?id=1" };
            lk_Form.Controls.Add(new LiteralControl("<input name=\"a\" />"));
            Assert.Equal("<form id=\"rf\" name=\"rf\" method=\"post\" action=\"http://example.com/pay?id=1\"><input name=\"a\" /></form>", Render(lk_Form));
        }

        /// <summary>
        /// Renders a control outside any request or page life cycle; HtmlTextWriter writes into a
        /// StringWriter, and that writer's text is returned.
        /// </summary>
        private static string Render(Control ak_Control)
        {
            var lk_Text = new StringWriter();
            ak_Control.RenderControl(new HtmlTextWriter(lk_Text));
            return lk_Text.ToString();
        }
    }
}
