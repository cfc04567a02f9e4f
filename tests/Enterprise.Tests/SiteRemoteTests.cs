/*
 * Runs the remote-management plug-in inside a kiosk host object against a local service object,
 * each test body in a fresh application domain. A public [Fact] passes the name of its private
 * method to InKiosk, which writes a configuration naming a free port, creates the domain and calls
 * RunInKiosk there. RunInKiosk builds an instance with the private constructor, invokes the named
 * method by reflection and disposes the instance. Each instance holds the service, the host and
 * the plug-in the test started, and Dispose uninitializes that plug-in unless the test already did
 * so and set it to null. The last helpers drive WinForms dialogs from a timer while the test pumps
 * messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Dralevio.Common;
using Dralevio.Common.LogMessages;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Contracts.Service;
using GarmeVanRuntimeLib;
using KioskHost;
using SiteRemoteDll;
using SiteRemoteDll.Forms;
using SrcService;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The remote-management plug-in (025) in the kiosk host stand-in, against the remote client
    /// service stand-in on a free port, which the program's setting SrcServiceAddress names.
    /// </summary>
    public class SiteRemoteTests : IDisposable
    {
        /// <summary>
        /// Runs the test in a kiosk domain of its own, whose configuration names the service
        /// stand-in on a free port (Mono reads the settings once per domain). A port of its own:
        /// Mono's net.tcp client now and then waits for ever on a host reopened on the same port.
        /// </summary>
        static void InKiosk(string test)
        {
            // The address goes into the appSettings key named by k_SrcServiceAddress.SettingName,
            // so code in the new domain reads this address and not the one in the test assembly's
            // own configuration.
            string address = "net.tcp://127.0.0.1:" + JsonRpcTests.FreePort() + "/SrcService";
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            setup.ConfigurationFile = QuaraFenSharedTests.WriteTemp("<configuration><appSettings><add key=\"" + k_SrcServiceAddress.SettingName + "\" value=\"" + address + "\" /></appSettings></configuration>");
            AppDomain kioskDomain = AppDomain.CreateDomain("kiosk", null, setup);
            // DoCallBack takes a delegate without arguments, so the test name travels as domain
            // data and RunInKiosk reads it back with GetData.
            kioskDomain.SetData("test", test);
            kioskDomain.DoCallBack(RunInKiosk);
        }

        /// <summary>
        /// Runs inside the kiosk domain, where k_SrcServiceAddress.Base comes from the file written
        /// above, so the service listens on the same port the plug-in connects to.
        /// </summary>
        static void RunInKiosk()
        {
            using (var test = new SiteRemoteTests(new Uri(k_SrcServiceAddress.Base).Port))
            {
                // GetMethod looks only for non-public instance methods. Reflection wraps a failed
                // assertion in TargetInvocationException, and rethrowing the inner exception's
                // full text, stack included, makes the real failure readable in the calling
                // domain.
                try { typeof(SiteRemoteTests).GetMethod((string)AppDomain.CurrentDomain.GetData("test"), BindingFlags.NonPublic | BindingFlags.Instance).Invoke(test, null); }
                catch (TargetInvocationException e) { throw new Exception(e.InnerException.ToString()); }
            }
        }

        readonly k_SrcService service;
        readonly k_GarmeVanHost host;
        /// <summary>
        /// Not readonly: StartRegistered sets it, and tests that call Uninitialize themselves reset
        /// it to null so Dispose does not uninitialize a second time.
        /// </summary>
        SiteRemote plugin;

        /// <summary>
        /// xUnit creates instances with this constructor for the [Fact] methods, which only hand
        /// off to the kiosk domain; service and host stay null here, so Dispose does nothing.
        /// </summary>
        public SiteRemoteTests()
        {
        }

        SiteRemoteTests(int port)
        {
            service = new k_SrcService(port);
            // The registration calls in these tests succeed only with this user name and password.
            service.Accounts["kiosk"] = "secret";
            string dir = DralevioCommonTests.TempDir();
            // The host gets a temporary directory that already has a Config subfolder; RemoteJobs
            // later expects the remote configuration file to be written there.
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            host = new k_GarmeVanHost(dir, new k_Logfile());
        }

        public void Dispose()
        {
            if (plugin != null)
                plugin.Uninitialize();
            if (service != null)
                service.Dispose();
        }

        SiteRemote StartRegistered(string pluginXml = null)
        {
            // Registers "KIOSK-1" with the service before the plug-in is created, so the new
            // plug-in reports IsRegistered and creates its clients.
            service.Register("kiosk", "secret", "portal.example", 8086, "KIOSK-1", "", "", "", "", "", "", "1.0", ClientProductFeatures.Siteremote, "", false);
            plugin = host.AddSiteRemote(pluginXml);
            return plugin;
        }

        /// <summary>
        /// The text "message " + type is what KioskEvents later matches, for example "message
        /// 1003".
        /// </summary>
        void Log(short type, short level)
        {
            object none = null;
            host.Logfile.Write(type, level, "Kiosk", "message " + type, ref none);
        }

        /// <summary>
        /// Matches the exact pair of source name and event.
        /// </summary>
        bool HasEvent(string source, e_SystemActivityEvent e)
        {
            return service.Events.Contains(new KeyValuePair<string, e_SystemActivityEvent>(source, e));
        }

        [Fact]
        public void LifeCycleCreatesTheClientsOfARegisteredMachineAndReportsStartAndStop() { InKiosk("LifeCycle"); }

        void LifeCycle()
        {
            // A plug-in on an unregistered machine attaches no screen-saver sinks, and its Run and
            // Stop report no events.
            var unregistered = host.AddSiteRemote(null);
            Assert.False(unregistered.IsRegistered);
            Assert.Equal(0, host.ScreenSaver.SinkCount);
            unregistered.Run();
            unregistered.Stop();
            Assert.Empty(service.Copy(service.Events));

            // The end of the Windows session, announced without a time, quits the kiosk at once.
            service.AddJob("Event.RemoteClient.WindowsSessionWillEnd", new Dictionary<string, string>());
            // The session-end job is queued before registration, so it is waiting when Run starts
            // fetching jobs.
            StartRegistered();
            Assert.True(plugin.IsRegistered);
            Assert.Equal(service.MachineGuid.ToString(), plugin.MachineGuid);
            // Once registered, the plug-in holds two screen-saver sinks and one session-activity
            // sink; Uninitialize brings both counts back to zero.
            Assert.Equal(2, host.ScreenSaver.SinkCount);
            Assert.Equal(1, host.SessionActivity.SinkCount);
            plugin.Run();
            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Application_Started));
            Assert.Equal(host.ConfigPath, service.Configurations["GarmeVan"]);
            // Commands is read under its lock because the Quit command arrives while this thread
            // polls, for up to 10 seconds.
            Assert.True(SpinWait.SpinUntil(() => { lock (host.Commands) return host.Commands.Contains("Quit"); }, 10000));
            plugin.Stop();
            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Application_Stopped));
            plugin.Uninitialize();
            Assert.Equal(0, host.ScreenSaver.SinkCount);
            Assert.Equal(0, host.SessionActivity.SinkCount);
            // Uninitialize sends a "shutdown" message to the service, which may arrive up to 5
            // seconds later.
            Assert.True(service.WaitUntil(() => service.Messages.Any(m => m.Text == "shutdown"), 5000));
            plugin = null;
        }

        [Fact]
        public void KioskEventsReachTheAppTrackerAndImportantMessagesTheMessageLog() { InKiosk("KioskEvents"); }

        void KioskEvents()
        {
            StartRegistered();
            // Three log entries, but only types 1003 (level 30) and 1016 (Important) reach the
            // service, as asserted further down; 1017 at level 20 does not.
            Log(1003, 30);
            Log(1016, (short)e_LogLevel.Important);
            Log(1017, 20);
            host.ScreenSaver.Fire<_IScreenSaverEvents>(s => s.OnScreenSaverBegin());
            host.SessionActivity.Fire<SiteRemoteDllLib._ISessionActivityEvents>(s => { object none = null; s.OnActivity(SiteRemoteDllLib.e_SessionActivityEvent.Reboot, DateTime.UtcNow, ref none); });
            host.SessionActivity.Fire<SiteRemoteDllLib._ISessionActivityEvents>(s => { object none = null; s.OnActivity(SiteRemoteDllLib.e_SessionActivityEvent.MonitorOff, DateTime.UtcNow, ref none); });

            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Session_Logon));
            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Power_StandByEntered));
            Assert.False(HasEvent("GarmeVan", e_SystemActivityEvent.Power_StandByLeft));
            Assert.Contains(service.Events, e => e.Value == e_SystemActivityEvent.ScreenSaver_Begin && e.Key.EndsWith(Environment.UserName));
            // The session events map as follows: Reboot becomes Operation_Reboot and MonitorOff
            // becomes Screen_Powersave; Screen_Powered is not reported.
            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Operation_Reboot));
            Assert.True(HasEvent("GarmeVan", e_SystemActivityEvent.Screen_Powersave));
            Assert.False(HasEvent("GarmeVan", e_SystemActivityEvent.Screen_Powered));
            // After the two expected messages arrive, the 200 ms pause leaves time for a third one
            // to show up, which the exact array check would then catch. Sorting by type makes the
            // check independent of arrival order.
            Assert.True(service.WaitUntil(() => service.Messages.Count == 2, 5000));
            Thread.Sleep(200);
            var messages = service.Copy(service.Messages).OrderBy(m => m.Type).ToArray();
            Assert.Equal(new short[] { 1003, 1016 }, messages.Select(m => m.Type));
            // Level 30 arrives as e_LogLevel.Warning.
            Assert.Equal(e_LogLevel.Warning, messages[0].Level);
            Assert.Equal("message 1003", messages[0].Text);
        }

        [Fact]
        public void RemoteJobsChangeTheConfigurationRunScriptsAndKioskCommandsAndReportTheirResults() { InKiosk("RemoteJobs"); }

        void RemoteJobs()
        {
            // All four jobs are queued before the plug-in starts; the script job is built by
            // parsing a command line, and its script writes to stderr and exits with 3.
            string setConfig = service.AddJob("GarmeVan.SetConfig", new Dictionary<string, string> { { "ConfigText", "<garmevanconfiguration/>" } });
            string script = SrcService.Program.Job(service, "job GarmeVan.Script Language=sh Script=echo broken >&2; exit 3");
            string reset = service.AddJob("GarmeVan.Reset", null);
            string unknown = service.AddJob("GarmeVan.Fly", null);
            StartRegistered().Run();

            // One result per job; results are keyed by the job id returned when the job was
            // queued.
            Assert.True(service.WaitUntil(() => service.JobResults.Count == 4, 10000));
            Assert.Equal(0, service.JobResults[setConfig].Key);
            // The new configuration is written under Config as Remote followed by digits, dashes,
            // T or underscores, with the extension .skcfg.
            Assert.Matches(@"/Config/Remote[-0-9T_]+\.skcfg$", host.ConfigPath);
            // Compared after trimming; the stored text differs from the sent
            // "<garmevanconfiguration/>" by the space before the slash.
            Assert.Equal("<garmevanconfiguration />", File.ReadAllText(host.ConfigPath).Trim());
            // The script's result pairs its exit code with its stderr text.
            Assert.Equal(new KeyValuePair<int, string>(3, "broken\n"), service.JobResults[script]);
            Assert.Equal(0, service.JobResults[reset].Key);
            Assert.Equal(unchecked((int)0x80070057), service.JobResults[unknown].Key);
            // Exactly two commands, in this order.
            lock (host.Commands)
                Assert.Equal(new[] { "Restart", "Reset" }, host.Commands);
            // The failed script is also written to the host log, with its job id.
            Assert.Contains(host.Logfile.Messages, m => m.Text.StartsWith("Job failed: name: Script id: " + script));
            plugin.Stop();
        }

        [Fact]
        public void HeatMapTracksTheConfiguredPagesTheirScreenshotsAndHitPoints() { InKiosk("HeatMap"); }

        void HeatMap()
        {
            // The heatmap section is enabled with one URL; Run sends that URL and the primary
            // monitor's size to the service.
            StartRegistered("<siteremote><heatmap enabled='true'><url>http://kiosk.example/start</url></heatmap></siteremote>").Run();
            Assert.Equal(new[] { "http://kiosk.example/start" }, service.HeatmapUrls);
            Assert.Equal(SystemInformation.PrimaryMonitorSize, service.HeatmapScreen);
            // The match ignores the case of the host name but not a different path, and text that
            // is not a URL never matches.
            Assert.True(plugin.IsURLInHeatmap("http://KIOSK.example/start"));
            Assert.False(plugin.IsURLInHeatmap("http://kiosk.example/other"));
            Assert.False(plugin.IsURLInHeatmap("no url"));
            plugin.StartScreenshot("http://kiosk.example/start");
            plugin.NewHitPoint("http://kiosk.example/start", 10, 20);
            Assert.Equal(new[] { "http://kiosk.example/start" }, service.Screenshots);
            Assert.Equal(Tuple.Create("http://kiosk.example/start", 10, 20), service.HitPoints.Single());
            plugin.Stop();
        }

        /// <summary>A script's function, called through its default member.</summary>
        [DefaultMember("Call")]
        public class ScriptFunction
        {
            /// <summary>
            /// Locked because the plug-in may call the listener from another thread while the test
            /// polls the same list.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Each call is recorded as "key=value", for example "StC.Greeting=changed".
            /// </summary>
            public void Call(string key, string value) { lock (Calls) Calls.Add(key + "=" + value); }
        }

        [Fact]
        public void BlackboardValuesAreReadAndListenersCalledOnChangeUntilDetached() { InKiosk("Blackboard"); }

        void Blackboard()
        {
            service.SetItem("StC.Greeting", new r_Expirable("hello"));
            StartRegistered();
            Assert.Equal("hello", plugin.ReadBlackboardAsString("StC.Greeting"));
            Assert.Equal("KIOSK-1", plugin.ReadBlackboardAsString("StC.MachineInfo.Name"));
            // A key missing on the service reads as null.
            Assert.Null(plugin.ReadBlackboardAsString("StC.Missing"));

            var listener = new ScriptFunction();
            // The listener is passed as a plain object; the DefaultMember attribute lets the
            // plug-in call it like a script function.
            Assert.True(plugin.AttachBlackboardListener("StC.Greeting", listener));
            service.SetItem("StC.Greeting", new r_Expirable("changed"));
            Assert.True(SpinWait.SpinUntil(() => { lock (listener.Calls) return listener.Calls.Count == 1; }, 5000));
            Assert.Equal("StC.Greeting=changed", listener.Calls[0]);

            plugin.DetachBlackboardListener("StC.Greeting");
            Assert.Empty(service.ListenedKeys);
            service.SetItem("StC.Greeting", new r_Expirable("again"));
            // The 300 ms pause leaves time for a late notification; the list must still hold only
            // the first call.
            Thread.Sleep(300);
            Assert.Single(listener.Calls);

            // Still registered after Uninitialize, but without its clients.
            plugin.Uninitialize();
            // After Uninitialize, a call that needs the clients throws a COMException.
            Assert.Throws<COMException>(() => plugin.DetachBlackboardListener("StC.Greeting"));
            plugin = null;
        }

        [Fact]
        public void WatchdogProviderAddsPingsAndRemovesAConfiguration() { InKiosk("WatchdogProvider"); }

        void WatchdogProvider()
        {
            // Created directly, without host or registration, to use only its watchdog provider
            // side.
            var provider = new SiteRemote();
            provider.AddConfigurationFromXml("Player", "<Watchdog><Rules><Rule Name='Player' IntervalInMs='200'><PreparationActions>" +
                "<Action ActionId='PingFindProcess'><Argument Name='UniqueAppName' Value='Player'/></Action></PreparationActions>" +
                "<TestActions><Action ActionId='ProcessRunningTest'/></TestActions></Rule></Rules></Watchdog>");
            Assert.Single(service.Watchdog.Rules);
            Assert.True(provider.IsWatchdogRunning());
            int pid = Process.GetCurrentProcess().Id;
            // Pinging succeeds only once the rule is running, so the test polls for up to 5
            // seconds; a configuration name that was never added returns false.
            Assert.True(SpinWait.SpinUntil(() => provider.PingWatchdog("Player", pid), 5000));
            Assert.False(provider.PingWatchdog("Unknown", pid));
            // The first removal returns true, and a second removal of the same name returns false.
            Assert.True(provider.RemoveConfiguration("Player"));
            Assert.False(provider.RemoveConfiguration("Player"));
            provider.StopWatchdog();
            Assert.False(provider.IsWatchdogRunning());
        }

        // The registration page, shown in a window; the dialogs it opens are answered in turn.
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// Remembers dialogs that already got an answer, so a dialog still open while its button
        /// click is processed is not answered again on the next timer tick.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();

        void AnswerDialogs()
        {
            // Takes the last visible modal form in Application.OpenForms that has not been
            // answered yet, which is the innermost dialog when one dialog opens another.
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
            if (dialog != null && answers.Count > 0)
            {
                answered.Add(dialog);
                // The form is marked before its answer runs because the answer can open a nested
                // modal dialog; timer ticks keep running inside that dialog's message loop, so the
                // next tick answers it.
                answers.Dequeue()(dialog);
            }
        }

        /// <summary>
        /// Takes name/value pairs; Controls[name] only finds direct children of the dialog. After
        /// the fields are filled, the dialog's AcceptButton is clicked.
        /// </summary>
        static void Fill(Form dialog, params string[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
                dialog.Controls[nameValues[i]].Text = nameValues[i + 1];
            ((Button)dialog.AcceptButton).PerformClick();
        }

        static void Click(Form dialog, string button)
        {
            // Searches the whole control tree for the button text; First throws if no button has
            // that text.
            Descendants(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
        }

        static IEnumerable<Control> Descendants(Control parent)
        {
            // Depth-first: each child is yielded before its own descendants.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// Pumps messages on this thread so that timer ticks and the page's handlers run, checking
        /// the condition for up to 10 seconds before asserting it.
        /// </summary>
        static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        [Fact]
        public void RegistrationPageRegistersWithTheFormsValuesRefusesANameThatExistsAndUnregisters() { InKiosk("RegistrationPage"); }

        void RegistrationPage()
        {
            // The service already knows "TAKEN", so registering under that name first asks whether
            // to replace it.
            service.ServerMachines.Add("TAKEN");
            using (var window = new Form { ClientSize = new System.Drawing.Size(500, 420) })
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                var page = new WP_SiteRemote();
                window.Controls.Add(page);
                window.Show();
                page.Show();
                timer.Tick += delegate { AnswerDialogs(); };
                timer.Start();
                Control registerPanel = page.Controls["RegisterPanel"], unregisterPanel = page.Controls["UnregisterPanel"];
                // The register panel appears once the page has found no registration.
                PumpUntil(() => registerPanel.Visible);

                // The first dialog is the form, filled with the taken name; the second is the
                // replace question, answered No, so nothing gets registered.
                answers.Enqueue(d => Fill(d, "ms_TerminalName", "TAKEN", "ms_UserName", "kiosk", "ms_Password", "secret", "ms_City", "Ulm"));
                answers.Enqueue(d => Click(d, "No"));
                ((Button)Descendants(page).First(c => c.Name == "mk_RegisterButton")).PerformClick();
                PumpUntil(() => answers.Count == 0 && registerPanel.Visible);
                Assert.False(service.Registered);

                // Only name, host and port are filled here, yet the City value "Ulm" from the
                // refused attempt still reaches the service, so the form keeps its earlier values.
                answers.Enqueue(d => Fill(d, "ms_TerminalName", "KIOSK-7", "ms_HostName", "portal.example", "mi_Port", "9000"));
                ((Button)Descendants(page).First(c => c.Name == "mk_RegisterButton")).PerformClick();
                PumpUntil(() => unregisterPanel.Visible);
                Assert.True(service.Registered);
                Assert.Equal("KIOSK-7", service.MachineName);
                Assert.Equal("portal.example", service.ServerName);
                Assert.Equal(9000, service.ServerPort);
                Assert.Equal("Ulm", service.Address[1]);
                Assert.Equal(ClientProductFeatures.Siteremote, service.Features);
                Assert.Equal("9000", Descendants(page).First(c => c.Name == "mk_PortTextBox").Text);

                // The unregister dialog asks only for user name and password; afterwards the page
                // returns to the register panel.
                answers.Enqueue(d => Fill(d, "UserName", "kiosk", "Password", "secret"));
                ((Button)Descendants(page).First(c => c.Name == "mk_UnregisterButton")).PerformClick();
                PumpUntil(() => registerPanel.Visible);
                Assert.False(service.Registered);
            }
        }
    }
}
