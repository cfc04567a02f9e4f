/*
 * Tests the shared player components inside a Unity container started from a XAML module catalog.
 * They cover loading broadcast XML into a playlist tree, working out campaign schedule slots,
 * driving playables through their status changes, turning playable settings into XML and back,
 * fetching and parsing feeds from a local HTTP listener, logging through NLog and over a TCP
 * service, pooling objects, and routing commands to the active context. Fake<T> stands in for each
 * interface the tests need but do not supply: it records every call and returns whatever Answer
 * gives. PlayerWithPlayables registers such fakes in a started container and keeps every timer the
 * fake scheduler hands out. A test therefore moves time forward by calling Fire instead of
 * waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;
using NLog.Config;
using NLog.Targets;
using QuaraFen.Player.Contracts;
using QuaraFen.Player.Contracts.Desktop;
using QuaraFen.Shared;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Playable;
using Unity;
using Unity.Resolution;
using Xunit;
using Task = QuaraFen.Shared.Task;

namespace Enterprise.Tests
{
    /// <summary>Answers the calls of an interface whose implementation is in a part not built yet: records them, returns what Answer gives.</summary>
    public class Fake<T> : RealProxy
    {
        /// <summary>
        /// Holds the method name and argument array of each call, in arrival order. Invoke adds to
        /// it under a lock on this list, so reads from other threads should go through CallsSoFar.
        /// </summary>
        public readonly List<Tuple<string, object[]>> Calls = new List<Tuple<string, object[]>>();
        /// <summary>
        /// Picks the return value from the method name and arguments. The default returns null,
        /// which Invoke turns into the default of a value return type. Property getters arrive
        /// under their accessor names, such as get_POPAILogLevel.
        /// </summary>
        public Func<string, object[], object> Answer = ( name, args ) => null;

        /// <summary>
        /// RealProxy builds the proxy for T, so T must be an interface or a MarshalByRefObject
        /// type.
        /// </summary>
        public Fake() : base( typeof( T ) ) { }

        /// <summary>
        /// Each read returns the transparent proxy, and every call made on it is routed to Invoke.
        /// </summary>
        public T Object { get { return (T) GetTransparentProxy(); } }

        /// <summary>A copy of the calls so far, taken while other threads may still call.</summary>
        public List<Tuple<string, object[]>> CallsSoFar() { lock (Calls) return Calls.ToList(); }

        public override IMessage Invoke( IMessage msg )
        {
            // Every call arrives as a method call message, which carries the method name, its
            // arguments and its MethodBase.
            var call = (IMethodCallMessage) msg;
            lock (Calls)
                Calls.Add( Tuple.Create( call.MethodName, call.Args ) );
            // Answer runs after the call has been recorded, so an Answer that reads Calls already
            // sees the current call.
            object result = Answer( call.MethodName, call.Args );
            var returnType = ((System.Reflection.MethodInfo) call.MethodBase).ReturnType;
            // A null answer for a value return type is replaced by that type's default, for
            // example false for bool or 0 for int. Void methods and reference return types keep
            // null.
            if (result == null && returnType.IsValueType && returnType != typeof( void ))
                result = Activator.CreateInstance( returnType );
            // The result travels back with the caller's logical call context. The out-argument
            // array is null and its count is zero.
            return new ReturnMessage( result, null, 0, call.LogicalCallContext, call );
        }
    }

    /// <summary>The player's start: a bootstrapper with 023's module in its XAML catalog.</summary>
    public class SharedPlayer : UnityBootstrapper
    {
        /// <summary>
        /// Builds the catalog as a XAML string naming one module, Shared. Its type is given by
        /// assembly-qualified name, so no configuration file is needed to find it.
        /// </summary>
        protected override IModuleCatalog GetModuleCatalog()
        {
            var catalog = "<Modularity:ModuleCatalog xmlns:Modularity=\"clr-namespace:Microsoft.Practices.Composite.Modularity;assembly=Microsoft.Practices.Composite\">"
                + "<Modularity:ModuleInfo ModuleName=\"Shared\" ModuleType=\"" + typeof( QuaraFen.Shared.ModuleDefinitions.Module ).AssemblyQualifiedName + "\" /></Modularity:ModuleCatalog>";
            // CreateFromXaml reads from a stream, so the string is wrapped in a UTF-8 memory
            // stream.
            return ModuleCatalog.CreateFromXaml( new MemoryStream( Encoding.UTF8.GetBytes( catalog ) ) );
        }

        /// <summary>
        /// No shell window is built; the tests use only the container.
        /// </summary>
        protected override DependencyObject CreateShell() { return null; }
    }

    /// <summary>Stands for 024's playable factory: the MEF exports of 023's playables and settings.</summary>
    public class PlayableExports : IPlayableFactory
    {
        /// <summary>
        /// ImportMany fills these lists when a CompositionContainer composes this object. There is
        /// one ExportFactory per matching export, and each factory can create fresh instances.
        /// </summary>
        [ImportMany]
        public List<ExportFactory<IPlayable, IPlayableMetadata>> AvailablePlayables { get; set; }

        [ImportMany]
        public List<ExportFactory<IPlayableSettings, IPlayableSettingsMetadata>> AvailablePlayableSettings { get; set; }

        public IPlayable Create( Playlist playList, TimeSpan startTimeOffset ) { throw new NotSupportedException(); }
        public IPlayable Create( PlaylistItem playlistItem, TimeSpan startTimeOffset ) { throw new NotSupportedException(); }
        public IPlayableSettings CreatePlaybleSettings( string playableSettingsName ) { return null; }
        public IEnumerable<string> GetPlayableSettingsFileExtensions( string playableSettingsName ) { return null; }
    }

    /// <summary>
    /// A command stub that counts its executions. IsActive is a plain property, so the activation
    /// logic can set it and a test can read it. CanExecuteChanged drops its handlers because
    /// CanExecute is always true.
    /// </summary>
    public class ActiveCommand : ICommand, IActiveAware
    {
        public int Executed;
        public bool IsActive { get; set; }
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute( object parameter ) { return true; }
        public void Execute( object parameter ) { Executed++; }
    }

    /// <summary>
    /// A view model exposing one command registered under the name Save. The command directory test
    /// resolves two of them to check which one Save reaches.
    /// </summary>
    public class EditorViewModel : ViewModelBase
    {
        /// <summary>
        /// The command is created in the constructor, so it already exists when Attach is called.
        /// </summary>
        public EditorViewModel( IUnityContainer container ) : base( container ) { Save = new ActiveCommand(); }

        [Command( Name = "Save" )]
        public ActiveCommand Save { get; private set; }
    }

    /// <summary>A timer handed out by the fake task scheduler; the test fires it.</summary>
    public class ScheduledTimer : IDisposable
    {
        /// <summary>
        /// Holds the due time exactly as the scheduler received it. It is either a DateTime, an
        /// absolute time, or a TimeSpan, a delay; Fire handles both.
        /// </summary>
        public object When;
        /// <summary>
        /// The callback and its state are taken from the last two arguments of the scheduler call.
        /// </summary>
        public Delegate Action;
        public object Data;
        /// <summary>
        /// Set by Dispose, or by Fire just before it runs the action. A timer therefore fires at
        /// most once, and a disposed one never fires.
        /// </summary>
        public bool Disposed;
        public void Dispose() { Disposed = true; }
    }

    /// <summary>Stands for the log watcher program that receives the player's log entries.</summary>
    [ServiceBehavior( InstanceContextMode = InstanceContextMode.Single )]
    public class LogWatcher : ILogWatcherService
    {
        /// <summary>
        /// A blocking collection, because the service host adds entries on its own threads while
        /// the test takes them with a time-out.
        /// </summary>
        public readonly BlockingCollection<LogEntry> Entries = new BlockingCollection<LogEntry>();
        public void SendLogEntry( LogEntry entry ) { Entries.Add( entry ); }
    }

    /// <summary>
    /// Each test starts its own player container. Tests that need timers, or fakes of the remote
    /// control and message log, use PlayerWithPlayables.
    /// </summary>
    public class QuaraFenSharedTests
    {
        /// <summary>
        /// A broadcast holding two campaigns. Summer has priority 2 and plays on weekdays from its
        /// start date at 8:00 (28800 seconds) until its end date, closing daily at 10:00 (36000
        /// seconds); its child item runs 900 seconds. Hours has priority 1, starts at 9:00 on all
        /// days, pauses 600 deciseconds (60 seconds) between one-minute items, and has an empty end
        /// condition.
        /// </summary>
        internal const string Broadcast = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Playlist>
  <Idx>7</Idx><Type>Broadcast</Type><Name>Shop window</Name>
  <PlaylistItems>
    <PlaylistItem>
      <Idx>70</Idx><Name>Summer sale</Name><Priority>2</Priority><ItemKind>Campaign</ItemKind>
      <CampaignItem>
        <Idx>3</Idx><Name>Summer</Name>
        <Channels><Channel><Idx>31</Idx><Playlist><Name>Main</Name><PlaylistItems>
          <PlaylistItem><Idx>310</Idx><ItemKind>Video</ItemKind><MediaFile><Path>/media/sale.mp4</Path><Type>Video</Type></MediaFile>
            <StartCondition><OffsetInSeconds>0</OffsetInSeconds></StartCondition><EndCondition><OffsetInSeconds>900</OffsetInSeconds></EndCondition></PlaylistItem>
        </PlaylistItems></Playlist></Channel></Channels>
        <Layouts><Layout><Width>1920</Width><Height>1080</Height></Layout></Layouts>
      </CampaignItem>
      <StartCondition><DateTime>2030-01-07T00:00:00</DateTime><Weekday>Monday Tuesday Wednesday Thursday Friday</Weekday><TimeOfDay>28800</TimeOfDay></StartCondition>
      <EndCondition><DateTime>2030-01-20T00:00:00</DateTime><TimeOfDay>36000</TimeOfDay></EndCondition>
    </PlaylistItem>
    <PlaylistItem>
      <Idx>71</Idx><Name>Opening hours</Name><Priority>1</Priority><ItemKind>Campaign</ItemKind>
      <CampaignItem><Idx>4</Idx><Name>Hours</Name>
        <Channels><Channel><Idx>41</Idx><Playlist><Name>Side</Name><PlaylistItems>
          <PlaylistItem><Idx>410</Idx><ItemKind>Picture</ItemKind><MediaFile><Path>/media/hours.png</Path></MediaFile>
            <StartCondition><OffsetInSeconds>0</OffsetInSeconds></StartCondition><EndCondition><OffsetInSeconds>60</OffsetInSeconds></EndCondition></PlaylistItem>
        </PlaylistItems></Playlist></Channel></Channels>
      </CampaignItem>
      <StartCondition><DateTime>2030-01-07T09:00:00</DateTime><Weekday>All</Weekday><PauseInDeciSeconds>600</PauseInDeciSeconds></StartCondition>
      <EndCondition />
    </PlaylistItem>
  </PlaylistItems>
</Playlist>";

        internal static IUnityContainer StartPlayer()
        {
            // A fresh bootstrapper per call, so every call returns a separate container with the
            // Shared module loaded.
            var player = new SharedPlayer();
            player.Run();
            return player.Container;
        }

        internal static string WriteTemp( string text )
        {
            // Each call creates a new temp file; deleting it is left to the caller.
            string path = Path.GetTempFileName();
            File.WriteAllText( path, text );
            return path;
        }

        [Fact]
        public void BroadcastFileLoadsIntoItsPlaylistTree()
        {
            var loader = StartPlayer().Resolve<IBroadcastLoader>();
            string path = WriteTemp( Broadcast );
            var playlist = loader.Load( path );
            File.Delete( path );

            Assert.Equal( "Shop window", playlist.Name );
            Assert.Equal( PlaylistType.Broadcast, playlist.Type );
            // The first item is Summer. Its space-separated weekday names are expected to parse
            // into the flag combination of those five days.
            var summer = playlist.PlaylistItems[0];
            Assert.Equal( Weekday.Monday | Weekday.Tuesday | Weekday.Wednesday | Weekday.Thursday | Weekday.Friday, summer.StartCondition.Weekday );
            Assert.Equal( "/media/sale.mp4", summer.CampaignItem.Channels[0].Playlist.PlaylistItems[0].MediaFile.Path );
            Assert.Equal( 1920, summer.CampaignItem.Layouts[0].Width );
        }

        [Fact]
        public void BrokenOrMissingBroadcastLoadsAsNothing()
        {
            var loader = StartPlayer().Resolve<IBroadcastLoader>();
            // The first 300 characters end in the middle of the XML, so the document cannot parse.
            // The loader is expected to return null rather than throw.
            string path = WriteTemp( Broadcast.Substring( 0, 300 ) );
            Assert.Null( loader.Load( path ) );
            File.Delete( path );
            // The same path after deletion shows that a missing file also yields null.
            Assert.Null( loader.Load( path ) );
            // A document that declares a DTD entity also yields null, rather than a playlist with
            // the entity expanded.
            Assert.Null( loader.Load( WriteTemp( "<!DOCTYPE Playlist [<!ENTITY x \"y\">]><Playlist><Name>&x;</Name></Playlist>" ) ) );
        }

        static Playlist LoadBroadcast()
        {
            string path = WriteTemp( Broadcast );
            // The finally removes the temp file whether loading succeeds or throws.
            try { return StartPlayer().Resolve<IBroadcastLoader>().Load( path ); }
            finally { File.Delete( path ); }
        }

        [Fact]
        public void CampaignSlotsFollowDailyWindowWeekdaysAndDateRange()
        {
            var summer = LoadBroadcast().PlaylistItems[0];
            // The task's start is expected to combine the start date with the daily start time of
            // 8:00.
            var task = Task.FromPlaylistItem( summer );
            Assert.Equal( new DateTime( 2030, 1, 7, 8, 0, 0 ), task.StartTime );

            // Starting from Wednesday 9:50, the first slot yielded is the one already running,
            // 9:45 to 10:00, because slots fall every 15 minutes from 8:00. The next two begin
            // Thursday at 8:00 and 8:15, skipping the hours outside the daily window.
            var slots = new CampaignScheduleTaskInfoEnumerable( summer, new DateTime( 2030, 1, 9, 9, 50, 0 ) ).Take( 3 ).ToList();
            Assert.Equal( new[] { new DateTime( 2030, 1, 9, 9, 45, 0 ), new DateTime( 2030, 1, 10, 8, 0, 0 ), new DateTime( 2030, 1, 10, 8, 15, 0 ) }, slots.Select( s => s.StartTime ) );
            Assert.Equal( new DateTime( 2030, 1, 9, 10, 0, 0 ), slots[0].EndTime );
            // Each slot carries its campaign, here Idx 3.
            Assert.Equal( 3, slots[0].Campaign.Idx );

            // After Friday's window the next slot opens on Monday at 8:00, not at midnight.
            var afterFriday = task.GetTaskResult( new DateTime( 2030, 1, 11, 10, 30, 0 ), Task.SearchDirection.Next );
            Assert.Equal( new DateTime( 2030, 1, 14, 8, 0, 0 ), afterFriday.StartTime );
            // Saturday at 9:00, with no search direction given, yields null because weekends are
            // excluded.
            Assert.Null( task.GetTaskResult( new DateTime( 2030, 1, 12, 9, 0, 0 ) ) );
            // A forward search from after the end date finds no slot.
            Assert.Null( task.GetTaskResult( new DateTime( 2030, 1, 21, 9, 0, 0 ), Task.SearchDirection.Next ) );
            // Weekdays only, from a Saturday on, with no end: a search back from Sunday finds nothing.
            var fromSaturday = new Task { PlayListItem = summer, StartTime = new DateTime( 2030, 1, 5, 8, 0, 0 ), Duration = TimeSpan.FromMinutes( 15 ), ForbiddenWeekDays = new[] { DayOfWeek.Saturday, DayOfWeek.Sunday } };
            Assert.Null( fromSaturday.GetTaskResult( new DateTime( 2030, 1, 6, 12, 0, 0 ), Task.SearchDirection.Previous ) );
            // With Summer as the only item, the last schedule ends on the end date plus its
            // 36000-second time of day, which is 10:00.
            Assert.Equal( new DateTime( 2030, 1, 20, 10, 0, 0 ), CampaignScheduleTaskCreator.GetEndTimeOfLastSchedule( new Playlist { PlaylistItems = new List<PlaylistItem> { summer } } ) );
        }

        [Fact]
        public void FirstSlotOfABroadcastIsTheEarliestThenTheMostImportant()
        {
            var broadcast = LoadBroadcast();
            // Summer: 15 minutes every 15 minutes from 8:00 to 10:00; Hours: one minute every two minutes from 9:00 on.
            Assert.Null( CampaignScheduleTaskCreator.GetEndTimeOfLastSchedule( broadcast ) );
            // At Tuesday 8:45 only Summer has a slot, because Hours begins at 9:00, so the
            // earliest slot wins.
            var first = CampaignScheduleTaskCreator.GetFirstScheduleTaskInfoForPlaylist( broadcast, new DateTime( 2030, 1, 8, 8, 45, 0 ) );
            Assert.Equal( 3, first.Campaign.Idx );
            Assert.Equal( new DateTime( 2030, 1, 8, 8, 45, 0 ), first.StartTime );

            // At 9:00 both campaigns start a slot. Hours (Idx 4) wins because its Priority of 1
            // ranks above Summer's 2, and its slot ends after one minute.
            var tie = CampaignScheduleTaskCreator.GetFirstScheduleTaskInfoForPlaylist( broadcast, new DateTime( 2030, 1, 8, 9, 0, 0 ) );
            Assert.Equal( 4, tie.Campaign.Idx );
            Assert.Equal( new DateTime( 2030, 1, 8, 9, 1, 0 ), tie.EndTime );
        }

        /// <summary>The player's start with what 008, 009 and 024 will register: configuration, task scheduler, application, remote control, message log, error distributor.</summary>
        class PlayerWithPlayables
        {
            /// <summary>
            /// The field initializer starts the player before the constructor body runs. The fakes
            /// registered there therefore replace whatever the module registered for the same
            /// interfaces.
            /// </summary>
            public readonly IUnityContainer Container = StartPlayer();
            /// <summary>
            /// Every timer the fake scheduler has created, fired or not; Fire picks from this list.
            /// </summary>
            public readonly List<ScheduledTimer> Timers = new List<ScheduledTimer>();
            public readonly Fake<IQuaraFenRemoteControl> RemoteControl = new Fake<IQuaraFenRemoteControl>();
            public readonly Fake<ISiteRemoteClientMessageLogger> MessageLog = new Fake<ISiteRemoteClientMessageLogger>();
            public readonly Fake<IBroadcastErrorDistributor> ErrorDistributor = new Fake<IBroadcastErrorDistributor>();

            public PlayerWithPlayables()
            {
                var configuration = new Fake<IQuaraFenPlayerConfiguration>();
                // Only the POPAILogLevel getter is answered, with Campaigns. Every other member
                // returns null or a default.
                configuration.Answer = ( name, args ) => name == "get_POPAILogLevel" ? (object) POPAILogLevel.Campaigns : null;
                var scheduler = new Fake<IDispatchTaskScheduler>();
                // Every scheduler call, whatever its name, is treated as a timer request. The
                // first argument is the due time, and the last two are the callback and its state.
                // The returned timer lets the code under test cancel it through Dispose.
                scheduler.Answer = ( name, args ) =>
                {
                    var timer = new ScheduledTimer { When = args[0], Action = (Delegate) args[args.Length - 2], Data = args[args.Length - 1] };
                    Timers.Add( timer );
                    return timer;
                };
                var application = new Fake<IApplication>();
                // Every content area is reported as active.
                application.Answer = ( name, args ) => name == "GetIsInActiveContentArea" ? (object) true : null;
                Container.RegisterInstance( configuration.Object );
                Container.RegisterInstance( scheduler.Object );
                Container.RegisterInstance( application.Object );
                Container.RegisterInstance( RemoteControl.Object );
                Container.RegisterInstance( MessageLog.Object );
                Container.RegisterInstance( ErrorDistributor.Object );
            }

            /// <summary>
            /// Resolves a playable of type T and gives it an element named "m" plus idx, with media
            /// path "/m" plus idx. The element starts start seconds into its parent and lasts
            /// length seconds. For example, Media&lt;PicturePlayable&gt;(2, 30, 10) covers 30 s to
            /// 40 s of the parent's timeline.
            /// </summary>
            public T Media<T>( int idx, int start, int length ) where T : IPlayable
            {
                var playable = Container.Resolve<T>();
                playable.StoryboardElement = new StoryboardElement { Name = "m" + idx, Item = new PlaylistItem { Idx = idx, MediaFile = new MediaFile { Path = "/m" + idx } }, StartTimeSpan = TimeSpan.FromSeconds( start ), Duration = TimeSpan.FromSeconds( length ) };
                return playable;
            }

            public PlaylistPlayable Playlist( int idx, params IPlayable[] children )
            {
                var playlist = Container.Resolve<PlaylistPlayable>();
                // The children are passed as the element's Tag, and the tests expect the playlist
                // to adopt them, as ParentPlayable shows. The playlist itself lasts 60 seconds.
                playlist.StoryboardElement = new StoryboardElement { Name = "p" + idx, Item = new PlaylistItem { Idx = idx }, Tag = children.ToList(), Duration = TimeSpan.FromSeconds( 60 ) };
                return playlist;
            }

            /// <summary>Fires the live timers due within the given seconds from now, earliest first.</summary>
            public void Fire( double seconds )
            {
                // A DateTime due time is measured from now. A TimeSpan is used as it is, so a
                // relative timer counts from the moment Fire is called, not from when it was
                // scheduled.
                Func<ScheduledTimer, TimeSpan> due = t => t.When is DateTime ? (DateTime) t.When - DateTime.Now : (TimeSpan) t.When;
                // The list is copied before firing, so timers created by the fired actions are
                // left for a later Fire, even if already due. Past-due timers have a negative due
                // time and are included.
                foreach (var timer in Timers.Where( t => !t.Disposed && due( t ) <= TimeSpan.FromSeconds( seconds ) ).OrderBy( due ).ToList())
                {
                    // The timer is marked disposed before its action runs, so an action that
                    // reschedules or cancels never sees it as live.
                    timer.Disposed = true;
                    timer.Action.DynamicInvoke( timer.Data );
                }
            }
        }

        [Fact]
        public void PlaylistPreloadsPlaysPausesAndStopsItsChildrenOnTheirTimeline()
        {
            var player = new PlayerWithPlayables();
            var video = player.Media<VideoPlayable>( 1, 0, 10 );
            var picture = player.Media<PicturePlayable>( 2, 30, 10 );
            var playlist = player.Playlist( 9, video, picture );
            Assert.Same( playlist, video.ParentPlayable );

            // Play preloads the playlist and the child due at 0 s. The picture, due at 30 s, stays
            // unloaded.
            playlist.Play();
            Assert.Equal( PlayableStatus.Preloading, playlist.CurrentStatus );
            Assert.Equal( PlayableStatus.Preloading, video.CurrentStatus );
            Assert.Equal( PlayableStatus.Unloaded, picture.CurrentStatus );
            // Once the first child reports preloaded, the playlist turns to Playing.
            video.SetPreloaded();
            Assert.Equal( PlayableStatus.Playing, playlist.CurrentStatus );
            // After the timers of the first second have fired, the video reports preloaded again,
            // and only then is it expected to be Playing.
            player.Fire( 1 );
            video.SetPreloaded();
            Assert.Equal( PlayableStatus.Playing, video.CurrentStatus );

            // Within 25 s the video's end at 10 s has passed, and the picture's preload ahead of
            // its 30 s start has begun.
            player.Fire( 25 );
            Assert.Equal( PlayableStatus.Stopped, video.CurrentStatus );
            Assert.Equal( PlayableStatus.Preloading, picture.CurrentStatus );
            // By 35 s the picture's start at 30 s is due. It is now desired Playing but stays
            // preloading until SetPreloaded.
            player.Fire( 35 );
            Assert.Equal( PlayableStatus.Playing, picture.DesiredStatus );
            picture.SetPreloaded();
            Assert.Equal( PlayableStatus.Playing, picture.CurrentStatus );

            // Pause is expected to pause the playing child and cancel every pending timer.
            playlist.Pause();
            Assert.Equal( PlayableStatus.Paused, picture.CurrentStatus );
            Assert.All( player.Timers, t => Assert.True( t.Disposed ) );

            // Stop is expected to unload the playlist and all its children.
            playlist.Stop();
            Assert.Equal( PlayableStatus.Unloaded, playlist.CurrentStatus );
            Assert.Equal( PlayableStatus.Unloaded, picture.CurrentStatus );
        }

        [Fact]
        public void PlayChildByIdPlaysThatChildAloneAndPreviewShowsTheFirstSecond()
        {
            var player = new PlayerWithPlayables();
            var video = player.Media<VideoPlayable>( 1, 0, 10 );
            var picture = player.Media<PicturePlayable>( 2, 30, 10 );
            var playlist = player.Playlist( 9, video, picture );
            playlist.Play();
            video.SetPreloaded();

            // PlayChildById takes the child's item Idx. The video is stopped and the picture plays
            // alone.
            playlist.PlayChildById( 2 );
            Assert.Equal( PlayableStatus.Playing, playlist.CurrentStatus );
            Assert.Equal( PlayableStatus.Stopped, video.CurrentStatus );
            picture.SetPreloaded();
            Assert.Equal( PlayableStatus.Playing, picture.CurrentStatus );
            // The picture lasts 10 s, so its end timer falls within 11 s.
            player.Fire( 11 );
            Assert.Equal( PlayableStatus.Stopped, picture.CurrentStatus );

            // Preview is expected to hold the media at one second once it is preloaded.
            video.Preview();
            video.SetPreloaded();
            Assert.Equal( PlayableStatus.Previewing, video.CurrentStatus );
            Assert.Equal( TimeSpan.FromSeconds( 1 ), video.Position );
        }

        [Fact]
        public void CampaignsAreAutoScheduledAndTheirShowAndHideReachTheRemoteControl()
        {
            var player = new PlayerWithPlayables();
            var hours = LoadBroadcast().PlaylistItems[1];
            // Starting today with no pause means a slot begins right away.
            hours.StartCondition.DateTime = DateTime.Today;
            hours.StartCondition.PauseInDeciSeconds = null;
            // Item_Idx 4 is the value the message log entry is expected to quote as Id: "4".
            hours.Item_Idx = 4;
            var channel = hours.CampaignItem.Channels[0];
            var picture = player.Media<PicturePlayable>( 410, 0, 60 );
            var campaign = player.Container.Resolve<CampaignPlayable>();
            // The Data tag maps each channel of the campaign to the playable that plays it, here a
            // playlist holding one picture.
            campaign.StoryboardElement = new StoryboardElement
            {
                Name = "Hours", Item = hours, Duration = TimeSpan.FromSeconds( 60 ),
                Tag = new CampaignPlayable.Data { Campaign = hours.CampaignItem, ChannelMap = new Dictionary<Channel, IPlayable> { { channel, player.Playlist( 41, picture ) } } }
            };
            var broadcast = player.Playlist( 7, campaign );

            broadcast.Play();
            picture.SetPreloaded();
            Assert.Equal( PlayableStatus.Playing, campaign.CurrentStatus );
            // CampaignStart is expected to carry the playlist item's Idx, 71, and not the
            // campaign's Idx.
            Assert.Equal( new[] { "CampaignStart" }, player.RemoteControl.Calls.Select( c => c.Item1 ) );
            Assert.Equal( 71, player.RemoteControl.Calls[0].Item2[0] );
            // Exactly one message log call is expected. Its first argument is PLAYABLE_START and
            // its third is text quoting the Item_Idx set above.
            var popai = player.MessageLog.Calls.Single();
            Assert.Equal( LogMessageType.PLAYABLE_START, popai.Item2[0] );
            Assert.Contains( "Id: \"4\"", (string) popai.Item2[2] );

            // The slot ends: the campaign hides, and the next slot of the same campaign is scheduled at once.
            player.Fire( 61 );
            Assert.Equal( new[] { "CampaignStart", "CampaignEnd", "CampaignStart" }, player.RemoteControl.Calls.Select( c => c.Item1 ) );

            // Turning auto scheduling off stops the campaign and sends one last CampaignEnd.
            broadcast.AutoSchedule = false;
            Assert.Equal( PlayableStatus.Stopped, campaign.CurrentStatus );
            Assert.Equal( "CampaignEnd", player.RemoteControl.Calls.Last().Item1 );
        }

        [Fact]
        public void PlayableSettingsGoToXmlAndBackAndAPlayableTakesThemFromItsMediaFile()
        {
            var player = new PlayerWithPlayables();
            var exports = new PlayableExports();
            // MEF composes from just these four types. The Unity container is exported as a value
            // so that parts importing it can be created.
            var mef = new CompositionContainer( new TypeCatalog( typeof( VideoPlayable ), typeof( VideoPlayableSettings ), typeof( TickerTextPlayableSettings ), typeof( WebPagePlayableSettings ) ) );
            mef.ComposeExportedValue( player.Container );
            mef.ComposeParts( exports );
            // The video playable gives no file extensions: the metadata's default keeps its export.
            Assert.Equal( new[] { "Video" }, exports.AvailablePlayables.Select( e => e.Metadata.Name ) );
            // These are registered before the helper is resolved, so any of them it takes come
            // from here.
            player.Container.RegisterInstance<IPlayableFactory>( exports );
            player.Container.RegisterInstance( new Fake<IFileStreamProvider>().Object );
            player.Container.RegisterInstance( new Fake<IQuaraFenConfiguration>().Object );
            var helper = player.Container.Resolve<PlayableSettingsHelper>();

            // In the round trip the text survives, and the unset ScrollDirection comes back as
            // RightToLeft.
            string xml = helper.GetPlayableSettingsAsXml( new TickerTextPlayableSettings { Text = "Open at nine" } );
            var ticker = (TickerTextPlayableSettings) helper.GetPlayableSettingsFromXml( xml );
            Assert.Equal( "Open at nine", ticker.Text );
            Assert.Equal( ScrollDirection.RightToLeft, ticker.ScrollDirection );
            // Settings of a playable that isn't installed give none.
            Assert.Null( helper.GetPlayableSettingsFromXml( "<Settings><PlayableSettingsName>Flash</PlayableSettingsName></Settings>" ) );
            // Web page settings are expected to need a web browser; ticker settings are not.
            Assert.True( helper.DoesPlayableRequireWebBrowser( helper.GetPlayableSettingsAsXml( new WebPagePlayableSettings() ) ) );
            Assert.False( helper.DoesPlayableRequireWebBrowser( xml ) );

            var video = player.Container.Resolve<VideoPlayable>();
            var item = new PlaylistItem { MediaFile = new MediaFile { Path = "/sale.mp4" } };
            // The video settings are written onto the item first. The playable is expected to read
            // them back once it is given that item.
            helper.SetPlaylistItemSettingsFromPlayableSettings( item, new VideoPlayableSettings { FillBehavior = FillBehaviors.Fill } );
            video.StoryboardElement = new StoryboardElement { Item = item };
            Assert.Equal( FillBehaviors.Fill, ((VideoPlayableSettings) video.Settings).FillBehavior );
        }

        /// <summary>
        /// A loopback HTTP listener that serves fixed bodies by path. The path with its slashes
        /// trimmed picks the content type and bytes.
        /// </summary>
        class FeedServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url = "http://127.0.0.1:" + JsonRpcTests.FreePort() + "/";

            public FeedServer( Dictionary<string, Tuple<string, byte[]>> feeds )
            {
                listener.Prefixes.Add( Url );
                listener.Start();
                // The serving loop runs on a background thread until GetContext throws, for
                // example when Dispose closes the listener. Being a background thread, it does not
                // keep the process alive.
                new Thread( () =>
                {
                    try
                    {
                        while (true)
                        {
                            var context = listener.GetContext();
                            // An unknown path throws KeyNotFoundException, which ends the loop and
                            // with it the server thread.
                            var feed = feeds[context.Request.Url.AbsolutePath.Trim( '/' )];
                            context.Response.ContentType = feed.Item1;
                            context.Response.OutputStream.Write( feed.Item2, 0, feed.Item2.Length );
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                } ) { IsBackground = true }.Start();
            }

            public void Dispose() { listener.Close(); }
        }

        /// <summary>
        /// Returns the first text the provider reports: the content on success, or "error: "
        /// followed by the exception type name on failure. It waits up to ten seconds and fails the
        /// test on time-out.
        /// </summary>
        static string Fetch( IUnityContainer container, string url )
        {
            // As RssNewsPlayable does: a provider for the address, then its callbacks.
            var provider = container.Resolve<IRssRawProvider>( new ParameterOverride( "sourceUri", new Uri( url ) ) );
            var texts = new BlockingCollection<string>();
            provider.ContentUpdated += text => texts.Add( text );
            provider.ContentUpdateError += e => texts.Add( "error: " + e.GetType().Name );
            provider.BeginGetData();
            string result;
            Assert.True( texts.TryTake( out result, 10000 ) );
            return result;
        }

        [Fact]
        public void RssAndAtomFeedsAreFetchedFromAWebServerAndParsed()
        {
            var container = StartPlayer();
            // The RSS body is encoded as ISO-8859-1 and served as text/xml with no charset. The é
            // in the title therefore checks that the declared encoding is honoured.
            var rss = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><rss version=\"2.0\"><channel><title>Local news</title><link>http://news.example/</link><description>d</description>"
                + "<item><title>Caf\u00e9 opens</title><description>At nine</description></item><item><title>Rain</title><description>Later</description></item></channel></rss>";
            var atom = "<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\"><title>Offers</title><id>urn:o</id><updated>2030-01-01T00:00:00Z</updated>"
                + "<entry><title>Two for one</title><id>urn:o:1</id><updated>2030-01-01T00:00:00Z</updated><content type=\"text\">Only today</content></entry></feed>";
            var feeds = new Dictionary<string, Tuple<string, byte[]>>
            {
                { "rss", Tuple.Create( "text/xml", Encoding.GetEncoding( "iso-8859-1" ).GetBytes( rss ) ) },
                { "atom", Tuple.Create( "application/atom+xml; charset=utf-8", Encoding.UTF8.GetBytes( atom ) ) },
            };
            using (var server = new FeedServer( feeds ))
            {
                var parser = container.Resolve<IFeedParser>();
                var news = parser.GetFeed( Fetch( container, server.Url + "rss" ) ).Value;
                Assert.Equal( "Local news", news.Title );
                Assert.Equal( new[] { "Caf\u00e9 opens", "Rain" }, news.Items.Select( i => i.Title ) );
                Assert.Equal( "At nine", news.Items.First().Description );

                var offers = parser.GetFeed( Fetch( container, server.Url + "atom" ) ).Value;
                Assert.Equal( "Offers", offers.Title );
                Assert.Equal( "Only today", offers.Items.Single().Description );
            }
        }

        [Fact]
        public void RdfFeedFallsBackToTheRssParserAndAnUnreachableServerIsReported()
        {
            var container = StartPlayer();
            var rdf = "<?xml version=\"1.0\"?><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\">"
                + "<channel><title>Old style</title><link>http://old.example/</link><description>d</description></channel>"
                + "<item><title>First &amp;amp; best</title><link>http://old.example/1</link><description>x</description></item></rdf:RDF>";
            var parser = container.Resolve<IFeedParser>();
            // The RDF document is read by the RSS parser. The doubly escaped &amp;amp; is
            // XML-decoded to &amp; and is expected to come out as a plain &.
            var feed = parser.GetFeed( rdf ).Value;
            Assert.Equal( "Old style", feed.Title );
            Assert.Equal( "First & best", feed.Items.Single().Title );
            // An HTML page that is no feed gives null.
            Assert.Null( parser.GetFeed( "<html><body>no feed</body></html>" ) );

            // Nothing listens on a fresh free port, so the provider reports an error instead of
            // content.
            Assert.StartsWith( "error: ", Fetch( container, "http://127.0.0.1:" + JsonRpcTests.FreePort() + "/rss" ) );
        }

        [Fact]
        public void LoggerWritesThroughNLog()
        {
            var logger = StartPlayer().Resolve<ILogger>();
            var memory = new MemoryTarget { Layout = "${level}|${logger}|${message}" };
            var configuration = NLog.LogManager.Configuration;
            // Routes all loggers at Trace to a memory target and to the target named LogWatcher.
            // The same rule objects are removed at the end so later tests do not inherit them.
            var rules = new[] { new LoggingRule( "*", NLog.LogLevel.Trace, memory ), new LoggingRule( "*", NLog.LogLevel.Trace, configuration.FindTargetByName( "LogWatcher" ) ) };
            foreach (var rule in rules)
                configuration.LoggingRules.Add( rule );
            // Assigning the configuration again makes NLog apply the added rules.
            NLog.LogManager.Configuration = configuration;

            // The third argument becomes the logger name in the layout.
            logger.Log( LogLevel.Warning, "Broadcast is late", "Player" );
            logger.Log( LogLevel.StatusMessage, "New broadcast", "Player" );
            logger.LogWarn( "Unable to load broadcast.", new IOException( "disk gone" ), "Application" );
            Assert.Equal( "Warn|Player|Broadcast is late", memory.Logs[0] );
            // The assertions expect StatusMessage to map to Info and Warning to Warn.
            Assert.Equal( "Info|Player|New broadcast", memory.Logs[1] );
            // The exception message follows the text after a blank line.
            Assert.StartsWith( "Warn|Application|Unable to load broadcast.\n\ndisk gone", memory.Logs[2] );
            foreach (var rule in rules)
                NLog.LogManager.Configuration.LoggingRules.Remove( rule );
            // Existing loggers are reconfigured so that the removal of the rules takes effect.
            NLog.LogManager.ReconfigExistingLoggers();
        }

        [Fact]
        public void LogEntriesReachTheLogWatcherAtTheConfiguredAddress()
        {
            // A TCP address on a free port, handed to the player domain through its configuration
            // file.
            string address = "net.tcp://127.0.0.1:" + JsonRpcTests.FreePort() + "/PipeLogWatcherService";
            var watcher = new LogWatcher();
            // The host serves this one watcher instance, so every entry lands in its queue.
            using (var host = new ServiceHost( watcher ))
            {
                host.AddServiceEndpoint( typeof( ILogWatcherService ), new NetTcpBinding( SecurityMode.None ), address );
                host.Open();
                // The player runs in a new AppDomain whose configuration file carries
                // LogWatcherServiceAddress. The player there reads that address instead of the
                // test domain's.
                var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
                setup.ConfigurationFile = WriteTemp( "<configuration><appSettings><add key=\"LogWatcherServiceAddress\" value=\"" + address + "\" /></appSettings></configuration>" );
                var player = AppDomain.CreateDomain( "player", null, setup );
                // DoCallBack runs LogInPlayer inside the new domain, and the domain is unloaded
                // once the call returns.
                player.DoCallBack( LogInPlayer );
                AppDomain.Unload( player );

                LogEntry entry;
                // Other entries may arrive first, so entries are taken until the expected message
                // appears. Each take must succeed within ten seconds.
                do
                    Assert.True( watcher.Entries.TryTake( out entry, 10000 ) );
                while (entry.Message != "Broadcast is late");
                Assert.Equal( "Error", entry.Level );
                Assert.Equal( "Player", entry.Context );
            }
        }

        /// <summary>
        /// Static, so DoCallBack can run it in the other domain without carrying this test instance
        /// across.
        /// </summary>
        static void LogInPlayer()
        {
            var logger = StartPlayer().Resolve<ILogger>();
            var configuration = NLog.LogManager.Configuration;
            configuration.LoggingRules.Add( new LoggingRule( "*", NLog.LogLevel.Debug, configuration.FindTargetByName( "LogWatcher" ) ) );
            NLog.LogManager.Configuration = configuration;
            logger.Log( LogLevel.Error, "Broadcast is late", "Player" );
        }

        [Fact]
        public void ObjectPoolsReuseReleasedObjectsAndDestroyThemAtTheEnd()
        {
            var container = StartPlayer();
            var pools = container.Resolve<IObjectPoolManager>();
            // The container is expected to hand out a single pool manager.
            Assert.Same( pools, container.Resolve<IObjectPoolManager>() );
            var destroyed = new List<StringBuilder>();
            // The pool creates StringBuilders on demand and passes each one to the destroy action
            // when the manager is disposed.
            pools.RegisterObjectPool( () => new StringBuilder(), builder => destroyed.Add( builder ) );

            var first = pools.Resolve<StringBuilder>();
            var second = pools.Resolve<StringBuilder>();
            Assert.NotSame( first, second );
            pools.Release( first );
            // A released object is handed out again before a new one is made.
            Assert.Same( first, pools.Resolve<StringBuilder>() );

            // Resolving a type with no pool throws, and so does registering a second pool for
            // StringBuilder.
            Assert.Throws<InvalidOperationException>( () => pools.Resolve<Uri>() );
            Assert.Throws<InvalidOperationException>( () => pools.RegisterObjectPool( () => new StringBuilder() ) );
            pools.Dispose();
            // Both objects ever created are destroyed, although neither was released at the time
            // of disposal.
            Assert.Equal( 2, destroyed.Count );
        }

        [Fact]
        public void CommandsOfTheActiveContextRunThroughTheCommandDirectory()
        {
            var container = StartPlayer();
            var editor = container.Resolve<EditorViewModel>();
            var preview = container.Resolve<EditorViewModel>();
            // Attach registers the view model's Save command with the directory.
            editor.Attach();
            preview.Attach();
            var directory = container.Resolve<ICommandDirectory>();
            // GetCommand is expected to return a command that reaches the active context.
            // GetSingleCommand is expected to return editor's own instance.
            var save = directory.GetCommand( "Save" );
            Assert.Same( editor.Save, directory.GetSingleCommand( "Save" ) );

            // Activating editor makes it the current command context, and only its Save runs.
            editor.SetActivation( true );
            Assert.Same( editor, container.Resolve<ICommandContextManager>().CurrentCommandContext );
            save.Execute( null );
            Assert.Equal( 1, editor.Save.Executed );
            Assert.Equal( 0, preview.Save.Executed );

            // Activating preview deactivates editor's command, so the next Save reaches only
            // preview.
            preview.SetActivation( true );
            Assert.False( editor.Save.IsActive );
            save.Execute( null );
            Assert.Equal( 1, editor.Save.Executed );
            Assert.Equal( 1, preview.Save.Executed );

            // Once both view models detach, no Save command is left.
            editor.Detach();
            preview.Detach();
            Assert.Null( directory.GetCommand( "Save" ) );
        }
    }
}
