/*
 * Tests the configuration editor in two ways: Program.Main is run in its own application domain
 * with the program's configuration file, and a timer in that domain records what the window shows
 * as "name=value" notes; or a MainForm is built directly and its DataRoot scripting root is called
 * through dynamic, as the page's script would call it. The constructor saves the registry values
 * the tests touch, points InstallDir at a fresh temporary folder and clears the last
 * configuration, the web guid and the recent list; Dispose writes the saved values back and
 * deletes the folder. Helpers write files and shell scripts, answer file dialogs from a timer and
 * serve HTTP requests locally. Several tests rely on Linux tools and files (chmod, /proc, setpriv,
 * xdotool) and on the X display.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dralevio.Common.Diagnostics;
using Dralevio.Longinus.ConfigEditor;
using Dralevio.Longinus.ConfigEditor.Configuration;
using Dralevio.Longinus.ConfigEditor.GarmeVan;
using Dralevio.Longinus.ConfigEditor.Web;
using KioskHost;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The configuration editor (002 with 018): the window as Program.Main opens it, and each job of
    /// the scripting root called through MainForm.ScriptingRoot as the page's script calls it
    /// (window.external). The kiosk's folder is a temporary one that the registry names.
    /// </summary>
    public class ConfigEditorTests : IDisposable
    {
        /// <summary>
        /// Registry key whose InstallDir, SecurityDisabled and LastCfg values the tests set and
        /// read, written as "key|name" when passed to SetValue.
        /// </summary>
        const string GarmeVanKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan";
        const string WebConfigKey = GarmeVanKey + @"\WebConfig";
        /// <summary>
        /// Current user's Internet Settings key; the proxy test writes ProxyServer and ProxyEnable
        /// here, and the constructor saves both so Dispose restores them.
        /// </summary>
        const string ProxyKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        /// <summary>
        /// A new folder for each test, since xUnit makes a new instance of the class for every
        /// test; nothing written by one test is seen by another.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "configeditor-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Original value for each "key|name"; null records a missing value, which Dispose turns
        /// back into a deletion through SetValue.
        /// </summary>
        readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the recent list from
        /// before the constructor deletes the ConfigMRUList key; null when there is none.
        /// </summary>
        readonly IList<string> savedRecent = GarmeVanUtilities.GetConfigMRUList()?.ToList();
        /// <summary>
        /// Last window made by External, disposed in Dispose; a second External call replaces the
        /// reference.
        /// </summary>
        MainForm form;

        public ConfigEditorTests()
        {
            Directory.CreateDirectory(dir);
            // Every value is saved before any is overwritten; each entry splits at '|' into key
            // path and value name, and a missing value is stored as null.
            foreach (string key in new[] { GarmeVanKey + "|InstallDir", GarmeVanKey + "|SecurityDisabled", GarmeVanKey + "|LastCfg", WebConfigKey + "|guid_dralevio_config_editor", ProxyKey + "|ProxyServer", ProxyKey + "|ProxyEnable" })
                saved[key] = Registry.GetValue(key.Split('|')[0], key.Split('|')[1], null);
            // InstallDir names the temporary folder, so the Skins, Config and SiteCoach files the
            // tests write below it are the ones the program finds.
            SetValue(GarmeVanKey + "|InstallDir", dir + "/");
            // LastCfg, the editor's web guid and the recent list are cleared so every test starts
            // with no remembered configuration.
            SetValue(GarmeVanKey + "|LastCfg", null);
            SetValue(WebConfigKey + "|guid_dralevio_config_editor", null);
            // The false argument keeps DeleteSubKeyTree from throwing when the key is already
            // gone.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\DRALEVIO\GarmeVan\ConfigMRUList", false);
            // The variable is removed for this process both before and after each test.
            Environment.SetEnvironmentVariable("GarmeVanDir", null);
            // Mono's file dialogs start on the desktop folder and first complain where it is missing.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", dir);
        }

        /// <summary>
        /// The window is disposed before the registry is restored, and the folder is deleted last.
        /// </summary>
        public void Dispose()
        {
            if (form != null)
                form.Dispose();
            // Writes each saved value back; a null entry deletes a value the test created.
            foreach (KeyValuePair<string, object> value in saved)
                SetValue(value.Key, value.Value);
            // The recent list is written back as it was, or the key is removed when there was none
            // before.
            if (savedRecent != null)
                GarmeVanUtilities.SetConfigMRUList(savedRecent);
            else
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\DRALEVIO\GarmeVan\ConfigMRUList", false);
            Environment.SetEnvironmentVariable("GarmeVanDir", null);
            // Only the screen saver test sets SystemRoot; it is removed here for every test.
            Environment.SetEnvironmentVariable("SystemRoot", null);
            // Recursive delete also removes scripts, skins and configurations written below the
            // folder.
            Directory.Delete(dir, true);
        }

        /// <summary>Sets "key|name" to the value, or deletes it for null.</summary>
        static void SetValue(string keyAndName, object value)
        {
            // Example: ProxyKey + "|ProxyServer" gives the key path and "ProxyServer" as the value
            // name.
            string[] name = keyAndName.Split('|');
            // flushed, so that the program's own application domain reads it
            using (RegistryKey key = (name[0].StartsWith("HKEY_LOCAL") ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(name[0].Substring(name[0].IndexOf('\\') + 1)))
            {
                // DeleteValue with false does not throw when the value is already missing.
                if (value != null)
                    key.SetValue(name[1], value);
                else
                    key.DeleteValue(name[1], false);
                key.Flush();
            }
        }

        /// <summary>
        /// Each item is cast to dynamic so the tests can read members such as Name or DeviceName
        /// without the item's type; the list is built at once.
        /// </summary>
        static List<dynamic> List(IEnumerable items)
        {
            return items.Cast<dynamic>().ToList();
        }

        /// <summary>window.external of the window as Program.Main makes it.</summary>
        dynamic External()
        {
            // The sizes and the null and false arguments are fixed here; the DataRoot is assigned
            // after construction, and the form is kept for Dispose.
            form = new MainForm(new Size(640, 480), new Size(800, 600), null, false) { ScriptingRoot = new DataRoot() };
            return form.ScriptingRoot;
        }

        /// <summary>
        /// The name may contain '/' subfolders, which are created first; returns the full path.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Blocks until the program exits; its exit code is not looked at.
        /// </summary>
        static void Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        /// <summary>A shell script that writes its process id and arguments to the file "out", then waits.</summary>
        string Script(string name)
        {
            // The script writes its pid and arguments on one line ending in a newline; exec makes
            // sleep take over the same pid, so the pid written is the process that keeps running
            // for 30 seconds and that Close and Running check.
            string path = Write(name, "#!/bin/sh\necho $$ \"$@\" > \"" + Path.Combine(dir, "out") + "\"\nexec sleep 30\n");
            // Without the execute bit the script could not be started as a program or document.
            Run("chmod", "+x \"" + path + "\"");
            return path;
        }

        string WaitForOut()
        {
            string path = Path.Combine(dir, "out");
            // Waits up to 10 seconds for the file to exist and end with a newline, so a line still
            // being written is not read.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(path) && File.ReadAllText(path).EndsWith("\n"), 10000));
            string text = File.ReadAllText(path).Trim();
            // Deleting the file makes the next WaitForOut wait for a new line instead of returning
            // this one again.
            File.Delete(path);
            return text;
        }

        static bool Running(int pid)
        {
            // The stat file stays while a process or zombie exists; the state after ") " is Z for
            // a zombie, so "1234 (sleep) Z ..." counts as not running.
            return File.Exists("/proc/" + pid + "/stat") && !File.ReadAllText("/proc/" + pid + "/stat").Contains(") Z ");
        }

        /// <summary>Answers the next file dialog with the path, from a timer while it is shown.</summary>
        static void AnswerFileDialog(string path)
        {
            // A Windows Forms timer ticks on the window thread, which keeps dispatching messages
            // inside the dialog's modal loop; so this must be set up before the blocking call that
            // shows the dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The topmost modal visible form is taken as the dialog; until one is shown the
                // tick does nothing and tries again in 100 ms.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                    return;
                // Disposing the timer on the first dialog found means each call answers exactly
                // one dialog.
                timer.Dispose();
                List<Control> controls = Descendants(dialog).ToList();
                // The first editable combo box takes the path, then the button captioned Open or
                // Save is clicked, which closes the dialog with that file.
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Depth first: each child is yielded before its own descendants.
        /// </summary>
        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
                foreach (Control control in new[] { child }.Concat(Descendants(child)))
                    yield return control;
        }

        /// <summary>
        /// A local HTTP server for the given number of requests: each is answered by the handler
        /// with the request's method, path and body; the bodies are kept in order.
        /// </summary>
        static string Serve(int requests, Func<string, string, byte[], byte[]> handler, List<byte[]> bodies)
        {
            // Port from JsonRpcTests.FreePort on the loopback address; the returned prefix ends in
            // '/', so callers append a path such as "text".
            string prefix = "http://127.0.0.1:" + JsonRpcTests.FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // A background thread, so a server still waiting in GetContext does not keep the test
            // process alive; the listener closes after exactly the given number of requests.
            new Thread(() =>
            {
                for (int i = 0; i < requests; i++)
                {
                    HttpListenerContext context = listener.GetContext();
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    // The body is added before the handler runs, so bodies[i] is the body of the
                    // i-th request.
                    bodies.Add(body.ToArray());
                    byte[] answer = handler(context.Request.HttpMethod, context.Request.Url.AbsolutePath, body.ToArray());
                    context.Response.ContentType = "text/plain; charset=utf-8";
                    // The length is set before writing, so the answer goes out with a fixed
                    // Content-Length.
                    context.Response.ContentLength64 = answer.Length;
                    // Mono's client reads on past the body of a kept-alive connection that the server closes
                    context.Response.KeepAlive = false;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
                listener.Close();
            }) { IsBackground = true }.Start();
            return prefix;
        }

        /// <summary>
        /// Runs Program.Main with the arguments in an application domain that reads
        /// ConfigEditor.exe.config, as the program started from its folder does; a timer notes
        /// what the window shows, then closes it (not forced). Returns the notes.
        /// </summary>
        /// <summary>ConfigEditor.exe in the tests' folder (not the runner's shadow copy).</summary>
        static readonly string Program = new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath;
        /// <summary>
        /// The configuration file beside the program, named as .NET names it: the program's path
        /// plus ".config".
        /// </summary>
        static readonly string ProgramConfig = Program + ".config";

        static Dictionary<string, string> RunProgram(params string[] args)
        {
            // Runs with the program's own configuration file.
            return RunProgramWithConfig(ProgramConfig, args);
        }

        static Dictionary<string, string> RunProgramWithConfig(string config, params string[] args)
        {
            string bin = Path.GetDirectoryName(Program);
            // ApplicationBase is the program's folder and ConfigurationFile the given file, so
            // ConfigurationManager in the new domain reads that file.
            AppDomain domain = AppDomain.CreateDomain("ConfigEditor", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = config });
            try
            {
                // Arguments go in as domain data, and RunInDomain, a static method, runs inside
                // the domain through DoCallBack.
                domain.SetData("args", args);
                domain.DoCallBack(RunInDomain);
                // Each note splits at its first '=' only: "sent=guid=6f1c" gives key "sent" and
                // value "guid=6f1c".
                return ((string[])domain.GetData("notes")).ToDictionary(n => n.Split('=')[0], n => n.Substring(n.IndexOf('=') + 1));
            }
            finally
            {
                // Unloaded in finally so a failing run does not leave the domain and its loaded
                // program behind.
                AppDomain.Unload(domain);
            }
        }

        static void RunInDomain()
        {
            // Filled both by the timer while the window is open and by the code after Main
            // returns.
            var notes = new List<string>();
            // read first: on Mono, System.Web's HttpUtility (the program's URL encoding) puts the
            // web configuration in place of the program's
            var settings = (DialogSettings)ConfigurationManager.GetSection("dialogSettings");
            // The site's address from appSettings, used to read back the cookies set for it.
            var site = new Uri(ConfigurationManager.AppSettings["SiteUrl"]);
            // The timer only ticks once Main runs the message loop; it polls every 200 ms until
            // the MainForm exists.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                MainForm main = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (main == null)
                    return;
                // Disposed at once so the notes are taken a single time.
                timer.Dispose();
                notes.Add("bounds=" + main.Bounds);
                // The expected bounds are MaxSize centred in the primary working area: for a
                // working area at 0,0 sized 1920x1040 and MaxSize 800x600, the location is
                // 560,220.
                notes.Add("expected=" + new Rectangle(Screen.PrimaryScreen.WorkingArea.Location + new Size((Screen.PrimaryScreen.WorkingArea.Width - settings.MaxSize.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - settings.MaxSize.Height) / 2), settings.MaxSize));
                notes.Add("topmost=" + main.TopMost + " " + settings.TopMost);
                notes.Add("url=" + main.Url + " " + settings.Url);
                // Cookies stored for the configured site, against the cookies for the window's
                // current address in the next note.
                notes.Add("cookies=" + main.Cookies.GetCookieHeader(site));
                notes.Add("sent=" + main.Cookies.GetCookieHeader(main.Url));
                // Security flag while the window is open; the "closed" note reads it again after
                // Main returns.
                notes.Add("security=" + Registry.GetValue(GarmeVanKey, "SecurityDisabled", null));
                // Checks that the scripting root is a DataRoot whose Dialog points back at this
                // window.
                notes.Add("root=" + (main.ScriptingRoot is DataRoot) + " " + (((DataRoot)main.ScriptingRoot).Dialog == main));
                // off the window's thread: Mono's web request may hand its callback to the window's
                // synchronization context, which this waiting Tick holds (the gallery's call then times out)
                notes.Add("skins=" + System.Threading.Tasks.Task.Run(() => string.Join(", ", ((DataRoot)main.ScriptingRoot).System.SkinInfos.AllBrowser.Cast<object>())).Result);
                // A normal Close, so the program's own closing steps run and Main returns.
                main.Close();
            };
            timer.Start();
            try
            {
                // Main is non-public and static, so it is found by reflection; the argument array
                // is its single parameter.
                typeof(Dralevio.Longinus.ConfigEditor.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { AppDomain.CurrentDomain.GetData("args") });
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps whatever Main throws; only the inner exception's type name is
                // noted.
                notes.Add("error=" + e.InnerException.GetType().Name);
            }
            notes.Add("closed=" + Registry.GetValue(GarmeVanKey, "SecurityDisabled", null));
            // An array of strings crosses the domain boundary for the caller's GetData.
            AppDomain.CurrentDomain.SetData("notes", notes.ToArray());
        }

        [Fact]
        public void TheWindowOpensAsDialogSettingsSaysAndNavigatesToTheSite()
        {
            // The editor's web guid in the registry, which must reach the site as the guid cookie
            // checked below.
            SetValue(WebConfigKey + "|guid_dralevio_config_editor", "6f1c");
            Dictionary<string, string> notes;
            // the skin gallery: the vendor's stand-in where ConfigEditor.exe.config names it
            using (new VendorServices.k_VendorServices(8890, Path.Combine(WebConfigurationRemoteManagementTests.ConfigServerHostRoot(), "stubs", "VendorServices", "data")))
                notes = RunProgram();
            // The skin gallery served on port 8890 lists a skin whose name contains Metro.
            Assert.Contains("Metro", notes["skins"]);
            // The window is placed and sized as computed in RunInDomain from the dialog settings.
            Assert.Equal(notes["expected"], notes["bounds"]);
            Assert.Equal("True True", notes["topmost"]);
            // Both the window's address and the address in the dialog settings.
            Assert.Equal("http://127.0.0.1:8889/Home/Index http://127.0.0.1:8889/Home/Index", notes["url"]);
            // the site lets in only requests with the guid that its server wrote
            Assert.Equal("guid=6f1c", notes["sent"]);
            Assert.Equal("True True", notes["root"]);
            // While the window is open, SecurityDisabled reads 1.
            Assert.Equal("1", notes["security"]);
            Assert.False(notes.ContainsKey("error"));

            // An icon that can't be loaded ends the start before the window, with kiosk security still on.
            SetValue(GarmeVanKey + "|SecurityDisabled", 0);
            // A copy of the configuration gets an icon attribute naming a file that does not
            // exist; the Replace depends on topMost="true" appearing in the file exactly so.
            notes = RunProgramWithConfig(Write("NoIcon.config", File.ReadAllText(ProgramConfig).Replace("topMost=\"true\"", "topMost=\"true\" icon=\"" + Path.Combine(dir, "none.ico") + "\"")));
            Assert.True(notes.ContainsKey("error"));
            Assert.Equal("0", notes["closed"]);
        }

        [Fact]
        public void AKioskCommandAndAConfigurationFileBecomeCookiesForTheSite()
        {
            // The two arguments arrive joined by a space and form-encoded in one Skcmd cookie,
            // while the window still opens the site's home page.
            Dictionary<string, string> notes = RunProgram("skcmd:open", "page 2");
            Assert.Equal("Skcmd=open+page+2", notes["cookies"]);
            Assert.Equal("http://127.0.0.1:8889/Home/Index", notes["url"].Split(' ')[0]);

            // A path ending in .skcfg becomes the LoadConfig cookie, encoded with %2f and '+'; the
            // second argument is dropped and the address gains the #Password fragment.
            notes = RunProgram("/tmp/a b.skcfg", "ignored");
            Assert.Equal("LoadConfig=%2ftmp%2fa+b.skcfg", notes["cookies"]);
            Assert.Equal("http://127.0.0.1:8889/Home/Index#Password", notes["url"].Split(' ')[0]);
        }

        [Fact]
        public void ClosingWithoutAPageToAskClosesAndTurnsKioskSecurityBackOn()
        {
            // Without a browser engine there is no document whose ConfirmClose could refuse.
            Dictionary<string, string> notes = RunProgram();
            // 1 while the window is open, 0 once Main has returned.
            Assert.Equal("1", notes["security"]);
            Assert.Equal("0", notes["closed"]);
        }

        [Fact]
        public void ANonAdministratorGetsOnlyTheLoginBox()
        {
            string home = Path.Combine(dir, "home");
            Directory.CreateDirectory(home);
            // setpriv starts the program under user and group 65534 with no extra groups, so it
            // runs without administrator rights; HOME points into the writable temporary folder.
            var start = new ProcessStartInfo("setpriv", "--reuid=65534 --regid=65534 --clear-groups mono \"" + Program + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = home;
            string xauthority = Environment.GetEnvironmentVariable("XAUTHORITY");
            if (xauthority != null)
                File.Copy(xauthority, start.EnvironmentVariables["XAUTHORITY"] = Path.Combine(dir, "Xauthority"));
            // Makes the folder and the copied authority file readable and writable for the other
            // user.
            Run("chmod", "-R a+rwX \"" + dir + "\"");
            using (Process process = Process.Start(start))
            {
                try
                {
                    // Waits up to 30 seconds for a window titled exactly "Log on", then requires
                    // that no editor window exists at that moment.
                    Assert.True(SpinWait.SpinUntil(() => Windows("Log on").Length > 0, 30000));
                    Assert.Empty(Windows("ConfigEditor"));
                }
                finally
                {
                    // The program keeps waiting at the login box, so it is killed in finally,
                    // whether or not the checks passed.
                    process.Kill();
                    process.WaitForExit();
                }
            }
        }

        static string Windows(string name)
        {
            // The title is matched as the anchored pattern ^name$; the output is the matching
            // window ids, empty when none match.
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", "search --name \"^" + name + "$\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string ids = xdotool.StandardOutput.ReadToEnd().Trim();
                xdotool.WaitForExit();
                return ids;
            }
        }

        [Fact]
        public void TextFilesAreWrittenReadAndFoundWithPathMacros()
        {
            dynamic files = External().System.FileSystem;
            // $(Temp) with backslashes resolves to the temporary folder, so this names "a b.txt"
            // inside the test's folder.
            string name = "$(Temp)\\" + Path.GetFileName(dir) + "\\a b.txt";
            files.WriteTextFile(name, "Grüße", "UTF-16");
            // "UTF-16" writes little-endian text with a byte order mark, checked byte for byte.
            Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("Grüße")), File.ReadAllBytes(Path.Combine(dir, "a b.txt")));
            Assert.Equal("Grüße", files.ReadTextFile(name, "UTF-16"));
            // A name with spaces written as %20 still finds the file.
            Assert.True(files.CheckFileExists(name.Replace(" ", "%20")));
            Assert.False(files.CheckFileExists(name + ".old"));
        }

        [Fact]
        public void TheOpenAndSaveDialogsWriteAndReadTheChosenFile()
        {
            dynamic files = External().System.FileSystem;
            string path = Path.Combine(dir, "chosen.txt");
            string chosen = null;
            // Set up before the call because the call blocks while the dialog is shown.
            AnswerFileDialog(path);
            // The chosen path comes back through the ref argument, and the method answers true
            // once it has written the text.
            Assert.True(files.BrowseAndWriteTextFile("saved text", "Text files (*.txt)|*.txt", "Save", null, "$(Temp)", ref chosen));
            Assert.Equal(path, chosen);
            Assert.Equal("saved text", File.ReadAllText(path));

            chosen = null;
            AnswerFileDialog(path);
            // The open dialog reads the file written above and reports the same path.
            Assert.Equal("saved text", files.BrowseAndReadTextFile("All files (*.*)|*.*", "Open", null, dir, ref chosen));
            Assert.Equal(path, chosen);
        }

        [Fact]
        public void FilesAreDownloadedAndUploadedToAWebServer()
        {
            dynamic files = External().System.FileSystem;
            var bodies = new List<byte[]>();
            // Four requests are served; each answer is "METHOD path bodylength", so the text shows
            // what the server received.
            string server = Serve(4, (method, path, body) => Encoding.UTF8.GetBytes(method + " " + path + " " + body.Length), bodies);
            string local = Path.Combine(dir, "down.txt");
            Assert.Equal("GET /text 0", files.DownloadTextFile(server + "text"));
            files.DownloadFile(server + "file", local);
            // The downloaded file holds exactly the server's answer to GET /file.
            Assert.Equal("GET /file 0", File.ReadAllText(local));

            files.UploadFile(server + "put", local, "PUT");
            // The third request is the PUT, whose body contains the uploaded file's text.
            Assert.Contains("GET /file 0", Encoding.UTF8.GetString(bodies[2]));
            var fields = new Dictionary<string, string> { { "kiosk", "7" } };
            // A multipart POST with one extra form field; the answer reports the length of the
            // whole multipart body the server received.
            string answer = files.UploadFileEx(server + "form", local, "text/plain", "config", "POST", "guid=6f1c", fields);
            string form = Encoding.UTF8.GetString(bodies[3]);
            Assert.Equal("POST /form " + bodies[3].Length, answer);
            // The field part's name line, a blank line, its value and the next boundary.
            Assert.Contains("name=\"kiosk\";\r\n\r\n7\r\n--", form);
            // The file part carries the field name, the local file's name and the given content
            // type before the file's text.
            Assert.Contains("name=\"config\"; filename=\"down.txt\"\r\nContent-Type: text/plain\r\n\r\nGET /file 0\r\n--", form);
        }

        [Fact]
        public void ProgramsAndDocumentsStartAndClose()
        {
            dynamic files = External().System.FileSystem;
            string script = Script("run.sh"), macro = "$(Temp)\\" + Path.GetFileName(dir);
            // The returned id must match the pid the script wrote, and /tmp is the argument text
            // it received.
            int id = files.StartDocument(macro + "\\run.sh", "Open", "$(Temp)");
            Assert.Equal(id + " /tmp", WaitForOut());
            // Running is checked immediately after Close, with no wait in between.
            files.GetProcess(id).Close();
            Assert.False(Running(id));

            dynamic app = files.StartApp(script, "one two", dir);
            // The out line is the pid followed by the two arguments, split from "one two".
            string[] started = WaitForOut().Split(' ');
            Assert.Equal(new[] { "one", "two" }, started.Skip(1));
            app.Close();
            Assert.False(Running(int.Parse(started[0])));
        }

        [Fact]
        public void DrivesAreListedAndTheirChangesReported()
        {
            dynamic files = External().System.FileSystem;
            // Drive names are read as strings through dynamic; the root "/" must be present.
            Assert.Contains("/", List((IEnumerable)files.DriveList).Select(d => (string)d.Name));
            DriveInfo added = null, removed = null;
            // Casts give the dynamic += a concrete delegate type for the events.
            files.DriveAdded += (Action<DriveInfo>)(d => added = d);
            files.DriveRemoved += (Action<DriveInfo>)(d => removed = d);
            Assert.True(files.DriveListChangesMonitored);
            // what the system tells of a volume (WM_DEVICECHANGE on Windows)
            var volumeListChanged = (VolumeListChangedHandler)typeof(k_SystemEvents).GetField("VolumeListChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Invokes the private handler directly; this call reports "/" as added and makes it
            // the last fixed drive.
            volumeListChanged(true, true, false, '/');
            Assert.Equal("/", added.Name);
            Assert.Equal("/", files.LastFixedDrive.Name);
            // This call reports "/" as removed, and DriveList no longer holds it.
            volumeListChanged(false, false, false, '/');
            Assert.Equal("/", removed.Name);
            Assert.DoesNotContain("/", List((IEnumerable)files.DriveList).Select(d => (string)d.Name));
        }

        [Fact]
        public void RegistryValuesAreReadWithTheCallersDefault()
        {
            dynamic registry = External().System.Registry;
            SetValue(GarmeVanKey + "|LastCfg", "a.skcfg");
            // An existing value is returned instead of the default.
            Assert.Equal("a.skcfg", registry.ReadHiveValue(RegistryHive.LocalMachine, @"SOFTWARE\DRALEVIO\GarmeVan", "LastCfg", "none"));
            // A missing key yields the caller's default, both by hive and subkey and by full key
            // path.
            Assert.Equal("none", registry.ReadHiveValue(RegistryHive.LocalMachine, @"SOFTWARE\DRALEVIO\Missing", "LastCfg", "none"));
            Assert.Equal("none", registry.ReadValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\Missing", "LastCfg", "none"));
        }

        [Fact]
        public void TheConnectionCheckCallsBackAndTheProxySettingsAreRead()
        {
            dynamic network = External().System.Network;
            // Port 0 lets the system choose a free port, read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The callbacks may come from another thread; TryTake waits up to 10 seconds for each
            // one.
            var result = new BlockingCollection<string>();
            string answer;
            network.OnConnectionSucceeded = (Action)(() => result.Add("succeeded"));
            network.OnConnectionFailed = (Action)(() => result.Add("failed"));
            network.StartCheckConnection("127.0.0.1", port, 5000);
            Assert.True(result.TryTake(out answer, 10000));
            Assert.Equal("succeeded", answer);
            // Once the listener stops, the same port refuses the connection and the failure
            // callback runs.
            listener.Stop();
            network.StartCheckConnection("127.0.0.1", port, 5000);
            Assert.True(result.TryTake(out answer, 10000));
            Assert.Equal("failed", answer);

            // Written directly to the current user's key; the constructor saved both values, so
            // Dispose restores them.
            Registry.SetValue(ProxyKey, "ProxyServer", "http=proxy.example:8080;https=secure.example:8443");
            Registry.SetValue(ProxyKey, "ProxyEnable", 1);
            dynamic proxy = network.InternetProxy;
            Assert.True(proxy.IsEnabled);
            // Separate http= and https= entries: not one proxy for all protocols, and no ftp=
            // entry gives a null Ftp.
            Assert.False(proxy.UseHttpForAll);
            Assert.Equal("proxy.example:8080 secure.example:8443", proxy.Http + " " + proxy.Https);
            Assert.Null(proxy.Ftp);
        }

        [Fact]
        public void ScreenSaversAreListedFromTheSystemFolderAndRun()
        {
            // Screen savers are looked for in System32 below SystemRoot, which now is the test's
            // folder.
            Environment.SetEnvironmentVariable("SystemRoot", dir);
            Script(@"System32/Ribbons.scr");
            // A file without the .scr extension, which must not be listed: All holds only Ribbons.
            Write(@"System32/readme.txt", "");
            dynamic savers = External().System.ScreenSavers;
            List<dynamic> all = List((IEnumerable)savers.All);
            Assert.Equal("Ribbons", all.Single().Name);
            all[0].Run();
            // Running the saver passes /c as its last argument.
            Assert.EndsWith(" /c", WaitForOut());
            savers.Dispose();
        }

        [Fact]
        public void ActivatorsAreListedAndLoadedAndSavedAsXml()
        {
            // Registered for the test and unregistered in finally, so a failed check does not
            // leave the class registered.
            k_Registration.Register(typeof(k_Activator));
            try
            {
                dynamic savers = External().System.ScreenSavers;
                Assert.Equal("Kiosk activator", List((IEnumerable)savers.AllActivators).Single().DeviceName);
                string xml = "<screensaver-activators loadonlyactive=\"true\"><activator name=\"Kiosk activator\" clsid=\"" + typeof(k_Activator).GUID + "\" enabled=\"true\"><comport>1</comport><sonar min-distance=\"41\" /></activator></screensaver-activators>";
                // The loaded list's first activator is enabled, and saving gives back the same XML
                // string unchanged.
                dynamic activators = savers.LoadActivatorsFromXml(xml);
                Assert.True(((dynamic)activators[0]).Enabled);
                Assert.Equal(xml, savers.SaveActivatorsToXml(activators));
                // An activator whose class is not installed here is left out.
                string withMissing = xml.Replace("<activator name=\"Kiosk", "<activator name=\"Sonar\" clsid=\"" + Guid.NewGuid() + "\" enabled=\"true\" /><activator name=\"Kiosk");
                Assert.Equal("Kiosk activator", List((IEnumerable)savers.LoadActivatorsFromXml(withMissing)).Single().DeviceName);
            }
            finally
            {
                k_Registration.Unregister(typeof(k_Activator));
            }
        }

        [Fact]
        public void LocalSkinsAreListedAndRead()
        {
            // The skin file points at a skin definition with one language option and a Windows
            // path for its page.
            Write(@"Skins/blue.skskin", "<skin name=\"Blue\" filename=\"Skins\\blue.skin\"><browserskin name=\"Blue Sky\" position=\"2\"><skindef>Skins\\blue.xml</skindef></browserskin></skin>");
            Write(@"Skins/blue.xml", "<skindef languages-selectable=\"true\"><confightml>C:\\Skins\\blue.html</confightml><languageoption id=\"7\" name=\"German\" enabled-by-default=\"true\" /></skindef>");
            // Malformed XML; Single below shows it is skipped without an error.
            Write(@"Skins/broken.skskin", "<skin");
            dynamic skins = External().System.SkinInfos;
            dynamic skin = List((IEnumerable)skins.AllBrowser).Single();
            // GetSkin returns the same instance as the listing.
            Assert.Same(skin, skins.GetSkin("Blue"));
            Assert.Equal("Blue Sky (Browser, local)", skin.ToString());
            Assert.Equal(2, skin.Position);
            Assert.Equal("German", skin.LanguageOptions[0].Name);
            // The Windows path in confightml becomes a file URL.
            Assert.Equal("file:///C:/Skins/blue.html", skin.ConfigUrl);
            // No touch-screen skins are defined, so that list is empty.
            Assert.Empty(skins.AllTouchScreen);
        }

        [Fact]
        public void RecentConfigurationsAreKeptInTheRegistryAndTheCurrentFileReadAndWritten()
        {
            string older = Write(@"Config/older.skcfg", "<older/>");
            string current = Path.Combine(dir, "Config", "GarmeVan.skcfg");
            dynamic configs = External().System.ConfigInfos;
            // Setting older then current puts current first in the recent list read back below.
            configs.CurrentFileName = older;
            configs.CurrentFileName = current;
            // The Config folder already exists because of older.skcfg, so the new file can be
            // written there.
            configs.WriteCurrentFile("<garmevan-configuration/>");
            // Save writes LastCfg and the recent list to the registry.
            configs.Save();
            Assert.Equal(current, Registry.GetValue(GarmeVanKey, "LastCfg", null));

            // A new window reads the list and the current file back from the registry.
            configs = External().System.ConfigInfos;
            Assert.Equal(new[] { current, older }, List((IEnumerable)configs.FileNames).Select(f => (string)f));
            Assert.Equal("<garmevan-configuration/>", configs.ReadCurrentFile());

            // the dialog opens in the kiosk's configuration folder and reads the chosen file
            string chosen = null;
            // The open dialog is answered with the older file, whose text OpenFile returns.
            AnswerFileDialog(older);
            Assert.Equal("<older/>", configs.OpenFile("Open", "Configurations", null, null, ref chosen));
            Assert.Equal(older, chosen);
        }

        [Fact]
        public void SiteCashDevicesAreListedAndTheirXmlLoadedAndSaved()
        {
            // Registered for the test and unregistered in finally.
            k_Registration.Register(typeof(cct900.k_cct900));
            try
            {
                dynamic siteCash = External().System.SiteCashInfo;
                string classId = typeof(cct900.k_cct900).GUID.ToString();
                dynamic device = List((IEnumerable)siteCash.Devices).Single();
                Assert.Equal("cct900", device.ScriptDeviceName);
                // Looking up by class id returns the same device instance.
                Assert.Same(device, siteCash.GetDeviceByClassId(classId));

                // Plugin XML whose device-data names the registered class id; loading it enables
                // the device.
                siteCash.LoadXml("<plugin name=\"SiteCash\" enabled=\"true\"><device-data save-mode=\"xml\" clsid=\"" + classId + "\" enabled=\"true\">"
                                 + "<device enabled=\"true\" escrow-enabled=\"false\"><category>1</category><comport>3</comport><deviceaddress>2</deviceaddress></device></device-data></plugin>");
                Assert.True(device.Enabled);
                string saved = siteCash.SaveDeviceXmlByClassId(classId);
                // The saved XML adds the device's name attribute and keeps the device settings.
                Assert.StartsWith("<device-data save-mode=\"xml\" name=\"" + device.DeviceName + "\" clsid=\"" + classId + "\" enabled=\"true\">", saved);
                Assert.Contains("<comport>3</comport>", saved);
                // A class id without a device throws ArgumentException.
                Assert.Throws<ArgumentException>(() => siteCash.SaveDeviceXmlByClassId(Guid.NewGuid().ToString()));
            }
            finally
            {
                k_Registration.Unregister(typeof(cct900.k_cct900));
            }
        }

        [Fact]
        public void TheSiteCoachListIsUpdatedFromTheServer()
        {
            k_Registration.Register(typeof(k_ListUpdate));
            try
            {
                // The target folder exists before the update starts.
                Directory.CreateDirectory(Path.Combine(dir, "SiteCoach"));
                // The server answers exactly one request with the list's text.
                string server = Serve(1, (method, path, body) => Encoding.ASCII.GetBytes("coach list"), new List<byte[]>());
                dynamic siteCoach = External().System.SiteCoachInfo;
                // The relative file name resolves below the install folder, where the check reads
                // it.
                siteCoach.StartUpdate(@"SiteCoach\coachdata.bin", server + "coachdata.bin");
                // The update runs in the background; polled for up to 10 seconds.
                Assert.True(SpinWait.SpinUntil(() => !siteCoach.IsUpdateRunning, 10000));
                Assert.Equal("coach list", File.ReadAllText(Path.Combine(dir, "SiteCoach", "coachdata.bin")));
            }
            finally
            {
                k_Registration.Unregister(typeof(k_ListUpdate));
            }
        }

        [Fact]
        public void LicenceFlagsAreDecodedIntoFeaturesInstancesAndProduct()
        {
            // nothing here checks a key: the information of an invalid licence, decoded
            var licence = new LicenseInfo("key", "text", false, null, 0x85030105, false);
            Assert.Equal(LicensedFeatures.SiteCoach | LicensedFeatures.SiteCash | LicensedFeatures.TouchScreen, licence.Features);
            Assert.True(licence.SiteCashLicensed && licence.TouchScreenLicensed && !licence.SitePhoneLicensed);
            Assert.Equal(3, licence.InstanceCount);
            Assert.Equal(5, licence.ProductID);
            // Product 0 is accepted as well as the licence's own product 5, and 6 is refused.
            Assert.True(licence.CheckProductID(5) && licence.CheckProductID(0));
            Assert.False(licence.CheckProductID(6));
            Assert.False(licence.IsValid || licence.HasPassedVerification);
        }
    }
}
