using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// ConfigServer (003) started as the README starts it (mono-service, its own TMPDIR), from a
    /// copy of the program whose config names a free port and the site's folder, over the sample
    /// kiosk installation. The registry values it and the seed set are restored at the end.
    /// </summary>
    public sealed class ConfigServerHost : IDisposable
    {
        public const string GarmeVanKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan";
        const string WebConfigKey = GarmeVanKey + @"\WebConfig";
        const string International = @"HKEY_CURRENT_USER\Control Panel\International";

        public readonly string Root;
        public readonly string Sample;
        public readonly string Url;
        readonly string temp = Path.Combine(Path.GetTempPath(), "configserver-" + System.Guid.NewGuid().ToString("N"));
        readonly List<Tuple<string, string, object>> saved = new List<Tuple<string, string, object>>();
        Process process;

        public ConfigServerHost() : this(null, null)
        {
        }

        /// <summary>
        /// A server of another copy of the site (null: the site's folder) over another
        /// installation (null: the sample).
        /// </summary>
        internal ConfigServerHost(string site, string installation)
        {
            Root = AppDomain.CurrentDomain.BaseDirectory;
            // This walks up from the test output folder to the first folder that holds
            // 003_ConfigServer. If there is none, the path becomes null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(Root, "003_ConfigServer")))
                Root = Path.GetDirectoryName(Root.TrimEnd(Path.DirectorySeparatorChar));
            Sample = installation ?? Path.Combine(Root, "stubs", "GarmeVanInstallation");
            Directory.CreateDirectory(Path.Combine(temp, "tmp"));

            // What stubs/GarmeVanInstallation/seed-registry.csx writes, and the guid the server writes.
            Set(GarmeVanKey, "InstallDir", Sample + "/");
            Set(GarmeVanKey, "LocaleID", "1031");
            foreach (string value in new[] { "LocaleName=en-US", "Locale=00000409", "sCurrency=$", "iCurrency=0", "iDigits=2", "sDecimal=.", "sMonThousandSep=,", "sMonDecimalSep=.", "sMonGrouping=3;0" })
                Set(International, value.Split('=')[0], value.Split('=')[1]);
            // No value is written here. This only records the current guid so Dispose puts it back
            // after the server has written its own.
            Set(WebConfigKey, "guid_dralevio_config_editor", null);

            string bin = Path.Combine(Root, "003_ConfigServer", "bin", "Debug", "net48");
            foreach (string file in new[] { "ConfigServer.exe", "CassiniDev.dll" })
                File.Copy(Path.Combine(bin, file), Path.Combine(temp, file));
            int port = JsonRpcTests.FreePort();
            // The copy runs from the temp folder, so the relative site path would no longer
            // resolve and is replaced by an absolute one. The config's port is replaced by a free
            // one.
            File.WriteAllText(Path.Combine(temp, "ConfigServer.exe.config"), File.ReadAllText(Path.Combine(bin, "ConfigServer.exe.config"))
                .Replace("port=\"8889\"", "port=\"" + port + "\"")
                .Replace("../../../../026_WebConfiguration", site ?? Path.Combine(Root, "026_WebConfiguration")));
            Url = "http://127.0.0.1:" + port;
            // Start comes after every Set, so the server sees the seeded values when it starts.
            Start();
        }

        public string Guid { get { return ReadFresh(WebConfigKey, "guid_dralevio_config_editor"); } }

        /// <summary>
        /// Mono's file registry keeps what a process (or domain) has read: another process's
        /// writes are read in a new application domain.
        /// </summary>
        public static string ReadFresh(string key, string name)
        {
            // Each read gets a new domain, unloaded afterwards. A domain that is kept would keep
            // answering with what it read first.
            AppDomain domain = AppDomain.CreateDomain("registry", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var reader = (RegistryReader)domain.CreateInstanceAndUnwrap(typeof(RegistryReader).Assembly.FullName, typeof(RegistryReader).FullName);
                return reader.Read(key, name);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public class RegistryReader : MarshalByRefObject
        {
            public string Read(string key, string name) { return (string)Registry.GetValue(key, name, null); }
        }

        public bool Running { get { return process != null && !process.HasExited; } }

        /// <summary>
        /// Sets a registry value (null: leaves it), keeping the first value it had for Dispose.
        /// </summary>
        public void Set(string key, string name, string value)
        {
            // Only the first Set of a key and name records its earlier value, so later Sets in the
            // same host still restore what was there before the host. A value that was absent is
            // saved as null, and Dispose then deletes it.
            if (!saved.Exists(entry => entry.Item1 == key && entry.Item2 == name))
                saved.Add(Tuple.Create(key, name, Registry.GetValue(key, name, null)));
            if (value != null)
                Write(key, name, value);
        }

        /// <summary>
        /// Writes a value to disk at once (value null: removes it), for the server to read.
        /// </summary>
        static void Write(string key, string name, object value)
        {
            RegistryKey root = key.StartsWith("HKEY_LOCAL_MACHINE") ? Registry.LocalMachine : Registry.CurrentUser;
            using (RegistryKey subKey = root.CreateSubKey(key.Substring(key.IndexOf('\\') + 1)))
            {
                if (value != null)
                    subKey.SetValue(name, value);
                else
                    subKey.DeleteValue(name, false);
                subKey.Flush();
            }
        }

        void Start()
        {
            var start = new ProcessStartInfo("mono-service", "--no-daemon -l:\"" + Path.Combine(temp, "lock") + "\" -d:\"" + temp + "\" \"" + Path.Combine(temp, "ConfigServer.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The server's temporary files go under the folder that Dispose deletes.
            start.EnvironmentVariables["TMPDIR"] = Path.Combine(temp, "tmp");
            start.EnvironmentVariables["MONO_MANAGED_WATCHER"] = "disabled";
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(start);
            // Both streams are redirected, so they must be read (and dropped) or the child can
            // block on a full pipe.
            process.OutputDataReceived += (sender, e) => { };
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Send gives status 0 until the server listens. The loop allows 120 tries half a
            // second apart, about a minute. Running is checked on each try, so a server that exits
            // fails the test at once.
            for (int i = 0; i < 120 && Send("GET", "/401.htm", null).Status != 200; i++)
            {
                Assert.True(Running, "ConfigServer ended at its start");
                System.Threading.Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Ends the service as the system does (SIGTERM to mono-service), which calls OnStop.
        /// </summary>
        public void Stop()
        {
            if (!Running)
                return;
            // The kill command returns once the signal is sent. The service then gets up to 30 s
            // to run OnStop before it is killed.
            Process.Start("kill", "-TERM " + process.Id).WaitForExit();
            if (!process.WaitForExit(30000))
                process.Kill();
        }

        public class Answer
        {
            public int Status;
            public string Location;
            public string ContentType;
            public string Text;
        }

        /// <summary>
        /// One request; status 0 when nothing answers.
        /// </summary>
        public Answer Send(string method, string path, CookieContainer cookies, byte[] body = null, string contentType = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url + path);
            request.Method = method;
            request.CookieContainer = cookies ?? new CookieContainer();
            // The redirect's own status and Location are what the tests check.
            request.AllowAutoRedirect = false;
            request.Timeout = 120000;
            try
            {
                // A POST always sends a body, empty if none is given, with its length set.
                if (body != null || method == "POST")
                {
                    body = body ?? new byte[0];
                    request.ContentType = contentType ?? "application/x-www-form-urlencoded";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(body, 0, body.Length);
                }
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return new Answer { Status = (int)response.StatusCode, Location = response.Headers["Location"], ContentType = response.ContentType, Text = reader.ReadToEnd() };
            }
            catch (WebException)
            {
                return new Answer();
            }
        }

        public void Dispose()
        {
            Stop();
            // Values are restored after Stop, so nothing of the server is still running while they
            // are put back.
            foreach (var entry in saved)
                Write(entry.Item1, entry.Item2, entry.Item3);
            Directory.Delete(temp, true);
        }
    }

    public class ConfigServerTests
    {
        [Fact]
        public void ServiceWritesANewGuidServesTheSiteWithItAndStopsServingOnStop()
        {
            // This is read before the host starts, so the check below shows the server replaced
            // the guid.
            string before = ConfigServerHost.ReadFresh(ConfigServerHost.GarmeVanKey + @"\WebConfig", "guid_dralevio_config_editor");
            using (var host = new ConfigServerHost())
            {
                Guid guid;
                Assert.True(Guid.TryParse(host.Guid, out guid));
                Assert.NotEqual(before, host.Guid);
                var page = host.Send("GET", "/Home/Index?guid=" + host.Guid, null);
                Assert.Equal(200, page.Status);
                Assert.Contains("Kiosk configuration", page.Text);
                // Requests at once make application instances at once; each reads the guid.
                string path = "/Content/images/flag_us.ico.png?guid=" + host.Guid;
                Assert.All(ParallelEnumerable.Range(0, 8).WithDegreeOfParallelism(8).Select(i => host.Send("GET", path, null).Status).ToList(), status => Assert.Equal(200, status));

                host.Stop();
                Assert.False(host.Running);
                // After Stop, nothing listens, so Send answers 0.
                Assert.Equal(0, host.Send("GET", "/401.htm", null).Status);
            }
        }

        [Fact]
        public void ServiceKeepsRunningWhenItsFirstRequestFails()
        {
            // The site folder holds only 401.htm, which is enough for the host's start-up wait to
            // get a 200.
            string site = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "401.htm"), "<html>401</html>");
            try
            {
                using (var host = new ConfigServerHost(site, null))
                {
                    // This gives the service time to exit if a failed request were to end it.
                    System.Threading.Thread.Sleep(2000);
                    Assert.True(host.Running);
                    Assert.Equal(200, host.Send("GET", "/401.htm", null).Status);
                }
            }
            finally
            {
                Directory.Delete(site, true);
            }
        }

        [Fact]
        public void InstallPassesTheOptionsToTheInstallerAndRefusesARepeatedOne()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(bin, "003_ConfigServer")))
                bin = Path.GetDirectoryName(bin.TrimEnd(Path.DirectorySeparatorChar));
            bin = Path.Combine(bin, "003_ConfigServer", "bin", "Debug", "net48");
            Func<string, int> run = arguments =>
            {
                var start = new ProcessStartInfo("mono", "ConfigServer.exe " + arguments) { UseShellExecute = false, WorkingDirectory = bin };
                using (var process = Process.Start(start))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            };

            Assert.Equal(0, run("/install -user=kiosk -password=secret"));
            // -1, as Linux reports it.
            Assert.Equal(255, run("/install -user=kiosk -USER=other"));
            // This removes the installation made by the first run.
            Assert.Equal(0, run("-uninstall"));
        }
    }
}
