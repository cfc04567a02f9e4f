/*
 * Plays one broadcast playlist at a time and tracks whether the application is idle. Initialize
 * loads the playlist at the tracker's current path, then follows the tracker's path and
 * play-status events; each new playlist replaces the old one through PlayBroadcast. Campaign
 * visibility events, subscribed in the constructor, update the current campaign id and drive the
 * idle state, using a 10-second delay before going idle. A timed restart only sets a flag:
 * ApplicationStartHelper.ExitApplication is called at once if no broadcast is loaded, or else when
 * the next campaign becomes invisible. The query methods turn the playlist's child playables into
 * CampaignItem objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Unity;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Playable;
using Playlist = Dralevio.Longinus.Server.Components.QuaraFen.Playlist;
using Weekday = Dralevio.Longinus.Server.Components.QuaraFen.Weekday;

namespace QuaraFen.Player.Services.Player
{
    public class Player : IPlayer, IDisposable
    {
        private readonly IUnityContainer container;

        /// <summary>
        /// Defaults to true and is copied onto each newly created playlist playable, so the setting
        /// outlives broadcast changes.
        /// </summary>
        private bool autoSchedule = true;
        /// <summary>
        /// Null whenever no broadcast is loaded; PlayBroadcast is the only place that assigns or
        /// clears it.
        /// </summary>
        private IPlayable broadcastPlayable;
        private IBroadcastLoader broadcastLoader;
        private IPlayableFactory playableFactory;
        private IBroadcastChangeTracker broadcastChangeTracker;
        private ILogger logger;
        private IApplicationUsageTracker applicationUsageTracker;
        private IEventAggregator eventAggregator;
        private IQuaraFenPlayerConfiguration quaraFenPlayerConfiguration;
        private BroadcastDataLogger broadcastDataLogger;
        private Dispatcher Dispatcher;
        private DispatcherTimer setIdleTimer = new DispatcherTimer();
        private DispatcherTimer autoRestartTimer;
        /// <summary>
        /// Starts as true, so the first SetApplicationIdleState(true) does not report
        /// ApplicationIdle to the tracker, but the first SetApplicationIdleState(false) reports
        /// ApplicationIdleResumed.
        /// </summary>
        private bool isApplicationIdle = true;
        /// <summary>
        /// Once set by the restart timer, PlayBroadcast refuses to load any further playlist, and
        /// the next campaign that becomes invisible leads to ExitApplication.
        /// </summary>
        private bool shouldRestartAfterBroadcastEnd;
        /// <summary>
        /// Ensures that only the first successfully loaded playlist schedules the delayed idle
        /// state.
        /// </summary>
        private bool hasInitialized;

        /// <summary>
        /// Yields null both when nothing is loaded and when the factory returned a playable that is
        /// not a PlaylistPlayable.
        /// </summary>
        private PlaylistPlayable BroadcastPlayable
        {
            get { return broadcastPlayable as PlaylistPlayable; }
        }

        public Action<IPlayable, bool> OnCampaignVisibilityChanged { get; set; }
        public Action<IPlayable> OnNewBroadcast { get; set; }
        public Action OnBroadcastRemoved { get; set; }
        public Action<bool> OnIdleStateChanged { get; set; }

        public Player(IUnityContainer container, IBroadcastLoader broadcastLoader, IPlayableFactory playableFactory, IBroadcastChangeTracker broadcastChangeTracker, IEventAggregator eventAggregator, IApplicationUsageTracker applicationUsageTracker, ILogger logger, IQuaraFenPlayerConfiguration quaraFenPlayerConfiguration)
        {
            this.container = container;
            Dispatcher = container.Resolve<Dispatcher>();
            broadcastDataLogger = new BroadcastDataLogger(container as UnityContainer);

            this.logger = logger;
            this.broadcastLoader = broadcastLoader;
            this.playableFactory = playableFactory;
            this.eventAggregator = eventAggregator;
            this.applicationUsageTracker = applicationUsageTracker;
            this.broadcastChangeTracker = broadcastChangeTracker;
            this.quaraFenPlayerConfiguration = quaraFenPlayerConfiguration;

            setIdleTimer.Interval = TimeSpan.FromSeconds(10);
            setIdleTimer.Tick += setIdleTimer_Tick;

            autoRestartTimer = new DispatcherTimer();
            // The restart interval comes from configuration and is read once, here; later
            // configuration changes do not alter it.
            autoRestartTimer.Interval = TimeSpan.FromMinutes(quaraFenPlayerConfiguration.RestartIntervalInMinutes);
            autoRestartTimer.Tick += (s, e) =>
                {
                    if (!quaraFenPlayerConfiguration.AllowTimedRestarts)
                    {
                        // The timer keeps running on this path, so AllowTimedRestarts is checked
                        // again on every interval and may enable the restart later.
                        return;
                    }
                    shouldRestartAfterBroadcastEnd = true;
                    // Stopping the timer keeps the restart from being triggered a second time.
                    autoRestartTimer.Stop();

                    // if there is no broadcast, shutdown immediately
                    if (broadcastPlayable == null)
                    {
                        ApplicationStartHelper.ExitApplication(Dispatcher, 1);
                    }
                    // when shouldRestartAfterBroadcastEnd == true, OnCampaignVisibilityChangedEvent takes action,
                    // when broadcast has ended
                };
            autoRestartTimer.Start();

            // Subscribing in the constructor means visibility events are handled even before
            // Initialize is called.
            this.eventAggregator.GetEvent<CampaignVisibilityChangedEvent>().
                Subscribe(OnCampaignVisibilityChangedEvent);
        }

        private void OnBeforeRestartApplication()
        {
            applicationUsageTracker.ShuttingDown();
        }

        private void setIdleTimer_Tick(object sender, EventArgs e)
        {
            SetApplicationIdleState(true);
        }

        private void SetDelayedApplicationIdle()
        {
            setIdleTimer.Start();
        }

        /// <summary>
        /// The usage tracker is told only about real transitions, but OnIdleStateChanged fires on
        /// every call. Stopping setIdleTimer first ensures that a pending delayed idle cannot
        /// override a later resume.
        /// </summary>
        private void SetApplicationIdleState(bool isIdle)
        {
            setIdleTimer.Stop();
            if (!isIdle)
            {
                if (isApplicationIdle)
                {
                    isApplicationIdle = false;
                    applicationUsageTracker.ApplicationIdleResumed();
                }
                if (OnIdleStateChanged != null)
                {
                    OnIdleStateChanged(false);
                }
            }
            else
            {
                if (!isApplicationIdle)
                {
                    isApplicationIdle = true;
                    applicationUsageTracker.ApplicationIdle();
                }
                if (OnIdleStateChanged != null)
                {
                    OnIdleStateChanged(true);
                }
            }
        }


        public void OnCampaignVisibilityChangedEvent(CampaignVisibilityChangedEventArgument arg)
        {
            // The id is 0 whenever the campaign reported by the event becomes invisible.
            CurrentlyPlayingCampaignId = arg.IsVisible ? arg.Campaign.PlaylistItem.Idx  : 0;

            // campaign ends and auto restart is active (or was triggered)
            if (!arg.IsVisible && shouldRestartAfterBroadcastEnd)
            {
                // Passing an empty path stops and drops the current broadcast, raises
                // OnBroadcastRemoved and marks the application idle before ExitApplication is
                // called.
                PlayBroadcast(string.Empty);
                ApplicationStartHelper.ExitApplication(Dispatcher, 1);
            }

            // if campaign is not visible at the moment, set application idle
            if (!arg.IsVisible)
            {
                // Idle is only set 10 seconds later. If another campaign becomes visible first,
                // SetApplicationIdleState(false) stops the timer, so short gaps between campaigns
                // never count as idle.
                SetDelayedApplicationIdle();
            }
            // campaign visible, app must be working
            else
            {
                SetApplicationIdleState(false);
            }

            if (OnCampaignVisibilityChanged != null)
            {
                OnCampaignVisibilityChanged(arg.Campaign, arg.IsVisible);
            }
        }

        private void OnBroadcastPathChanged()
        {
            PlayBroadcast(broadcastChangeTracker.CurrentBroadcastXmlFilePath);
        }

        /// <summary>
        /// A Play request with no broadcast loaded changes nothing. A stop request marks the
        /// application idle even when no broadcast is loaded.
        /// </summary>
        private void OnBroadcastPlayStatusChanged(BroadcastPlayStatus status)
        {
            // play requested
            if (status == BroadcastPlayStatus.Play)
            {
                if (broadcastPlayable != null)
                {
                    SetApplicationIdleState(false);
                    broadcastPlayable.Play();
                    applicationUsageTracker.ApplicationIdleResumed();
                }
            }
            else
            {
                SetApplicationIdleState(true);
                if (broadcastPlayable != null)
                {
                    broadcastPlayable.Stop();
                    applicationUsageTracker.ApplicationIdle();
                }
            }
        }

        /// <summary>
        /// The current broadcast is always stopped and removed first, so a failed or skipped load
        /// leaves no broadcast at all rather than keeping the old one.
        /// </summary>
        private void PlayBroadcast(string broadcastPath)
        {
            if (broadcastPlayable != null)
            {
                broadcastPlayable.Stop();
            }
            if (broadcastPlayable != null)
            {
                broadcastPlayable = null;
                if (OnBroadcastRemoved != null)
                {
                    OnBroadcastRemoved();
                }
            }
            // An empty or null path means "no broadcast": the player is left empty and marked idle
            // immediately.
            if (string.IsNullOrEmpty(broadcastPath))
            {
                SetApplicationIdleState(true);
                return;
            }

            // Has been loaded just before the Dispose() call
            if (shouldRestartAfterBroadcastEnd)
            {
                return;
            }

            logger.Log(LogLevel.Info, "Start broadcast: " + broadcastPath, "Application");

            // A null result from the loader ends the call with the player empty; nothing is logged
            // or raised.
            Playlist playList = broadcastLoader.Load(broadcastPath);
            if (playList == null)
            {
                return;
            }

            // when the broadcast changes and neither api call happened
            // the broadcast on file is live playing
            if (!hasInitialized)
            {
                SetDelayedApplicationIdle();
                hasInitialized = true;
            }

            // Logs are written before the playable is created, so each loaded playlist is logged
            // even if no one listens to OnNewBroadcast.
            broadcastDataLogger.CreateLogs(playList);

            broadcastPlayable = playableFactory.Create(playList, TimeSpan.Zero);
            BroadcastPlayable.AutoSchedule = autoSchedule;
            if (OnNewBroadcast != null)
            {
                OnNewBroadcast(broadcastPlayable);
            }
            // Playback only starts when the tracker currently says Play; otherwise the new
            // broadcast waits for the next BroadcastPlayStatusChanged event.
            if (broadcastChangeTracker.BroadcastPlayStatus == BroadcastPlayStatus.Play)
            {
                broadcastPlayable.Play();
            }
        }

        public bool AutoSchedule
        {
            get
            {
                return autoSchedule;
            }
            set
            {
                // The stored value is kept even with no broadcast loaded and is applied to the
                // next one PlayBroadcast creates.
                autoSchedule = value;
                if (BroadcastPlayable != null)
                {
                    BroadcastPlayable.AutoSchedule = autoSchedule;
                }
            }
        }

        public CampaignItem GetCampaignItemById(int id)
        {
            if (BroadcastPlayable == null)
            {
                return null;
            }

            // The result is null when no child has that Idx or when the match is not a
            // CampaignPlayable.
            CampaignPlayable campaign = BroadcastPlayable.ChildPlayables.FirstOrDefault(c => c.PlaylistItem.Idx == id)
                                        as CampaignPlayable;

            return CreateCampaignItemFromPlayable(campaign);
        }

        /// <summary>
        /// The priority argument is a 1-based rank, not a Priority value. For example, with
        /// children whose Priority values are 5, 2 and 9, an argument of 1 becomes index 0 and
        /// returns the child with Priority 2. Arguments below 1 or above the child count return
        /// null.
        /// </summary>
        public CampaignItem GetCampaignItemByPriority(int priority)
        {
            priority -= 1;
            if (BroadcastPlayable == null || priority < 0)
            {
                return null;
            }
            if (priority >= BroadcastPlayable.ChildPlayables.Count)
            {
                return null;
            }
            // OrderBy is a stable sort, so children with equal Priority keep their playlist order.
            List<IPlayable> sortedList = BroadcastPlayable.ChildPlayables.OrderBy(c => c.PlaylistItem.Priority).ToList();
            return CreateCampaignItemFromPlayable(sortedList[priority] as CampaignPlayable);
        }

        public CampaignItem[] GetCampaignItemsByName(string name)
        {
            if (BroadcastPlayable == null)
            {
                return new CampaignItem[] {};
            }

            // The name match uses the invariant culture and ignores case. Each child is cast
            // directly to CampaignPlayable here, unlike the "as" cast in the single-item lookups.
            return BroadcastPlayable.ChildPlayables.
                        Where(c => ((CampaignPlayable)c).CampaignData.Campaign.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase)).
                        Select(c => CreateCampaignItemFromPlayable((CampaignPlayable) c)).ToArray();
        }

        public CampaignItem[] GetCampaignItems()
        {
            if (BroadcastPlayable == null)
            {
                return new CampaignItem[] {};
            }

            return BroadcastPlayable.ChildPlayables.
                        Select(c => CreateCampaignItemFromPlayable((CampaignPlayable) c)).ToArray();
        }

        /// <summary>
        /// Returns null for a null campaign so that the lookup methods can pass failed matches
        /// straight through.
        /// </summary>
        private static CampaignItem CreateCampaignItemFromPlayable(CampaignPlayable campaign)
        {
            if (campaign == null)
            {
                return null;
            }

            // if property is not set, the playlist was broadcasted until a later date
            Boolean isScriptControlled = campaign.CampaignData.EndCondition.DateTime.HasValue
                                             ? campaign.CampaignData.EndCondition.DateTime.Value < DateTime.Now
                                             : false;

            // A campaign with no start weekdays is never treated as script controlled, whatever
            // its end date is.
            if (campaign.CampaignData.StartCondition.Weekday == Weekday.None)
            {
                isScriptControlled = false;
            }

            // Weekdays are numbered from Monday = 0 to Sunday = 6. For example, a start condition
            // of Monday | Friday gives the list [0, 4].
            ComArrayList allowedWeekDays = new ComArrayList();
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Monday) != 0)
            {
                allowedWeekDays.Add(0);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Tuesday) != 0)
            {
                allowedWeekDays.Add(1);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Wednesday) != 0)
            {
                allowedWeekDays.Add(2);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Thursday) != 0)
            {
                allowedWeekDays.Add(3);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Friday) != 0)
            {
                allowedWeekDays.Add(4);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Saturday) != 0)
            {
                allowedWeekDays.Add(5);
            }
            if ((campaign.CampaignData.StartCondition.Weekday & Weekday.Sunday) != 0)
            {
                allowedWeekDays.Add(6);
            }


            // A missing start time of day becomes 0 seconds, and a missing end time becomes 86399
            // seconds (23:59:59), so the default window spans the whole day.
            return new CampaignItem
                                    {
                                        Id = campaign.PlaylistItem.Idx,
                                        Name = campaign.CampaignData.Campaign.Name,
                                        DurationInSeconds = (float) campaign.Duration.TotalSeconds,
                                        Priority = campaign.PlaylistItem.Priority,
                                        StartTimeOfDayInSeconds = campaign.CampaignData.StartCondition.TimeOfDay.HasValue ? campaign.CampaignData.StartCondition.TimeOfDay.Value: 0,
                                        EndTimeOfDayInSeconds = campaign.CampaignData.EndCondition.TimeOfDay.HasValue ? campaign.CampaignData.EndCondition.TimeOfDay.Value : (float)new TimeSpan(23, 59, 59).TotalSeconds,
                                        IsScriptControlled = isScriptControlled,
                                        AllowedWeekdays = allowedWeekDays,
                                        Width = campaign.Width,
                                        Height = campaign.Height
                                    };
        }

        public void Stop()
        {
            if (broadcastPlayable != null)
            {
                broadcastPlayable.Stop();
            }
        }

        /// <summary>
        /// The id is matched against the playlist's children by PlayChildById; the call does
        /// nothing when no playlist broadcast is loaded.
        /// </summary>
        public void Play(int campaignItemId)
        {
            if (BroadcastPlayable != null)
            {
                BroadcastPlayable.PlayChildById(campaignItemId);
            }
        }

        public void Play()
        {
            if (broadcastPlayable != null)
            {
                broadcastPlayable.Play();
            }
        }

        /// <summary>
        /// Call this once. Loading the current path before subscribing means the first playlist
        /// does not depend on a change event, and a second call would subscribe the handlers twice.
        /// </summary>
        public void Initialize()
        {
            PlayBroadcast(broadcastChangeTracker.CurrentBroadcastXmlFilePath);
            broadcastChangeTracker.BroadcastPathChanged += OnBroadcastPathChanged;
            broadcastChangeTracker.BroadcastPlayStatusChanged += OnBroadcastPlayStatusChanged;
        }

        public bool HasBroadcast
        {
            get { return broadcastPlayable != null; }
        }

        /// <summary>
        /// Updated by OnCampaignVisibilityChangedEvent; 0 means no campaign is currently reported
        /// visible.
        /// </summary>
        public int CurrentlyPlayingCampaignId { get; set; }

        /// <summary>
        /// Raises OnBroadcastRemoved only when a broadcast is loaded and a handler is set;
        /// broadcastPlayable itself is left in place.
        /// </summary>
        public void Dispose()
        {
            if (broadcastPlayable != null
                && OnBroadcastRemoved != null)
            {
                OnBroadcastRemoved();
            }
        }
    }
}
