/*
 * Tests the shared player services. A bootstrapper carrying the Shared and Services modules boots
 * on a dedicated dispatcher thread, and each service is resolved from its Unity container.
 * ServicesPlayerThread marshals calls onto that thread and rethrows their failures. Each test
 * instance records the containers and temp folders it creates, then disposes the containers on the
 * player thread and deletes the folders when it ends. Tests that need the remote service go
 * through Online. It runs a private method by name in a second AppDomain, created once, whose
 * configuration names a free port.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Dralevio.Common;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.SyncFolder;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;
using SrcService;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Playable;
using QuaraFen.Shared.Services;
using QuaraFen.Shared.Services.BroadcastChangeTracker;
using QuaraFen.Shared.Services.FileStreamProvider;
using QuaraFen.Shared.Services.JobQueueService;
using QuaraFen.Shared.Services.Playables;
using QuaraFen.Shared.Services.QuaraFenConfiguration;
using QuaraFen.Shared.Services.ResourceProvider;
using QuaraFen.Shared.Services.Scripting;
using QuaraFen.Shared.Services.TaskScheduler;
using Unity;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The player's UI thread: its dispatcher runs the player's start and what is handed to it.</summary>
    public class ServicesPlayerThread : IDisposable
    {
        /// <summary>
        /// Set by the background thread. It is valid once the constructor returns, because the
        /// constructor waits for it.
        /// </summary>
        public Dispatcher Dispatcher;
        /// <summary>
        /// This frame is pushed by the thread; setting Continue to false in Dispose lets PushFrame
        /// return so the thread can end.
        /// </summary>
        readonly DispatcherFrame frame = new DispatcherFrame();

        public ServicesPlayerThread()
        {
            var ready = new ManualResetEventSlim();
            // Mono's Dispatcher.Run shares one frame among all threads: each thread pushes its own.
            new Thread( () => { Dispatcher = Dispatcher.CurrentDispatcher; ready.Set(); Dispatcher.PushFrame( frame ); } ) { IsBackground = true }.Start();
            // Without this wait, an early Run could find Dispatcher still null.
            ready.Wait();
        }

        /// <summary>
        /// Queues the call on the player thread and blocks the caller for up to 20 seconds. An
        /// exception thrown there is caught and rethrown here, wrapped, so it fails the test on the
        /// calling thread. Calling Run from the player thread itself would block the very
        /// dispatcher it waits on until the timeout.
        /// </summary>
        public T Run<T>( Func<T> call )
        {
            T result = default( T );
            Exception error = null;
            var done = new ManualResetEventSlim();
            Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action( () => { try { result = call(); } catch (Exception e) { error = e; } done.Set(); } ) );
            Assert.True( done.Wait( 20000 ) );
            if (error != null)
                throw new Exception( "On the player thread", error );
            return result;
        }

        /// <summary>
        /// Stops the frame from inside the dispatcher. After this no queued work runs, so Run must
        /// not be called again.
        /// </summary>
        public void Dispose() { Run( () => frame.Continue = false ); }
    }

    /// <summary>The player's start: a bootstrapper with 023's then 024's module in its XAML catalog; the shell's thread dispatcher registered as 009's module does.</summary>
    public class ServicesPlayer : UnityBootstrapper
    {
        /// <summary>
        /// Builds the catalog XAML in memory from the modules' assembly-qualified type names, so no
        /// catalog file is needed.
        /// </summary>
        protected override IModuleCatalog GetModuleCatalog()
        {
            var catalog = "<Modularity:ModuleCatalog xmlns:Modularity=\"clr-namespace:Microsoft.Practices.Composite.Modularity;assembly=Microsoft.Practices.Composite\">"
                + "<Modularity:ModuleInfo ModuleName=\"Shared\" ModuleType=\"" + typeof( QuaraFen.Shared.ModuleDefinitions.Module ).AssemblyQualifiedName + "\" />"
                + "<Modularity:ModuleInfo ModuleName=\"Services\" ModuleType=\"" + typeof( QuaraFen.Shared.Services.ModuleDefinitions.Module ).AssemblyQualifiedName + "\" /></Modularity:ModuleCatalog>";
            return ModuleCatalog.CreateFromXaml( new MemoryStream( Encoding.UTF8.GetBytes( catalog ) ) );
        }

        /// <summary>
        /// Runs on the thread that calls Run, which is the player thread in these tests, so that
        /// thread's dispatcher is the one registered. Returning null means no shell window is
        /// created.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            Container.RegisterInstance( Dispatcher.CurrentDispatcher );
            return null;
        }
    }

    /// <summary>Serves the files of a folder, as 008's file-system data provider does.</summary>
    public class FolderDataProvider : IFileStreamDataProvider
    {
        readonly string folder;
        public FolderDataProvider( string folder ) { this.folder = folder; }
        /// <summary>
        /// Leading slashes are trimmed because Path.Combine treats a rooted path such as
        /// "/hours.txt" as absolute and would drop the folder.
        /// </summary>
        string Full( string path ) { return Path.Combine( folder, path.TrimStart( '/' ) ); }
        /// <summary>
        /// A provider claims a path only when the file exists in its folder.
        /// </summary>
        public bool IsCapable( string filePath ) { return File.Exists( Full( filePath ) ); }
        /// <summary>
        /// Only streams are served; asking for file info throws.
        /// </summary>
        public void ProvideFileInfo( string filePath, Action<GeneralFileInfo> completedAction, Action<Exception> failedAction ) { throw new NotSupportedException(); }
        public void ProvideStream( string filePath, Action<Stream> completedAction, Action<Exception> failedAction )
        {
            // IO errors, including a missing file, go to failedAction. Otherwise the opened stream
            // is handed to completedAction, which reads it.
            try { completedAction( File.OpenRead( Full( filePath ) ) ); }
            catch (IOException e) { failedAction( e ); }
        }
    }

    /// <summary>A job's operation that the test completes.</summary>
    public class ServicesTestOperation : AsyncOperationBase
    {
        public readonly ManualResetEventSlim Started = new ManualResetEventSlim();
        public ServicesTestOperation( IUnityContainer container ) : base( container ) { }
        /// <summary>
        /// Reports Running, so the queue treats the job as in progress until the test calls
        /// Complete.
        /// </summary>
        protected override void OnBeginInvoke( ref OperationStatus status ) { status = OperationStatus.Running; Started.Set(); }
        /// <summary>
        /// Reporting success is what lets the queue go on to its next job.
        /// </summary>
        public void Complete() { OnCompletion( CompletionStatus.Succeeded, null ); }
    }

    /// <summary>A job's operation that fails before it starts.</summary>
    public class ServicesFailingOperation : AsyncOperationBase
    {
        public ServicesFailingOperation( IUnityContainer container ) : base( container ) { }
        /// <summary>
        /// Throws while the queue is starting the job. The test then expects the queue to record
        /// this on the operation's Error and carry on.
        /// </summary>
        protected override void OnBeginInvoke( ref OperationStatus status ) { throw new IOException( "disk gone" ); }
    }

    /// <summary>The remote client service stand-in on the port that the app setting its clients read names.</summary>
    public class ServicesSrcService : IDisposable
    {
        /// <summary>
        /// Listens on the port of k_SrcServiceAddress.Base.
        /// </summary>
        public readonly k_SrcService Service = new k_SrcService( new Uri( k_SrcServiceAddress.Base ).Port );

        public void Dispose() { Service.Dispose(); }
    }

    /// <summary>
    /// xUnit makes a new instance of this class for each test, so every test gets its own player
    /// thread, containers and temp folders.
    /// </summary>
    public class QuaraFenSharedServicesTests : IDisposable
    {
        readonly ServicesPlayerThread thread = new ServicesPlayerThread();
        readonly List<string> temps = new List<string>();
        readonly List<IUnityContainer> containers = new List<IUnityContainer>();

        /// <summary>
        /// Order matters here. The containers are disposed through Run, so this happens before the
        /// thread's frame is stopped. The temp folders are deleted last, recursively.
        /// </summary>
        public void Dispose()
        {
            // The services' own threads (the message logger's) end with the container.
            foreach (var container in containers)
                thread.Run( () => { container.Dispose(); return 0; } );
            thread.Dispose();
            foreach (var temp in temps)
                Directory.Delete( temp, true );
        }

        /// <summary>The player started on its thread, with 008's player configuration; online unless told offline.</summary>
        IUnityContainer StartPlayer( bool offline = false )
        {
            // The fake configuration answers the UseOfflineBroadcasts getter with the offline flag
            // and returns null for everything else.
            var configuration = new Fake<IQuaraFenPlayerConfiguration>();
            configuration.Answer = ( name, args ) => name == "get_UseOfflineBroadcasts" ? (object) offline : null;
            // The bootstrapper runs on the player thread so that CreateShell registers that
            // thread's dispatcher.
            var container = thread.Run( () =>
            {
                var player = new ServicesPlayer();
                player.Run();
                // Registered after Run, so the services resolved later by each test pick up this
                // configuration.
                player.Container.RegisterInstance( configuration.Object );
                // The application's WPF resources: no class with IApplicationResourceProvider's WPF signatures loads under Mono.
                player.Container.RegisterFactory<IApplicationResourceProvider>( c => null );
                return player.Container;
            } );
            // Recorded so that Dispose can tear the container down on the player thread.
            containers.Add( container );
            return container;
        }

        string TempFolder()
        {
            // A randomly named folder under the system temp path, recorded for deletion.
            string folder = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
            Directory.CreateDirectory( folder );
            temps.Add( folder );
            return folder;
        }

        [Fact]
        public void PlayableFactoryBuildsTheBroadcastsPlayableTree()
        {
            var container = StartPlayer();
            string cwd = Environment.CurrentDirectory;
            // The player's folder: where the playables' assembly is loaded from (the runner may shadow-copy it).
            Environment.CurrentDirectory = Path.GetDirectoryName( typeof( VideoPlayable ).Assembly.Location );
            try
            {
                var factory = thread.Run( () => container.Resolve<IPlayableFactory>() );
                // Both resolving and building run on the player thread. TimeSpan.Zero is passed as
                // Create's second argument.
                var broadcast = (PlaylistPlayable) thread.Run( () => factory.Create( LoadBroadcast( container ), TimeSpan.Zero ) );
                // 7 is the playlist index set by the shared broadcast XML.
                Assert.Equal( 7, broadcast.PlaylistIdx );
                var summer = (CampaignPlayable) broadcast.ChildPlayables[0];
                Assert.Equal( "Summer", summer.StoryboardElement.Name );
                // Summer holds one child, and that child holds one child, which is the video.
                var video = summer.ChildPlayables.Single().ChildPlayables.Single();
                Assert.IsType<VideoPlayable>( video );
                Assert.Equal( TimeSpan.FromSeconds( 900 ), video.Duration );
                Assert.IsType<VideoPlayableSettings>( factory.CreatePlaybleSettings( "Video" ) );
                // For "None", the factory reports the catch-all extension pattern.
                Assert.Equal( new[] { ".*" }, factory.GetPlayableSettingsFileExtensions( "None" ) );
            }
            finally { Environment.CurrentDirectory = cwd; }
        }

        /// <summary>
        /// Writes the shared broadcast XML to a temp file and loads it through the container's
        /// loader. The file is deleted even when loading throws.
        /// </summary>
        static Playlist LoadBroadcast( IUnityContainer container )
        {
            string path = QuaraFenSharedTests.WriteTemp( QuaraFenSharedTests.Broadcast );
            try { return container.Resolve<IBroadcastLoader>().Load( path ); }
            finally { File.Delete( path ); }
        }

        [Fact]
        public void PythonScriptHostRunsAScriptWithTheHostsObjects()
        {
            var container = StartPlayer();
            var factory = container.Resolve<IScriptHostFactory>();
            IScriptHost host;
            // "js" is refused, while ".py" gets the Python host.
            Assert.False( factory.TryCreateScriptHostFromFileExtension( "js", out host ) );
            Assert.True( factory.TryCreateScriptHostFromFileExtension( ".py", out host ) );
            host.AddObject( "items", new List<string> { "sale", "hours" } );
            // The script imports Uri from System, appends the URI's host to the list, and stores
            // the list's count.
            host.Execute( "from System import Uri\nitems.Add(Uri('http://shop.example/news').Host)\ncount = items.Count" );
            // Two items go in and the script adds one, so the count is 3.
            Assert.Equal( 3, host.GetObject<int>( "count" ) );
            Assert.Equal( "shop.example", host.GetObject<List<string>>( "items" )[2] );
            // The host also exposes its own ResourceProvider object to scripts.
            Assert.NotNull( host.GetObject<object>( "ResourceProvider" ) );
            host.Dispose();
        }

        [Fact]
        public void JobQueueRunsItsJobsOneAfterAnotherAndReportsProgress()
        {
            var container = StartPlayer();
            var queue = thread.Run( () => container.Resolve<IJobQueueService>() );
            // Collects every file-copy progress event published through the player's event
            // aggregator.
            var progress = new BlockingCollection<ProgressEventArgument>();
            container.Resolve<IEventAggregator>().GetEvent<FileCopyProgressEvent>().Subscribe( progress.Add );
            var first = new ServicesTestOperation( container );
            var second = new ServicesTestOperation( container );
            // Both jobs are added in one AddRange on the player thread.
            thread.Run( () => { queue.AddRange( new[] { queue.CreateJob( first, "sale.mp4" ), queue.CreateJob( second, "hours.png" ) } ); return 0; } );

            Assert.True( first.Started.Wait( 5000 ) );
            // Second must not start while first is still running; waiting 200 ms gives it a chance
            // to do so.
            Assert.False( second.Started.Wait( 200 ) );
            first.Complete();
            Assert.True( second.Started.Wait( 5000 ) );
            second.Complete();
            var seen = new List<ProgressEventArgument>();
            ProgressEventArgument next;
            // Takes reports until one is marked Completed, or until none arrives within 5 seconds.
            // The completing report is not added to seen.
            while (progress.TryTake( out next, 5000 ) && !next.Completed)
                seen.Add( next );
            Assert.True( next.Completed );
            Assert.Equal( new[] { "sale.mp4", "hours.png" }, seen.Select( p => p.Description ) );
            // Total reads 1 for the first report and 2 for the second.
            Assert.Equal( new[] { 1, 2 }, seen.Select( p => (int) p.Total ) );

            // A job added after a job's completion is reported, before the queue has taken that job
            // off, runs next; the finished one isn't run again.
            var third = new ServicesTestOperation( container );
            var fourth = new ServicesTestOperation( container );
            thread.Run( () => { queue.Add( queue.CreateJob( third, "menu.png" ) ); return 0; } );
            Assert.True( third.Started.Wait( 5000 ) );
            // Third is completed, and the Add for fourth is posted, in the same player-thread
            // call. A nested Run here would block the dispatcher it waits on.
            thread.Run( () => { third.Complete(); thread.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action( () => queue.Add( queue.CreateJob( fourth, "logo.png" ) ) ) ); return 0; } );
            Assert.True( fourth.Started.Wait( 5000 ) );
            fourth.Complete();
        }

        [Fact]
        public void JobQueueGoesOnAfterAJobThatFailsToStart()
        {
            var container = StartPlayer();
            var queue = thread.Run( () => container.Resolve<IJobQueueService>() );
            var failing = new ServicesFailingOperation( container );
            var next = new ServicesTestOperation( container );
            // The failing job is queued ahead of a normal one.
            thread.Run( () => { queue.AddRange( new[] { queue.CreateJob( failing, "sale.mp4" ), queue.CreateJob( next, "hours.png" ) } ); return 0; } );

            // Next starts even though the job before it threw while starting.
            Assert.True( next.Started.Wait( 5000 ) );
            // The exception thrown in OnBeginInvoke is kept on the failing operation's Error.
            Assert.IsType<IOException>( failing.Error );
            next.Complete();
        }

        [Fact]
        public void FileStreamProviderAsksItsDataProvidersInTurn()
        {
            var provider = StartPlayer().Resolve<IFileStreamProvider>();
            string empty = TempFolder(), media = TempFolder();
            File.WriteAllText( Path.Combine( media, "hours.txt" ), "9-18" );
            var offline = new Fake<IFileStreamDataProvider>();
            // The fake claims every path, but any stream request calls the failure callback,
            // args[2], with an IOException.
            offline.Answer = ( name, args ) => name == "IsCapable" ? (object) true : Fail( (Action<Exception>) args[2] );
            // The order matters. The empty folder claims nothing, the fake claims everything but
            // fails, and the media folder holds the file.
            provider.DataProviders.AddRange( new[] { new FolderDataProvider( empty ), offline.Object, new FolderDataProvider( media ) } );

            string text = null;
            Exception error = null;
            // The text arrives from the media folder, so the provider went on past the fake's
            // failure.
            provider.TryProvide( "/hours.txt", s => { using (var reader = new StreamReader( s )) text = reader.ReadToEnd(); }, e => error = e );
            Assert.Equal( "9-18", text );
            provider.TryProvide( "/none.txt", s => text = "found", e => error = e );
            // When nobody delivers, the provider reports FileNotFoundException rather than the
            // fake's IOException.
            Assert.IsType<FileNotFoundException>( error );
            IFileStreamDataProvider capable;
            Assert.True( provider.TryGetCapableDataProvider( "/hours.txt", out capable ) );
            // Picking a capable provider returns the first one that claims the path, which here is
            // the fake that cannot actually deliver.
            Assert.Same( offline.Object, capable );
        }

        static object Fail( Action<Exception> failed )
        {
            failed( new IOException( "offline" ) );
            return null;
        }

        [Fact]
        public void ResourceProviderReadsScriptsAndTemplatesFromTheirFolders()
        {
            var container = StartPlayer();
            string root = TempFolder();
            Directory.CreateDirectory( Path.Combine( root, "Scripts" ) );
            Directory.CreateDirectory( Path.Combine( root, "Templates" ) );
            File.WriteAllText( Path.Combine( root, "Scripts", "RssNewsFeed.py" ), "feed = 1" );
            File.WriteAllText( Path.Combine( root, "Templates", "news.html" ), "<p/>" );
            container.Resolve<IFileStreamProvider>().DataProviders.Add( new FolderDataProvider( root ) );

            var resources = container.Resolve<IResourceProvider>();
            var texts = new List<string>();
            // The script is found as Scripts/RssNewsFeed.py even though it is asked for as
            // "feeds/RssNewsFeed.py".
            resources.GetTextFromResourceFile( "feeds/RssNewsFeed.py", ResourceType.Scripts, texts.Add, e => texts.Add( e.Message ) );
            resources.GetTextFromResourceFile( "news.html", ResourceType.Templates, texts.Add, e => texts.Add( e.Message ) );
            // Both texts arrive in order and neither request fails; a failure would have added its
            // message to the list.
            Assert.Equal( new[] { "feed = 1", "<p/>" }, texts );
        }

        [Fact]
        public void MediaCapabilitiesTellSupportedFilesByTheirExtension()
        {
            var media = StartPlayer().Resolve<IMediaCapabilitiesService>();
            // The extension is matched regardless of case, and folders in the path are ignored.
            Assert.True( media.IsSupportedVideoFileExtension( "/media/SALE.MP4" ) );
            Assert.False( media.IsSupportedVideoFileExtension( "/media/sale.mkv" ) );
            Assert.True( media.IsSupportedPictureFileExtension( "hours.jpeg" ) );
            // A bare "jpeg" is not accepted as a picture file.
            Assert.False( media.IsSupportedPictureFileExtension( "jpeg" ) );
            Assert.True( media.IsSupportedGadgetFileExtension( "clock.xml" ) );
        }

        [Fact]
        public void ConfigurationGivesTheServiceAndPreviewAddresses()
        {
            var configuration = StartPlayer().Resolve<IQuaraFenConfiguration>();
            // These values come from the configuration service itself; the test configures none of
            // them.
            Assert.Equal( "SrsService/QuaraFen", configuration.ServiceUrl );
            Assert.Equal( "quarafen/player.aspx", configuration.PreviewPlayerUrl );
            Assert.Equal( "http://localhost:8092", configuration.LocalPreviewWebServerUrl );
            Assert.Equal( "QuaraFen.Management.Player", configuration.LocalMessageReceiverPlayerName );
        }

        [Fact]
        public void HeartBeatSchedulerRunsDueTasksOnThePlayerThreadUntilDisposed()
        {
            var container = StartPlayer();
            var ticks = new BlockingCollection<string>();
            var periodic = thread.Run( () =>
            {
                var scheduler = container.Resolve<IDispatchTaskScheduler>();
                // Fires once after 200 ms and records whether it ran on the player thread.
                scheduler.Schedule( TimeSpan.FromMilliseconds( 200 ), () => ticks.Add( "once" + (Dispatcher.CurrentDispatcher == thread.Dispatcher) ) );
                // Starts now and repeats every 50 ms with "tick" as its state. The returned handle
                // cancels the repetition.
                return scheduler.Schedule( DateTime.Now, TimeSpan.FromMilliseconds( 50 ), s => ticks.Add( s ), "tick" );
            } );
            var seen = new List<string>();
            string tick;
            // Collects entries until the one-off task has run, or until 5 seconds pass with no
            // entry.
            while (!seen.Contains( "onceTrue" ) && ticks.TryTake( out tick, 5000 ))
                seen.Add( tick );
            Assert.Equal( "onceTrue", seen.Last() );
            // In the 200 ms before the one-off task, a 50 ms period gives at least two ticks.
            Assert.True( seen.Count( t => t == "tick" ) >= 2 );
            thread.Run( () => { periodic.Dispose(); return 0; } );
            // Ticks already queued when the handle is disposed may still drain, but they must all
            // be ticks.
            while (ticks.TryTake( out tick, 300 ))
                Assert.Equal( "tick", tick );
            // After disposal, no further tick arrives within 300 ms.
            Assert.False( ticks.TryTake( out tick, 300 ) );
        }

        /// <summary>
        /// Adds a 900-second duration to Summer, giving the broadcast something to schedule.
        /// </summary>
        static readonly string ScheduledBroadcast = QuaraFenSharedTests.Broadcast.Replace( "<Name>Summer</Name>", "<Name>Summer</Name><Duration>900</Duration>" );

        [Fact]
        public void OfflineTrackerFollowsTheNewestLoadableBroadcastFile()
        {
            var container = StartPlayer( offline: true );
            string cwd = Environment.CurrentDirectory;
            // The common documents folder is "" under Mono: the offline folder lies in the working directory.
            Environment.CurrentDirectory = TempFolder();
            try
            {
                string folder = Path.Combine( "QuaraFen", "OfflineBroadcastData", ".QuaraFenBroadcasts" );
                Directory.CreateDirectory( folder );
                File.WriteAllText( Path.Combine( folder, "old.xml" ), ScheduledBroadcast );
                // Backdated by an hour so that new.xml is the newest file.
                File.SetLastWriteTimeUtc( Path.Combine( folder, "old.xml" ), DateTime.UtcNow.AddHours( -1 ) );
                File.WriteAllText( Path.Combine( folder, "new.xml" ), ScheduledBroadcast );
                var changes = new BlockingCollection<string>();
                // The handler is set on the player thread, and each change is recorded as the XML
                // path and the data path joined by "|".
                var tracker = thread.Run( () =>
                {
                    var t = container.Resolve<IBroadcastChangeTracker>();
                    t.BroadcastPathChanged = () => changes.Add( t.CurrentBroadcastXmlFilePath + "|" + t.CurrentBroadcastDataPath );
                    return t;
                } );
                // The tracker picks the newest file, and the data folder is the parent of the
                // broadcast-files folder.
                Assert.Equal( Path.Combine( folder, "new.xml" ) + "|" + Path.Combine( "QuaraFen", "OfflineBroadcastData" ), NextChange( changes, "" ) );
                Assert.Equal( BroadcastPlayStatus.Play, tracker.BroadcastPlayStatus );

                // New files are moved in whole: Mono registers a file's sharing only after creating it, so
                // the tracker, opening it at once, could make this process's own writer fail.
                Action<string, string> moveIn = ( name, text ) =>
                {
                    // The file is written whole in a separate folder, then moved into the watched
                    // folder.
                    string written = Path.Combine( TempFolder(), name );
                    File.WriteAllText( written, text );
                    File.Move( written, Path.Combine( folder, name ) );
                };
                moveIn( "next.xml", ScheduledBroadcast );
                // A newer loadable file takes over. Only the path prefix is checked.
                NextChange( changes, Path.Combine( folder, "next.xml" ) + "|" );

                // A file that doesn't load, or whose campaigns have no slot left, clears the broadcast.
                moveIn( "broken.xml", "<Playlist><PlaylistItems>" );
                // An unloadable file yields empty paths on both sides of "|".
                NextChange( changes, "|" );
            }
            finally { Environment.CurrentDirectory = cwd; }
        }

        /// <summary>The next change that starts so: the watcher may report a file before it is written.</summary>
        static string NextChange( BlockingCollection<string> changes, string start )
        {
            // Each take waits up to 15 seconds and fails the test on a timeout. Entries that don't
            // begin with start are skipped, and an empty start accepts the next change.
            string change;
            do
                Assert.True( changes.TryTake( out change, 15000 ) );
            while (!change.StartsWith( start ));
            return change;
        }

        [Fact]
        public void PendingWebRequestCountIsObservedButNeverBelowZero()
        {
            var counter = StartPlayer().Resolve<IPendingWebRequestCounter>();
            var counts = new List<long>();
            using (counter.PendingWebRequestCountObservable.Subscribe( new CountObserver( counts ) ))
            {
                counter.IncreaseCount();
                counter.IncreaseCount();
                counter.DecreaseCount();
                counter.DecreaseCount();
                counter.DecreaseCount();
                counter.IncreaseCount();
            }
            // Six calls give these five values, and none of them drops below zero.
            Assert.Equal( new long[] { 1, 2, 1, 0, 0 }, counts );
        }

        /// <summary>
        /// Records each value it is sent and ignores errors and completion.
        /// </summary>
        class CountObserver : IObserver<long>
        {
            readonly List<long> counts;
            public CountObserver( List<long> counts ) { this.counts = counts; }
            public void OnNext( long value ) { counts.Add( value ); }
            public void OnError( Exception error ) { }
            public void OnCompleted() { }
        }

        /// <summary>The player's domain of the online tests: its configuration names the service stand-in on a free port (Mono reads the settings once).</summary>
        static readonly Lazy<AppDomain> onlineDomain = new Lazy<AppDomain>( () =>
        {
            string address = "net.tcp://127.0.0.1:" + JsonRpcTests.FreePort() + "/SrcService";
            // The same base directory lets the new domain load this test assembly.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            setup.ConfigurationFile = QuaraFenSharedTests.WriteTemp( "<configuration><appSettings><add key=\"" + k_SrcServiceAddress.SettingName + "\" value=\"" + address + "\" /></appSettings></configuration>" );
            return AppDomain.CreateDomain( "player", null, setup );
        } );

        /// <summary>
        /// The test name travels through the domain's data slot, because DoCallBack takes only a
        /// parameterless delegate.
        /// </summary>
        static void Online( string test )
        {
            onlineDomain.Value.SetData( "test", test );
            onlineDomain.Value.DoCallBack( RunOnline );
        }

        /// <summary>
        /// Static, so the cross-domain delegate carries no instance; it builds its own test object
        /// in the other domain.
        /// </summary>
        static void RunOnline()
        {
            using (var test = new QuaraFenSharedServicesTests())
            {
                // Looks up the private instance method by the name passed in and runs it on the
                // new instance.
                try { typeof( QuaraFenSharedServicesTests ).GetMethod( (string) AppDomain.CurrentDomain.GetData( "test" ), BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( test, null ); }
                catch (TargetInvocationException e) { throw new Exception( e.InnerException.ToString() ); }
            }
        }

        [Fact]
        public void SyncRootPathComesFromTheServicesBlackboard() { Online( "SyncRootPath" ); }

        void SyncRootPath()
        {
            // Before the service is running, the path is null.
            var absent = StartPlayer().Resolve<ISyncRootPathProvider>();
            Assert.Null( absent.SyncRootPath );
            using (var service = new ServicesSrcService())
            {
                var provider = StartPlayer().Resolve<ISyncRootPathProvider>();
                // With the service up but no item set, the path is empty.
                Assert.Equal( "", provider.SyncRootPath );
                service.Service.SetItem( k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.ContentManagement.SyncRootFolder>.FN, new r_Expirable( "/srv/sync" ) );
                // The same provider reports the value set after it was resolved.
                Assert.Equal( "/srv/sync", provider.SyncRootPath );
            }
        }

        [Fact]
        public void MessageLoggerWritesToTheServicesMessageLog() { Online( "MessageLog" ); }

        void MessageLog()
        {
            using (var service = new ServicesSrcService())
            {
                var logger = StartPlayer().Resolve<ISiteRemoteClientMessageLogger>();
                logger.Write( LogMessageType.HostEvent, LogLevel.Warning, "Disk almost full" );
                logger.Write( LogMessageType.PLAYABLE_START, LogLevel.Information, "Summer", "QuaraFen POPAI" );
                // The log writes are delivered asynchronously, so the test waits up to 10 seconds
                // for both.
                Assert.True( service.Service.WaitUntil( () => service.Service.Messages.Count == 2, 10000 ) );
                var messages = service.Service.Copy( service.Service.Messages );
                Assert.Equal( new[] { (short) LogMessageType.HostEvent, (short) LogMessageType.PLAYABLE_START }, messages.Select( m => m.Type ) );
                // Information is sent as "Info".
                Assert.Equal( new[] { "Warning", "Info" }, messages.Select( m => m.Level.ToString() ) );
                // Without an explicit facility, the message carries "QuaraFen"; the four-argument
                // Write supplies its own.
                Assert.Equal( new[] { "QuaraFen", "QuaraFen POPAI" }, messages.Select( m => m.Facility ) );
                Assert.Equal( "Disk almost full", messages[0].Text );
                Assert.Equal( "QuaraFen", messages[0].Parameters["Application"] );

                for (int i = 0; i < 250; i++)
                    logger.Write( LogMessageType.HostEvent, LogLevel.Information, "Entry " + i );
                // 250 more writes make 252 in all, and every one must arrive within 20 seconds.
                Assert.True( service.Service.WaitUntil( () => service.Service.Messages.Count == 252, 20000 ) );
            }
        }

        [Fact]
        public void PlayableErrorsReachTheBlackboardAndTheMessageLogUntilReset() { Online( "BroadcastErrors" ); }

        void BroadcastErrors()
        {
            using (var service = new ServicesSrcService())
            {
                var container = StartPlayer();
                string cwd = Environment.CurrentDirectory;
                Environment.CurrentDirectory = Path.GetDirectoryName( typeof( VideoPlayable ).Assembly.Location );
                IPlayable broadcast;
                try { broadcast = thread.Run( () => container.Resolve<IPlayableFactory>().Create( LoadBroadcast( container ), TimeSpan.Zero ) ); }
                finally { Environment.CurrentDirectory = cwd; }
                var video = broadcast.ChildPlayables[0].ChildPlayables.Single().ChildPlayables.Single();

                // As a view does when the file of its playable is missing.
                thread.Run( () => video.LastError = new Error { Code = BroadcastErrorCode.FileNotFound, Details = "sale.mp4" } );
                string errors = k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.QuaraFen.Broadcast.Errors>.FP;
                // Two items are expected under the errors prefix. If the wait fails, the message
                // lists every key on the blackboard.
                Assert.True( service.Service.WaitUntil( () => service.Service.FindAllItems( errors + "*" ).Length == 2, 10000 ), string.Join( ",", service.Service.FindAllItems( "*" ).Select( p => p.Key ) ) );
                r_Expirable item;
                // The campaign item is keyed "3_310", and its JSON names campaign index 3.
                Assert.True( service.Service.TryGetItem( errors + "3_310", out item ) );
                var failure = (BroadcastFailure) new System.Runtime.Serialization.Json.DataContractJsonSerializer( typeof( BroadcastFailure ) ).ReadObject( new MemoryStream( Encoding.UTF8.GetBytes( (string) item.Value ) ) );
                Assert.Equal( BroadcastErrorCode.FileNotFound, failure.ErrorCode );
                Assert.Equal( 3, failure.CampaignIdx );
                // A second item for the whole broadcast is keyed by the playlist index, 7.
                Assert.True( service.Service.TryGetItem( errors + "Broadcast_7", out item ) );
                Assert.True( service.Service.WaitUntil( () => service.Service.Messages.Count == 1, 10000 ) );
                Assert.Contains( "reported an error (FileNotFound: sale.mp4)", service.Service.Copy( service.Service.Messages )[0].Text );

                // ResetErrors has removed the items by the time it returns; the check does not
                // wait.
                container.Resolve<IBroadcastErrorDistributor>().ResetErrors();
                Assert.Empty( service.Service.FindAllItems( errors + "*" ) );
            }
        }

        [Fact]
        public void OnlineTrackerTakesTheSynchronisedBroadcastAndDropsItWhenWithdrawn() { Online( "OnlineTracking" ); }

        void OnlineTracking()
        {
            using (var service = new ServicesSrcService())
            {
                var board = service.Service;
                string root = TempFolder(), package = Path.Combine( root, "Broadcast_7", ".QuaraFenBroadcasts" );
                Directory.CreateDirectory( package );
                File.WriteAllText( Path.Combine( package, "Broadcast_7.xml" ), ScheduledBroadcast );
                string sync = k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.ContentManagement.FolderSync>.FP;
                string status = k_ClassPath<Dralevio.Longinus.Common.Blackboard.StC.QuaraFen.Broadcast.Status>.FN;
                string errors = k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.QuaraFen.Broadcast.Errors>.FP;
                board.SetItem( k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.ContentManagement.SyncRootFolder>.FN, new r_Expirable( root ) );
                // Broadcast_6 is unsynchronised, and Broadcast_7 was synchronised a minute ago, so
                // only 7 is ready to take.
                board.SetItem( sync + "Broadcast_6", new r_Expirable( new k_MachineSyncTaskState { IsSynchronized = false, LastStepChangeTimeUtc = DateTime.UtcNow } ) );
                board.SetItem( sync + "Broadcast_7", new r_Expirable( new k_MachineSyncTaskState { IsSynchronized = true, LastStepChangeTimeUtc = DateTime.UtcNow.AddMinutes( -1 ) } ) );
                // Content "false" is the server's hold on playing.
                board.SetItem( status, new r_Expirable( "{\"Content\":\"false\"}" ) );
                // This leftover error item should be cleared once the tracker starts.
                board.SetItem( errors + "Broadcast_5", new r_Expirable( "{}" ) );

                var container = StartPlayer();
                var changes = new BlockingCollection<string>();
                var tracker = thread.Run( () =>
                {
                    var t = container.Resolve<IBroadcastChangeTracker>();
                    t.BroadcastPathChanged = () => changes.Add( "path " + t.CurrentBroadcastXmlFilePath );
                    // Records only whether each new status is Playable.
                    t.BroadcastPlayStatusChanged = s => changes.Add( "playable " + (s == BroadcastPlayStatus.Playable) );
                    return t;
                } );
                // The finished package is moved into the broadcast data folder; the server's command holds it back.
                string data = Path.Combine( root, "{1D3F97EE-F5E6-4E81-ABF8-F7754638833E}" );
                Assert.Equal( Path.Combine( data, ".QuaraFenBroadcasts", "Broadcast_7.xml" ), tracker.CurrentBroadcastXmlFilePath );
                Assert.Equal( data, tracker.CurrentBroadcastDataPath );
                // The package folder was moved, not copied.
                Assert.False( Directory.Exists( Path.Combine( root, "Broadcast_7" ) ) );
                // While the hold is on, the tracker reports Broken.
                Assert.Equal( BroadcastPlayStatus.Broken, tracker.BroadcastPlayStatus );
                Assert.Empty( board.FindAllItems( errors + "*" ) );

                // The server lets it play, then withdraws the broadcast: it stops and its folder goes.
                board.SetItem( status, new r_Expirable( "{\"Content\":\"true\"}" ) );
                // The hold is released first, then the sync item for Broadcast_7 is removed.
                board.RemoveAllItems( sync + "Broadcast_7" );
                // (The tracker looks every 10 seconds.)
                Assert.Equal( new[] { "playable True", "path ", "playable False" }, new[] { NextChange( changes, "" ), NextChange( changes, "" ), NextChange( changes, "" ) } );
                // The withdrawn broadcast's data folder is deleted.
                Assert.False( Directory.Exists( data ) );
            }
        }
    }
}
