using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;
using Dralevio.Common.Components;
using Dralevio.Longinus.Common.Applications;
using Dralevio.Longinus.Common.ContentManagement;
using Dralevio.Longinus.Common.JobSystem;
using Dralevio.Longinus.Common.Networking;
using Dralevio.Longinus.Common.PerfCounter;
using Dralevio.Longinus.Common.ServicePointManager;
using Dralevio.Longinus.Common.Watchdog;
using Dralevio.Longinus.Common.Watchdog.Actions;
using Dralevio.Longinus.Common.WcfClient;
using Dralevio.Longinus.Common.WcfHost;
using Xunit;

namespace Enterprise.Tests
{
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);

        [OperationContract]
        int Fail(string reason);
    }

    [ServiceContract]
    public interface IUnofferedService
    {
        [OperationContract]
        void Nothing();
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EchoService : IEchoService
    {
        public string Echo(string text) { return "echo " + text; }
        public int Fail(string reason) { throw new ArgumentException(reason); }
    }

    /// <summary>
    /// The blackboard a program hands to the job pool, kept in memory ('*' ends a search pattern).
    /// </summary>
    public class LonginusCommonTests
    {
        /// <summary>
        /// Polls every 50 ms and returns false once timeoutMs has passed; the condition is checked
        /// at least once.
        /// </summary>
        static bool WaitUntil(Func<bool> condition, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// The pairs run name, value, name, value; an odd count throws at the last name. Values go
        /// between single quotes as they are, so they must hold no apostrophe or markup.
        /// Action("A", "x", "1") gives "&lt;Action ActionId='A'&gt;&lt;Argument Name='x'
        /// Value='1'/&gt;&lt;/Action&gt;".
        /// </summary>
        static string Action(string id, params string[] nameValues)
        {
            string args = "";
            for (int i = 0; i < nameValues.Length; i += 2)
                args += "<Argument Name='" + nameValues[i] + "' Value='" + nameValues[i + 1] + "'/>";
            return "<Action ActionId='" + id + "'>" + args + "</Action>";
        }

        [Fact]
        public void WatchdogFromXmlAttachesThePingingProcessAndClosesItAboveTheMemoryLimit()
        {
            using (var child = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
            using (var watchdog = new k_Watchdog())
            {
                // The test relies on sleep's working set exceeding a limit of 1; with
                // MinDurationInSecs 0 the first such check fails the rule and CloseProgram runs.
                watchdog.AddConfigurationFromXml("Player", "<Watchdog><Rules><Rule Name='Memory' IntervalInMs='200'>" +
                    "<PreparationActions>" + Action("PingFindProcess", "UniqueAppName", "Player") + "</PreparationActions>" +
                    "<TestActions>" + Action("ProcessRunningTest") +
                    Action("ProcessMemoryTest", "MemoryWorkingSetMaxLimit", "1", "MinDurationInSecs", "0") + "</TestActions>" +
                    "<FailureActions>" + Action("CloseProgram") + "</FailureActions></Rule></Rules></Watchdog>");
                // A second configuration under a name already in use is rejected.
                Assert.Throws<ArgumentException>(() => watchdog.AddConfigurationFromXml("Player", "<Watchdog/>"));
                Assert.False(watchdog.IsRunning());
                watchdog.Start();
                Assert.True(watchdog.IsRunning());

                // The rule registers the pinging app on its first run; then the ping hands over the process.
                Assert.True(WaitUntil(() => watchdog.Ping("Player", child.Id), 5000));
                Assert.True(child.WaitForExit(15000));

                // Removing the same name twice returns false the second time.
                Assert.True(watchdog.RemoveConfiguration("Player"));
                Assert.False(watchdog.RemoveConfiguration("Player"));
                Assert.Empty(watchdog.Rules);
            }
        }

        [Fact]
        public void WatchdogRuleHoldsWhilePingsArriveAndBreaksWhenTheyStop()
        {
            var ping = new k_PingTimeoutTest();
            ping.Initialize(new Dictionary<string, string> { { "UniqueAppName", "Kiosk" }, { "MinPings", "1" } });
            var failingProgram = new k_ExternalProgramTest();
            failingProgram.Initialize(new Dictionary<string, string> { { "FileName", "sh" }, { "Arguments", "-c \"exit 3\"" }, { "SuccessCode", "0" } });
            var rule = new k_Rule { Name = "Kiosk", Interval = TimeSpan.FromMilliseconds(300) };
            // The program exits with 3 against a success code of 0, so its test fails and its
            // negation holds; the rule's outcome then rests on the pings alone.
            rule.AddTestAction(ping & !failingProgram);

            using (var watchdog = new k_Watchdog())
            {
                var states = new List<e_RuleState>();
                watchdog.RuleStateChangedEvent += (r, o, n) => { lock (states) states.Add(n); };
                watchdog.AddRule(rule);
                watchdog.Start();
                Assert.True(WaitUntil(() => watchdog.GetPingingApp("Kiosk") != null, 3000));
                // Pings every 50 ms for 1.5 s, about five of the rule's 300 ms intervals.
                var until = DateTime.UtcNow.AddSeconds(1.5);
                while (DateTime.UtcNow < until)
                {
                    Assert.True(watchdog.Ping("Kiosk", Process.GetCurrentProcess().Id));
                    Thread.Sleep(50);
                }
                Assert.Equal(e_RuleState.Succeeded, rule.State);
                Assert.True(WaitUntil(() => rule.State == e_RuleState.Failed, 3000));
                // The event is raised only on a change of state, so one Succeeded and one Failed
                // arrive, not one per interval. The list is locked because the watchdog raises the
                // event on its own thread.
                lock (states) Assert.Equal(new[] { e_RuleState.Succeeded, e_RuleState.Failed }, states.ToArray());
            }
        }

        [Fact]
        public void WatchdogSimpleConfigurationStartsTheProgram()
        {
            string dir = DralevioCommonTests.TempDir();
            string marker = Path.Combine(dir, "started");
            string script = Path.Combine(dir, "player.sh");
            // The script appends its arguments to the marker file, then keeps running for 2 s.
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" >> " + marker + "\nexec sleep 2\n");
            // The script is started directly, so it needs the executable bit.
            Process.Start("chmod", "+x " + script).WaitForExit();

            using (var watchdog = new k_Watchdog())
            {
                watchdog.AddSimpleConfiguration("Player", new SimpleWatchdogConfiguration(script, "/id:7") { WorkingDirectory = dir });
                Assert.Equal(2, watchdog.Rules.Count());
                watchdog.Start();
                Assert.True(WaitUntil(() => File.Exists(marker), 5000));
                // The arguments reach the program unchanged.
                Assert.Equal("/id:7", File.ReadAllText(marker).Trim());
                Assert.True(watchdog.RemoveConfiguration("Player"));
                Assert.Empty(watchdog.Rules);
            }
        }

        static ComponentHost StartWcfHost(out int tcpPort, out int httpPort)
        {
            tcpPort = JsonRpcTests.FreePort();
            httpPort = JsonRpcTests.FreePort();
            var host = new ComponentHost(
                "<Component Id='WcfHost' Type='Dralevio.Longinus.Common.WcfHost.k_WcfHostComponent, Dralevio.Longinus.Common.Components'>" +
                "<Arguments><HostBaseName>Kiosk</HostBaseName>" +
                "<HttpBinding><Port>" + httpPort + "</Port><Address>127.0.0.1</Address></HttpBinding>" +
                "<NetTcpBinding><Port>" + tcpPort + "</Port><Address>127.0.0.1</Address></NetTcpBinding></Arguments></Component>");
            // "Main" activates the configured components; every test that activates a set switches
            // to "WellKnownSet::Null" in finally to deactivate them again.
            host.Loader.ActivateSet("Main");
            var wcfHost = host.Locator.FindThrow<IWcfHost>();
            wcfHost.AddHost(new EchoService(), "Echo");
            wcfHost.AddService("Echo", "IEchoService", new k_ServiceConfig { InterfaceType = typeof(IEchoService) });
            return host;
        }

        [Fact]
        public void WcfHostComponentServesOverNetTcpAndJsonAndSendsFaultsAsJson()
        {
            int tcpPort, httpPort;
            var host = StartWcfHost(out tcpPort, out httpPort);
            try
            {
                // The channel is opened one above the configured NetTcp port; the WCF client
                // component below is given the configured port itself.
                var factory = new ChannelFactory<IEchoService>(new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + (tcpPort + 1) + "/Kiosk/Echo");
                Assert.Equal("echo tcp", factory.CreateChannel().Echo("tcp"));
                factory.Close();

                var web = new WebClient();
                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                string url = "http://127.0.0.1:" + httpPort + "/Kiosk/Echo/";
                // The reply is the result serialized as a JSON string, quotes included.
                Assert.Equal("\"echo json\"", web.UploadString(url + "Echo", "{\"text\":\"json\"}"));

                web.Headers[HttpRequestHeader.ContentType] = "application/json";
                // A service exception arrives as HTTP 400 with a JSON body holding the message and
                // the exception's type name.
                var error = Assert.Throws<WebException>(() => web.UploadString(url + "Fail", "{\"reason\":\"bad card\"}"));
                var response = (HttpWebResponse)error.Response;
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                string body = new StreamReader(response.GetResponseStream()).ReadToEnd();
                Assert.Contains("\"Message\":\"bad card\"", body);
                Assert.Contains("System.ArgumentException", body);
            }
            finally
            {
                host.Loader.ActivateSet("WellKnownSet::Null");
            }
        }

        [Fact]
        public void WcfClientComponentFindsTheServiceAndOpensASession()
        {
            int tcpPort, httpPort;
            var host = StartWcfHost(out tcpPort, out httpPort);
            var client = new ComponentHost(
                "<Component Id='WcfClient' Type='Dralevio.Longinus.Common.WcfClient.k_WcfClientComponent, Dralevio.Longinus.Common.Components'>" +
                "<Arguments><Binding>NetTcp</Binding><ComputerAddress>127.0.0.1:" + tcpPort + "</ComputerAddress>" +
                "<HostBaseName>Kiosk</HostBaseName></Arguments></Component>");
            try
            {
                client.Loader.ActivateSet("Main");
                var wcf = client.Locator.FindThrow<IWcfClient>();
                Assert.Equal(typeof(IEchoService), ((k_ServiceInfo)Assert.Single(wcf.Services)).ContractType);
                using (var session = wcf.CreateSession<IEchoService>(null))
                    Assert.Equal("echo client", session.S.Echo("client"));
                // An unoffered contract throws by default; with false as the second argument the
                // call returns null instead.
                Assert.Throws<k_WcfServiceNotFoundException>(() => wcf.CreateSession<IUnofferedService>(null));
                Assert.Null(wcf.CreateSession<IUnofferedService>(null, false));
            }
            finally
            {
                client.Loader.ActivateSet("WellKnownSet::Null");
                host.Loader.ActivateSet("WellKnownSet::Null");
            }
        }

        [Fact]
        public void ContentStoreOnSQLiteKeepsBlockChecksumsAndMovesContentBlockByBlock()
        {
            MonoRuntime.ClearLeakedAmbientTransaction();
            string dir = DralevioCommonTests.TempDir();
            string source = Path.Combine(dir, "clip.bin");
            var bytes = new byte[10000];
            new Random(5).NextBytes(bytes);
            File.WriteAllBytes(source, bytes);

            using (var first = k_DbContentManager.CreateContentManager("System.Data.SQLite", k_SQLiteContentManager.MakeConnectionString(Path.Combine(dir, "first.db")), Path.Combine(dir, "first")))
            using (var second = k_DbContentManager.CreateContentManager("System.Data.SQLite", k_SQLiteContentManager.MakeConnectionString(Path.Combine(dir, "second.db")), Path.Combine(dir, "second")))
            {
                first.AddFile("clip.bin", source, 4096);
                IContentInfo stored;
                Assert.True(first.TryGet("clip.bin", out stored));
                Assert.Equal(3, stored.BlockCount);
                // 10000 bytes in 4096-byte blocks make 3 blocks (4096 + 4096 + 1808), with 32
                // bytes of checksum each, 96 in all.
                Assert.Equal(3 * 32, stored.BlockChecksums.Length);
                Assert.True(stored.IsComplete);
                Assert.False(first.Contains("other.bin"));

                // Only the description is copied; the body is then created empty, with no block
                // complete.
                second.Add(new k_ContentInfo("clip.bin", stored.Size, stored.BlockSize, stored.BlockChecksumType, stored.BlockChecksums,
                    stored.ChecksumType, stored.Checksum, null, null));
                IContentInfo target = second.CreateFile("clip.bin", true);
                Assert.Equal(0, target.CompletedBlockCount);

                var results = new List<k_ContentBodyReceiver.e_BlockState>();
                using (var input = File.OpenRead(stored.FilePath))
                using (var output = new FileStream(second.ResolveFilePath(target.FilePath), FileMode.Open, FileAccess.ReadWrite))
                {
                    var sender = new k_ContentBodySender(input, stored.BlockSize, stored.CompletedBlocks);
                    var receiver = new k_ContentBodyReceiver(output, target);
                    // Started events are skipped; each finished block is marked in the target's
                    // set and saved at once, so the store's state follows the transfer block by
                    // block.
                    receiver.BlockChangedEvent += (block, state) =>
                    {
                        if (state == k_ContentBodyReceiver.e_BlockState.Started) return;
                        results.Add(state);
                        target.CompletedBlocks.Set((int)block, state == k_ContentBodyReceiver.e_BlockState.Completed);
                        second.SaveState(target);
                    };
                    while (sender.RemainingBodyBytes > 0)
                        receiver.AppendBodyData(sender.GetBodyData(1000));
                    Assert.Equal(0, receiver.RemainingBodyBytes);
                }

                Assert.Equal(Enumerable.Repeat(k_ContentBodyReceiver.e_BlockState.Completed, 3), results);
                IContentInfo copied;
                Assert.True(second.TryGet("clip.bin", out copied));
                Assert.True(copied.IsComplete);
                Assert.Equal(bytes, File.ReadAllBytes(second.ResolveFilePath(copied.FilePath)));
                Assert.True(second.Remove("clip.bin"));
                // Removing the entry also deletes its file.
                Assert.False(File.Exists(second.ResolveFilePath("clip.bin")));
            }
        }

        [Fact]
        public void ContentBodyOfWholeBlocksArrivesIntactInSmallPieces()
        {
            string source = Path.Combine(DralevioCommonTests.TempDir(), "whole.bin");
            // 8192 bytes are exactly two 4096-byte blocks, with no short last block.
            var bytes = new byte[8192];
            new Random(7).NextBytes(bytes);
            File.WriteAllBytes(source, bytes);
            var info = new k_ContentInfo("whole.bin", source, 4096);
            var body = new MemoryStream();
            using (var input = File.OpenRead(source))
            {
                var sender = new k_ContentBodySender(input, info.BlockSize, info.CompletedBlocks);
                while (sender.RemainingBodyBytes > 0)
                {
                    byte[] chunk = sender.GetBodyData(1000);
                    body.Write(chunk, 0, chunk.Length);
                }
            }

            // The stream over a fixed array cannot grow, so every write has to fall within the
            // file's 8192 bytes.
            var output = new MemoryStream(new byte[bytes.Length]);
            var receiver = new k_ContentBodyReceiver(output, info);
            var results = new List<k_ContentBodyReceiver.e_BlockState>();
            receiver.BlockChangedEvent += (block, state) => { if (state != k_ContentBodyReceiver.e_BlockState.Started) results.Add(state); };
            byte[] all = body.ToArray();
            // Seven-byte pieces split blocks at odd offsets; the last piece may be shorter.
            for (int i = 0; i < all.Length; i += 7)
                receiver.AppendBodyData(all.Skip(i).Take(7).ToArray());

            Assert.Equal(0, receiver.RemainingBodyBytes);
            Assert.Equal(Enumerable.Repeat(k_ContentBodyReceiver.e_BlockState.Completed, 2), results);
            Assert.Equal(bytes, output.ToArray());
        }

        [Fact]
        public void BlackboardJobPoolHandsJobsAndResponsesToTheirHandlers()
        {
            var pool = new k_BlackboardJobPool(new MemoryBlackboard(""));
            k_Job received = null;
            k_Response answered = null;
            pool.RegisterJobHandler("GarmeVan.", job => received = job);
            pool.RegisterResponseHandler("GarmeVan.", (job, response) => answered = response);
            // A job handler for "GarmeVan.Restart" is refused once "GarmeVan." has one.
            Assert.Throws<ArgumentException>(() => pool.RegisterJobHandler("GarmeVan.Restart", job => { }));

            var restart = new k_Job { Id = "1", Method = "GarmeVan.Restart", Params = new Dictionary<string, string>() };
            pool.AddJobInfo(new k_JobInfo { Job = restart, TimeoutDateUtc = DateTime.UtcNow.AddMinutes(5) }, TimeSpan.FromMinutes(10));
            // The handler has already run when AddJobInfo returns.
            Assert.Same(restart, received);
            // Adding a job whose id is already in the pool throws.
            Assert.Throws<ArgumentException>(() => pool.AddJobInfo(new k_JobInfo { Job = restart }, TimeSpan.FromMinutes(1)));
            Assert.Single(pool.GetJobInfos("GarmeVan.", e_JobStateSelection.Unsent));
            Assert.Null(pool.GetResponse("1"));

            // A response finishes the job, so it no longer counts as unsent, and the response
            // handler gets it.
            pool.AddResponse(new k_Response { Id = "1" });
            Assert.Equal("1", answered.Id);
            Assert.Empty(pool.GetJobInfos(null, e_JobStateSelection.Unsent));
            Assert.Equal("1", Assert.Single(pool.GetResponses("GarmeVan.")).Id);

            // A job already past its timeout gets an error response at once; the test pins its
            // code.
            pool.AddJobInfo(new k_JobInfo { Job = new k_Job { Id = "2", Method = "Event.Shutdown" }, TimeoutDateUtc = DateTime.UtcNow.AddSeconds(-1) }, TimeSpan.FromMinutes(10));
            Assert.Equal(-31099, pool.GetResponse("2").Error.Code);
            Assert.Equal(2, pool.GetJobInfoResponses(null, e_JobStateSelection.Finished).Count);
            Assert.True(pool.RemoveJob("1"));
            Assert.Null(pool.GetJobInfo("1"));
        }

        [Fact]
        public void NetworkingComponentOffersAPortHelperThatFindsFreePorts()
        {
            var host = new ComponentHost("<Component Id='Networking' Type='Dralevio.Longinus.Common.Networking.k_NetworkingComponent, Dralevio.Longinus.Common.Components'/>");
            host.Loader.ActivateSet("Main");
            try
            {
                var ports = host.Locator.FindThrow<IPortHelper>();
                Assert.NotNull(host.Locator.Find<INatHelper>());
                var listener = new TcpListener(IPAddress.Loopback, ports.FindPort(e_Protocol.Tcp));
                listener.Start();
                listener.Stop();
                // The upper bound is exclusive: 41000 to 41100 gives at most 41099.
                int ranged = ports.FindPort(e_Protocol.Tcp, 41000, 41100);
                Assert.InRange(ranged, 41000, 41099);
            }
            finally
            {
                host.Loader.ActivateSet("WellKnownSet::Null");
            }
        }

        [Fact]
        public void PerfCounterHelperCreatesACategoryWhoseCountersCount()
        {
            // A fresh category name per run, so a category left by an earlier run cannot collide.
            string category = "LonginusTest" + Guid.NewGuid().ToString("N");
            k_PerfCounterHelper.CreateCategory(category, "Test counters",
                new k_PerfCounterHelper.r_CounterDescription { Name = "Jobs", HelpString = "Jobs run", Type = PerformanceCounterType.NumberOfItems32 });
            using (var counter = k_PerfCounterHelper.GetCounter(category, "Jobs"))
            {
                counter.Increment();
                counter.Increment();
                Assert.Equal(2, counter.RawValue);
            }
            // An unknown category throws ArgumentException.
            Assert.Throws<ArgumentException>(() => k_PerfCounterHelper.GetCounter(category + "x", "Jobs"));
        }

        [Fact]
        public void StrictTlsComponentAcceptsOnlyFlawlessCertificates()
        {
            var host = new ComponentHost("<Component Id='Tls' Type='Dralevio.Longinus.Common.ServicePointManager.k_ServicePointManagerComponent, Dralevio.Longinus.Common.Components'/>");
            host.Loader.ActivateSet("Main");
            try
            {
                var callback = System.Net.ServicePointManager.ServerCertificateValidationCallback;
                // Only SslPolicyErrors.None is accepted; any error fails the certificate.
                Assert.True(callback(this, null, null, SslPolicyErrors.None));
                Assert.False(callback(this, null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
                // A second initialization while one component is active throws.
                Assert.Throws<Exception>(() => new k_ServicePointManagerComponent().Initialize(host.Locator, null));
            }
            finally
            {
                host.Loader.ActivateSet("WellKnownSet::Null");
            }
            // The callback is process-wide; deactivating the component sets it back to null.
            Assert.Null(System.Net.ServicePointManager.ServerCertificateValidationCallback);
        }

        [Fact]
        public void ConfigurationMergeAppliesSetRemoveAndReplaceToTheFile()
        {
            string dir = DralevioCommonTests.TempDir();
            string output = Path.Combine(dir, "out.config");
            string diff = Path.Combine(dir, "diff.config");
            // Merge rewrites the file in place. The XPaths in the diff carry no namespace, yet
            // they match elements in urn:kiosk.
            File.WriteAllText(output, "<Config xmlns='urn:kiosk'><Server><Port>80</Port></Server><Old/><Pages><Page>a</Page></Pages></Config>");
            // Set with Value writes text, or an attribute for an @ path; Set with child content
            // replaces the children; Remove deletes the node.
            File.WriteAllText(diff, "<Diff><Original/><Set XPath='/Config/Server/Port' Value='8080'/>" +
                "<Set XPath='/Config/Server/@Host' Value='kiosk'/><Remove XPath='/Config/Old'/>" +
                "<Set XPath='/Config/Pages'><Page xmlns='urn:kiosk'>b</Page></Set></Diff>");

            ConfigurationHelper.Merge(output, diff);

            var doc = System.Xml.Linq.XDocument.Load(output);
            System.Xml.Linq.XNamespace ns = "urn:kiosk";
            var server = doc.Root.Element(ns + "Server");
            Assert.Equal("8080", server.Element(ns + "Port").Value);
            Assert.Equal("kiosk", server.Attribute("Host").Value);
            Assert.Null(doc.Root.Element(ns + "Old"));
            Assert.Equal("b", doc.Root.Element(ns + "Pages").Element(ns + "Page").Value);
            // The old Page is gone, so Set with content replaces rather than adds.
            Assert.Single(doc.Root.Element(ns + "Pages").Elements());
        }

        [Fact]
        public void ConfigurationMergeCreatesNewElementsRemovesAttributesAndAddsKeyedEntries()
        {
            string dir = DralevioCommonTests.TempDir();
            string output = Path.Combine(dir, "out.config");
            string diff = Path.Combine(dir, "diff.config");
            File.WriteAllText(output, "<Config xmlns='urn:kiosk'><Server Old='1'/><Pages><Page id='1'>a</Page></Pages></Config>");
            // Set on a path that does not exist creates it; with an [@id='2'] predicate it adds a
            // new Page carrying that id.
            File.WriteAllText(diff, "<Diff><Set XPath='/Config/Server/Timeout' Value='30'/><Remove XPath='/Config/Server/@Old'/>" +
                "<Set XPath=\"/Config/Pages/Page[@id='2']\" Value='b'/></Diff>");

            ConfigurationHelper.Merge(output, diff);

            var doc = System.Xml.Linq.XDocument.Load(output);
            System.Xml.Linq.XNamespace ns = "urn:kiosk";
            var server = doc.Root.Element(ns + "Server");
            Assert.Equal("30", server.Element(ns + "Timeout").Value);
            Assert.Null(server.Attribute("Old"));
            // The existing entry is kept, and the new one is appended after it.
            Assert.Equal(new[] { "1=a", "2=b" }, doc.Root.Element(ns + "Pages").Elements(ns + "Page").Select(p => (string)p.Attribute("id") + "=" + p.Value));
        }
    }
}
