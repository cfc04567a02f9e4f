/*
 * Runs the QuaraFen ActiveX control in a WinForms window inside a separate application domain,
 * with in-process services around it. The outer test writes a configuration holding the service
 * address, creates the domain with it and runs the body there. In the body, the control's start
 * request appears as a watchdog rule. A QuaraFenRemoteControl over a faked IPlayer then serves the
 * port, and state, commands and events are checked in both directions. Last, the log lines the
 * control appended during the run are checked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dralevio.Longinus.Client.Service;
using QuaraFen.ActiveX;
using QuaraFen.Player;
using QuaraFen.Player.Contracts;
using QuaraFen.Player.Services;
using Xunit;

namespace Enterprise.Tests
{
    public class QuaraFenActiveXTests
    {
        /// <summary>The control's host runs in a domain whose configuration names the remote client service stand-in (Mono reads the settings once).</summary>
        [Fact]
        public void ControlInAFormHasThePlayerStartedConnectsForwardsAndReplaysItsState()
        {
            // The free port goes into the address stored under the setting name that
            // k_SrcServiceAddress.SettingName gives.
            string address = "net.tcp://127.0.0.1:" + JsonRpcTests.FreePort() + "/SrcService";
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            setup.ConfigurationFile = QuaraFenSharedTests.WriteTemp( "<configuration><appSettings><add key=\"" + k_SrcServiceAddress.SettingName + "\" value=\"" + address + "\" /></appSettings></configuration>" );
            var host = AppDomain.CreateDomain( "host", null, setup );
            // Unload in finally removes the domain with its threads and form, even when the body
            // fails.
            try { host.DoCallBack( ControlInAForm ); }
            finally { AppDomain.Unload( host ); }
        }

        static void ControlInAForm()
        {
            // Rethrown as a plain Exception holding e.ToString(), so the original type, message
            // and stack reach the test output as text.
            try { RunControlInAForm(); }
            catch (Exception e) { throw new Exception( e.ToString() ); }
        }

        static void RunControlInAForm()
        {
            // The player configuration's remote-control ports: the control tries the ones after them.
            int port = JsonRpcTests.FreePort();
            string file = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), "Dralevio", "QuaraFen", "QuaraFen.config" );
            Directory.CreateDirectory( Path.GetDirectoryName( file ) );
            // First and last port are both port - 1, so the next one is port: a free port of 5000
            // gives a range of 4999 to 4999 and a control port of 5000.
            new QuaraFenPlayerConfigurationData { RemoteControlFirstPort = port - 1, RemoteControlLastPort = port - 1 }.Save( file );
            string log = Path.Combine( Path.GetTempPath(), "scactivex.log" );
            // The log's length before the run, so only lines written by this test are read later.
            long logStart = File.Exists( log ) ? new FileInfo( log ).Length : 0;

            using (var service = new ServicesSrcService())
            using (var playerThread = new ServicesPlayerThread())
            {
                QuaraFenActiveX control = null;
                Form form = null;
                var shown = new ManualResetEventSlim();
                // A separate STA thread runs the form's message loop while the test thread waits
                // and polls; IsBackground keeps it from holding the process open.
                var ui = new Thread( () =>
                {
                    // Away from the pointer (the screen's middle): the control passes mouse messages to its parent through user32.
                    form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point( 0, 0 ), Size = new Size( 320, 240 ) };
                    control = new QuaraFenActiveX { Dock = DockStyle.Fill };
                    form.Controls.Add( control );
                    form.Shown += ( s, e ) => shown.Set();
                    System.Windows.Forms.Application.Run( form );
                } ) { IsBackground = true };
                ui.SetApartmentState( ApartmentState.STA );
                ui.Start();
                Assert.True( shown.Wait( 10000 ) );

                // The control asked the watchdog to start the player with its port and a connection id.
                string name = "QuaraFenActiveX_" + port + "_";
                // Polls for up to 10 seconds for a watchdog rule whose name contains the port
                // followed by an underscore.
                Assert.True( service.Service.WaitUntil( () => service.Service.Watchdog.Rules.Any( r => r.Name.Contains( name ) ), 10000 ) );

                // The player (here its remote control over a player that has a broadcast and shows campaign 71) serves that port.
                var player = new Fake<IPlayer>();
                // The fake answers by member name: HasBroadcast is true, campaign 71 is playing,
                // and there is one campaign item, 70 Summer. Any other call gets null.
                player.Answer = ( call, args ) => call == "get_HasBroadcast" ? true : call == "get_CurrentlyPlayingCampaignId" ? 71 : call == "GetCampaignItems" ? new[] { new CampaignItem { Id = 70, Name = "Summer" } } : (object) null;
                // Set before the remote control is created, and removed after it is disposed.
                CommandLine.Arguments["port"] = port.ToString();
                var remote = new QuaraFenRemoteControl( player.Object, playerThread.Dispatcher );
                // Polls up to 100 times, 100 ms apart, until the control reports campaign 71
                // through the remote connection.
                for (int i = 0; i < 100 && control.GetCurrentlyPlayingCampaignId() != 71; i++)
                    Thread.Sleep( 100 );
                Assert.Equal( 71, control.GetCurrentlyPlayingCampaignId() );

                // A page that subscribes late is told the current state at once.
                int started = 0;
                bool loaded = false;
                control.OnCampaignStart += id => started = id;
                control.OnBroadcastLoaded += () => loaded = true;
                // Checked straight after the handlers are added, with no wait in between.
                Assert.Equal( 71, started );
                Assert.True( loaded );

                control.Play( 70 );
                for (int i = 0; i < 100 && !player.CallsSoFar().Any( c => c.Item1 == "Play" ); i++)
                    Thread.Sleep( 100 );
                // Play(70) reaches the faked player as a Play call with the single argument 70.
                Assert.Contains( player.CallsSoFar(), c => c.Item1 == "Play" && c.Item2.Length == 1 && (int) c.Item2[0] == 70 );
                Assert.Equal( "Summer", ((CampaignItem) control.GetCampaignItems().Item( 0 )).Name );

                // The player's campaign end reaches the page.
                var ended = new ManualResetEventSlim();
                control.OnCampaignEnd += id => { if (id == 71) ended.Set(); };
                // Raised on the remote side; the handler only reacts to 71, which must arrive
                // within 10 seconds.
                remote.CampaignEnd( 71 );
                Assert.True( ended.Wait( 10000 ) );

                // Closed and disposed on the UI thread; afterwards the control's watchdog rule
                // must be gone.
                form.Invoke( new Action( () => { form.Close(); control.Dispose(); } ) );
                Assert.DoesNotContain( service.Service.Watchdog.Rules, r => r.Name.Contains( name ) );
                remote.Dispose();
                CommandLine.Arguments.Remove( "port" );

                string written;
                // FileShare.ReadWrite allows reading while another handle may still hold the log
                // open for writing; reading starts at the length recorded earlier.
                using (var stream = new FileStream( log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ))
                {
                    stream.Position = logStart;
                    written = new StreamReader( stream ).ReadToEnd();
                }
                // The log names the player executable in the control assembly's folder, and the
                // command line with the port and an ActiveX handle.
                Assert.Contains( "QuaraFen path: " + Path.Combine( Path.GetDirectoryName( typeof( QuaraFenActiveX ).Assembly.Location ), "QuaraFen.exe" ), written );
                Assert.Contains( "/port:" + port + " /activeXHandle:", written );
            }
        }
    }
}
