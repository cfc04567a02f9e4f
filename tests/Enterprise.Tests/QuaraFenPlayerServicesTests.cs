using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Microsoft.CSharp;
using Microsoft.Practices.Composite.Events;
using QuaraFen.Player.Contracts;
using QuaraFen.Player.Contracts.Desktop;
using QuaraFen.Player.Services;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Services;
using Unity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The player's services started as the player's catalog has them (023, 024, then 008's module) on
    /// the player's thread. What comes from outside is faked: the broadcast tracker (it hands out
    /// the broadcast file), the usage tracker, the message log and, unless the test wants 008's own,
    /// the player configuration.
    /// </summary>
    public class PlayerServicesStart : IDisposable
    {
        /// <summary>The shared broadcast with the channels' sections (proof of play logs them).</summary>
        public static readonly string Broadcast = QuaraFenSharedTests.Broadcast.Replace( "<Name>Summer</Name>", "<Name>Summer</Name><Duration>900</Duration>" )
            .Replace( "<Channel><Idx>31</Idx>", "<Channel><Idx>31</Idx><Name>Main</Name><Section><Width>1920</Width><Height>1080</Height></Section>" )
            .Replace( "<Channel><Idx>41</Idx>", "<Channel><Idx>41</Idx><Name>Side</Name><Section><Width>480</Width><Height>1080</Height></Section>" )
            .Replace( "</Channels>\n      </CampaignItem>", "</Channels><Layouts><Layout><Width>480</Width><Height>1080</Height></Layout></Layouts></CampaignItem>" );

        public readonly ServicesPlayerThread Thread = new ServicesPlayerThread();
        public readonly Fake<IBroadcastChangeTracker> Tracker = new Fake<IBroadcastChangeTracker>();
        public readonly Fake<IApplicationUsageTracker> Usage = new Fake<IApplicationUsageTracker>();
        public readonly Fake<ISiteRemoteClientMessageLogger> MessageLog = new Fake<ISiteRemoteClientMessageLogger>();
        /// <summary>Stands for the remote control that 009's module registers.</summary>
        public readonly Fake<IQuaraFenRemoteControl> RemoteControl = new Fake<IQuaraFenRemoteControl>();
        /// <summary>
        /// Keys are getter names as the fake sees them. The dictionary is read at each call, so a
        /// test can change an answer after the start.
        /// </summary>
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object> { { "get_RestartIntervalInMinutes", 375.0 } };
        public readonly string BroadcastFile = QuaraFenSharedTests.WriteTemp( Broadcast );
        public readonly IUnityContainer Container;

        public PlayerServicesStart( bool ownConfiguration = false )
        {
            // Only the broadcast path and play status are answered, so the player starts with the
            // broadcast playing.
            Tracker.Answer = ( name, args ) => name == "get_CurrentBroadcastXmlFilePath" ? BroadcastFile : name == "get_BroadcastPlayStatus" ? (object) BroadcastPlayStatus.Play : null;
            var configuration = new Fake<IQuaraFenPlayerConfiguration>();
            // Names not in Settings answer null.
            configuration.Answer = ( name, args ) => { object value; return Settings.TryGetValue( name, out value ) ? value : null; };
            Container = Thread.Run( () =>
            {
                var player = new ServicesPlayer();
                player.Run();
                var container = player.Container;
                container.RegisterFactory<IApplicationResourceProvider>( c => null );
                container.RegisterInstance( Tracker.Object );
                container.RegisterInstance( Usage.Object );
                container.RegisterInstance( MessageLog.Object );
                container.RegisterInstance( RemoteControl.Object );
                // This is initialized after the fakes are registered, so whatever the module
                // resolves already finds them.
                container.Resolve<QuaraFen.Player.Services.ModuleDefinitions.Module>().Initialize();
                // Registered after the module, this replaces the module's registration. With
                // ownConfiguration the module's file-backed configuration stays.
                if (!ownConfiguration)
                    container.RegisterInstance( configuration.Object );
                // As the player's start does outside the screen saver.
                container.Resolve<IApplication>().ActiveContentArea = ContentArea.MainDisplay;
                return container;
            } );
        }

        /// <summary>The player, created and started on its thread in the player's folder (the playable factory reads its DLLs there).</summary>
        public IPlayer StartPlayer( Action<IPlayer> before = null )
        {
            string cwd = Environment.CurrentDirectory;
            // The current directory is process-wide, so it is put back in finally even when the
            // start throws.
            Environment.CurrentDirectory = Path.GetDirectoryName( typeof( VideoPlayable ).Assembly.Location );
            try
            {
                return Thread.Run( () =>
                {
                    var player = Container.Resolve<IPlayer>();
                    // This runs before Initialize, so handlers set here already see the first
                    // broadcast.
                    if (before != null)
                        before( player );
                    player.Initialize();
                    return player;
                } );
            }
            finally { Environment.CurrentDirectory = cwd; }
        }

        /// <summary>The handler the player gave the broadcast tracker for the named property.</summary>
        public T Handler<T>( string property )
        {
            // The most recent assignment is the handler in effect.
            return (T) Tracker.Calls.Last( c => c.Item1 == "set_" + property ).Item2[0];
        }

        /// <summary>
        /// Runs what was handed to this thread's dispatcher (the application's, where the test
        /// registers it) until the player asks WPF's application to shut down, which can't load
        /// here: that failure is returned.
        /// </summary>
        public static Exception AwaitExit( int milliseconds )
        {
            var until = DateTime.Now.AddMilliseconds( milliseconds );
            while (DateTime.Now < until)
            {
                var frame = new DispatcherFrame();
                // Queued at Background priority, so work already waiting at higher priorities runs
                // before the frame ends.
                Dispatcher.CurrentDispatcher.BeginInvoke( DispatcherPriority.Background, new Action( () => frame.Continue = false ) );
                // An exception thrown by a dispatched operation surfaces here wrapped in
                // TargetInvocationException.
                try { Dispatcher.PushFrame( frame ); }
                catch (TargetInvocationException e) { return e.InnerException; }
                System.Threading.Thread.Sleep( 50 );
            }
            // Null means no shutdown was attempted within the time.
            return null;
        }

        public void Dispose()
        {
            // The container was built on the player thread, so it is disposed there, before that
            // thread stops.
            Thread.Run( () => { Container.Dispose(); return 0; } );
            Thread.Dispose();
            File.Delete( BroadcastFile );
        }
    }

    public class QuaraFenPlayerServicesTests
    {
        [Fact]
        public void ModuleRegistersThePlayerServicesAndTheConfigurationFileIsReadWrittenAndWatched()
        {
            string file = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), "Dralevio", "QuaraFen", "QuaraFen.config" );
            // Deleting it makes the start write the defaults checked below.
            if (File.Exists( file ))
                File.Delete( file );
            using (var start = new PlayerServicesStart( ownConfiguration: true ))
            {
                var container = start.Container;
                var configuration = container.Resolve<IQuaraFenPlayerConfiguration>();
                Assert.IsType<QuaraFenPlayerConfiguration>( configuration );
                Assert.Same( configuration, container.Resolve<IQuaraFenPlayerConfiguration>() );
                Assert.Same( container.Resolve<IApplication>(), container.Resolve<IApplication>() );
                Assert.IsType<QuaraFen.Player.Services.Player.Player>( start.StartPlayer() );
                Assert.Equal( new[] { "BroadcastPathFileSystemDataProvider", "FileSystemDataProvider" }, container.Resolve<IFileStreamProvider>().DataProviders.Select( p => p.GetType().Name ) );
                // The application's dispatcher: this thread's, which the test runs to see the restart.
                container.RegisterInstance( Dispatcher.CurrentDispatcher );

                // A missing file gets the defaults written.
                var written = QuaraFenPlayerConfigurationData.Load( file );
                Assert.Equal( 5400, written.RemoteControlFirstPort );
                Assert.Equal( 375, written.RestartIntervalInMinutes );
                Assert.Equal( POPAILogLevel.Campaign, written.POPAILogLevel );

                written.RestartIntervalInMinutes = 60;
                written.IdleImagePath = "%CommonDocuments%\\QuaraFen\\Shop.png";
                written.Save( file );
                // True means the saved file parsed and its values replaced the loaded ones.
                Assert.True( configuration.Load() );
                Assert.Equal( 60, configuration.RestartIntervalInMinutes );
                Assert.Equal( "%CommonDocuments%\\QuaraFen\\Shop.png", configuration.IdleImagePath );
                Assert.False( configuration.UseOfflineBroadcasts );
                // The switch comes from the command line, not the file. The entry is removed in
                // finally because CommandLine.Arguments is shared by the whole process.
                CommandLine.Arguments.Add( "useofflinebroadcasts", "" );
                try { Assert.True( configuration.UseOfflineBroadcasts ); }
                finally { CommandLine.Arguments.Remove( "useofflinebroadcasts" ); }

                // The changed file restarts the player (exit code 1 through WPF's application).
                var exit = PlayerServicesStart.AwaitExit( 10000 );
                // Here the failure is the expected outcome: WPF's application can't load in this
                // host, so the restart shows as that exception.
                Assert.NotNull( exit );
                Assert.Contains( "PresentationFramework", exit.Message );

                File.WriteAllText( file, "<QuaraFenPlayerConfigurationData><RestartIntervalInMinutes>x" );
                // A truncated file fails to load, and the earlier values, 60 minutes here, remain.
                Assert.False( configuration.Load() );
                Assert.Equal( 60, configuration.RestartIntervalInMinutes );
            }
        }

        [Fact]
        public void PlayerPlaysTheBroadcastAnswersCampaignQueriesTracksIdlenessAndRestartsOnTime()
        {
            using (var start = new PlayerServicesStart())
            {
                // 0.01 minutes is 0.6 s, so the 1 s sleep below is past the interval.
                start.Settings["get_RestartIntervalInMinutes"] = 0.01;
                start.Settings["get_AllowTimedRestarts"] = true;
                start.Container.RegisterInstance( Dispatcher.CurrentDispatcher );
                IPlayable broadcast = null;
                bool removed = false;
                var idle = new List<bool>();
                var player = start.StartPlayer( p =>
                {
                    p.OnNewBroadcast = b => broadcast = b;
                    p.OnBroadcastRemoved = () => removed = true;
                    p.OnIdleStateChanged = idle.Add;
                } );

                Assert.True( player.HasBroadcast );
                Assert.Equal( new[] { 70, 71 }, broadcast.ChildPlayables.Select( c => c.PlaylistItem.Idx ) );
                Assert.Equal( PlayableStatus.Playing, broadcast.CurrentStatus );
                var summer = start.Thread.Run( () => player.GetCampaignItemById( 70 ) );
                Assert.Equal( "Summer", summer.Name );
                Assert.Equal( 2, summer.Priority );
                // Weekdays 0 to 4. 28800 s and 36000 s are 8 h and 10 h after midnight.
                Assert.Equal( new object[] { 0, 1, 2, 3, 4 }, summer.AllowedWeekdays.ToArray() );
                Assert.Equal( 28800, summer.StartTimeOfDayInSeconds );
                Assert.Equal( 36000, summer.EndTimeOfDayInSeconds );
                Assert.Equal( 1920, summer.Width );
                Assert.Null( start.Thread.Run( () => player.GetCampaignItemById( 5 ) ) );
                // Priority 1 is campaign 71, and priority 3 has none.
                Assert.Equal( 71, start.Thread.Run( () => player.GetCampaignItemByPriority( 1 ) ).Id );
                Assert.Null( start.Thread.Run( () => player.GetCampaignItemByPriority( 3 ) ) );
                // The name lookup ignores case, so "SUMMER" finds "Summer".
                Assert.Equal( 70, start.Thread.Run( () => player.GetCampaignItemsByName( "SUMMER" ) ).Single().Id );
                Assert.Equal( 2, start.Thread.Run( () => player.GetCampaignItems() ).Length );

                // The tracker stops the broadcast, then lets it play: the usage tracker follows.
                start.Thread.Run( () => { start.Handler<Action<BroadcastPlayStatus>>( "BroadcastPlayStatusChanged" )( BroadcastPlayStatus.Stop ); return 0; } );
                Assert.Equal( PlayableStatus.Unloaded, broadcast.CurrentStatus );
                start.Thread.Run( () => { start.Handler<Action<BroadcastPlayStatus>>( "BroadcastPlayStatusChanged" )( BroadcastPlayStatus.Play ); return 0; } );
                Assert.Equal( new[] { true, false }, idle );
                // Order and count are asserted exactly, so an added or dropped usage report fails
                // this.
                Assert.Equal( new[] { "ApplicationIdle", "ApplicationIdleResumed", "ApplicationIdleResumed" }, start.Usage.Calls.Select( c => c.Item1 ) );

                // Past the restart interval, the player restarts when the playing campaign hides.
                System.Threading.Thread.Sleep( 1000 );
                start.Thread.Run( () =>
                {
                    // Hiding campaign 70, the first child, is what triggers the restart that is
                    // now due.
                    start.Container.Resolve<IEventAggregator>().GetEvent<CampaignVisibilityChangedEvent>().Publish( new CampaignVisibilityChangedEventArgument { Campaign = (CampaignPlayable) broadcast.ChildPlayables[0], IsVisible = false } );
                    return 0;
                } );
                Assert.True( removed );
                Assert.False( player.HasBroadcast );
                Assert.Contains( "PresentationFramework", PlayerServicesStart.AwaitExit( 5000 ).Message );
            }
        }

        [Fact]
        public void LoadedBroadcastIsLoggedForProofOfPlay()
        {
            using (var start = new PlayerServicesStart())
            {
                start.StartPlayer();
                // The first load logs nothing. Messages follow only once a log level is answered
                // and the path change is raised.
                Assert.Empty( start.MessageLog.Calls );
                start.Settings["get_POPAILogLevel"] = POPAILogLevel.Basic;
                start.Thread.Run( () => { start.Handler<Action>( "BroadcastPathChanged" )(); return 0; } );

                var log = start.MessageLog.Calls.Select( c => (LogMessageType) c.Item2[0] + " " + c.Item2[2] ).ToList();
                // Contents come first, then each channel followed by its campaign, and the
                // broadcast last.
                Assert.Equal( new[] { "PopaiContent", "PopaiContent", "PopaiChannel", "PopaiCampaign", "PopaiChannel", "PopaiCampaign", "POPAI" }, log.Select( l => l.Split( ' ' )[0] ) );
                Assert.StartsWith( "PopaiContent Content loaded Id: \"310\" Name: \"\" Duration: \"00:00:00\" Type: \"Video\" Path: \"/media/sale.mp4\" Width: \"1920\" Height: \"1080\" IsCalculatedResolution: \"True\"", log[0] );
                Assert.Contains( "Channel loaded Id: \"41\" Name: \"Side\" Width: \"480\"", log[4] );
                Assert.Contains( "Campaign loaded Id \"4\" Name: \"Hours\"", log[5] );
                Assert.Equal( "POPAI Broadcast loaded Name: \"Shop window\"", log[6] );
                // Every message carries the same fourth argument, "QuaraFen POPAI".
                Assert.All( start.MessageLog.Calls, c => Assert.Equal( "QuaraFen POPAI", c.Item2[3] ) );
            }
        }

        [Fact]
        public void CommandLineTakesSlashKeysLowerCasedWithTheirValues()
        {
            string exe = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() + ".exe" );
            // CommandLine reads its own process's arguments, so a separate program is compiled and
            // run with the arguments under test.
            var options = new CompilerParameters( new[] { "System.Core.dll", typeof( CommandLine ).Assembly.Location }, exe ) { GenerateExecutable = true };
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource( options,
                "using QuaraFen.Player.Services; class P { static void Main() { foreach (var a in CommandLine.OrderedArguments) System.Console.WriteLine(a.Key + '=' + a.Value + '=' + CommandLine.IndexOf(a.Key) + '=' + CommandLine.Arguments[a.Key]); } }" );
            Assert.Empty( compiled.Errors );
            Func<string, string[]> runWith = arguments =>
            {
                var run = new ProcessStartInfo( "mono", exe + " " + arguments ) { UseShellExecute = false, RedirectStandardOutput = true };
                // MONO_PATH lets the compiled program find CommandLine's assembly in the test's
                // folder.
                run.EnvironmentVariables["MONO_PATH"] = Path.GetDirectoryName( typeof( CommandLine ).Assembly.Location );
                using (var process = Process.Start( run ))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // Empty entries are dropped, so the trailing newline yields no extra element.
                    return output.Split( new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries );
                }
            };
            // Keys are lower-cased and values keep their case. A bare switch gets an empty value,
            // and a value stops at the next colon, so "/path:C:\media" gives "C". The third field
            // is the switch's position. With a repeated switch, both entries stay in order,
            // IndexOf gives the first position, and Arguments holds the last value.
            Assert.Equal( new[] { "id=7f3a=0=7f3a", "port=5411=1=5411", "activexhandle=0=2=0", "useofflinebroadcasts==3=", "path=C=4=C" }, runWith( "/ID:7f3a /port:5411 /activeXHandle:0 /useOfflineBroadcasts /path:C:\\media" ) );
            // A switch given twice keeps its last value.
            Assert.Equal( new[] { "port=5411=0=5412", "port=5412=0=5412", "id=7f3a=2=7f3a" }, runWith( "/port:5411 /PORT:5412 /id:7f3a" ) );
            File.Delete( exe );
        }

        [Fact]
        public void FileSystemDataProviderServesAbsolutePathsAndLeadingSlashRelativeOnes()
        {
            var provider = new FileSystemDataProvider( null );
            string file = QuaraFenSharedTests.WriteTemp( "9-18" );
            string cwd = Environment.CurrentDirectory;
            // Relative paths below resolve against this folder, the temporary file's own.
            Environment.CurrentDirectory = Path.GetDirectoryName( file );
            try
            {
                Assert.True( provider.IsCapable( file ) );
                // A leading slash names a file relative to the current directory.
                Assert.True( provider.IsCapable( "/" + Path.GetFileName( file ) ) );
                Assert.False( provider.IsCapable( "/none.txt" ) );
                string text = null;
                provider.ProvideStream( file, s => { using (var reader = new StreamReader( s )) text = reader.ReadToEnd(); }, e => text = e.Message );
                Assert.Equal( "9-18", text );
                GeneralFileInfo info = null;
                // A leading backslash works the same way.
                provider.ProvideFileInfo( "\\" + Path.GetFileName( file ), i => info = i, e => { } );
                // "9-18" is four bytes.
                Assert.Equal( 4, info.Size );
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                File.Delete( file );
            }
        }
    }
}
