/*
 * Runs a container playable's child playables on a schedule. When its own status changes to
 * preloading, playing, paused or stopped, it preloads, starts, pauses or stops the children, and
 * while playing it books each child's preload, play and stop with the injected dispatch scheduler.
 * Each booking returns an IDisposable that is kept per child in playableDisposables, and every
 * restart, pause or stop disposes all of them before anything new is booked. Children are timed
 * against the parent's timeline position or, when any child is a CampaignPlayable, against
 * wall-clock campaign times. The parent reports itself preloaded once no child is still
 * preloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Unity;
using Microsoft.Practices.Unity.Utility;
using QuaraFen.Player.Contracts.Desktop;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared.Extensions;

namespace QuaraFen.Shared.Playable {
    public abstract class SchedulingPlayableBase : PlayableBase {
        #region Variables
        /// <summary>
        /// Children are preloaded this many seconds before they are due; a child due in 25 s gets
        /// its preload booked at 15 s, while one due in 4 s is preloaded at once.
        /// </summary>
        private const Double preloadTimeInSeconds = 10.0;
        /// <summary>
        /// Tolerance for treating a following child as joined to the current one in a transition: a
        /// child starting up to 0.1 s after the current one ends still counts.
        /// </summary>
        private const Double transitionSnapDurationInSeconds = 0.1;

        /// <summary>
        /// Scheduler tokens per child; access is guarded by locking this dictionary, and
        /// AddDisposable leaves that lock to its caller.
        /// </summary>
        protected Dictionary<IPlayable, List<IDisposable>> playableDisposables;
        protected IDispatchTaskScheduler scheduler;
        protected Action<IPlayable> onPreloaded;

        /// <summary>
        /// Stays false until the first preloading pass over the children has finished, so
        /// CheckPreloadState does nothing before and during that pass.
        /// </summary>
        private Boolean allowPreloadStateCheck;
        public virtual Boolean AutoSchedule { get { return allowAutoScheduleAfterChildPlayableStop; } set { allowAutoScheduleAfterChildPlayableStop = value; } }
        /// <summary>
        /// When true, a campaign child stopping triggers StartInternal from zero so the next
        /// campaign gets scheduled.
        /// </summary>
        protected Boolean allowAutoScheduleAfterChildPlayableStop = true;
        #endregion

        #region Constructor
        public SchedulingPlayableBase(IUnityContainer container, IDispatchTaskScheduler scheduler)
            : base(container) {
            this.scheduler = scheduler;
            if (this.scheduler == null) {
                throw new ArgumentNullException("scheduler");
            }

            playableDisposables = new Dictionary<IPlayable, List<IDisposable>>();
            // Every own status change is routed through OnStatusChanged to the matching handler.
            base.StatusChanged += OnStatusChanged;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only acts while this playable is Preloading, and calls SetPreloaded once no child is
        /// still Preloading; it runs after each own status change and on each child status change,
        /// so the last child to finish preloading releases the parent.
        /// </summary>
        protected void CheckPreloadState() {
            if (!allowPreloadStateCheck) {
                return;
            }

            if (CurrentStatus == PlayableStatus.Preloading) {
                if (ChildPlayables.Any(i => i.CurrentStatus == PlayableStatus.Preloading)) {
                    return;
                }

                SetPreloaded();
            }
        }

        private void OnStatusChanged(PlayableStatus oldStatus, PlayableStatus newStatus) {
            if (newStatus == PlayableStatus.Preloading) {
                PreloadingInternal();
            } else if (newStatus == PlayableStatus.Playing) {
                // A status change always starts unpaused; the Position setter is the path that
                // reschedules in a paused state.
                PlayingInternal(false);
            } else if (newStatus == PlayableStatus.Stopped) {
                StoppedInternal();
            } else if (newStatus == PlayableStatus.Paused) {
                PausedInternal();
            }

            CheckPreloadState();
        }

        /// <summary>
        /// Preloads only the children that matter from the current position: a child already over,
        /// one starting more than preloadTimeInSeconds ahead, or one already asked for a status
        /// other than Stopped is skipped. At position 30 s, a child at 35 s lasting 20 s (start 5
        /// s, end 25 s) is preloaded, while one at 50 s (start 20 s) is left for the scheduler.
        /// </summary>
        protected virtual void PreloadingInternal() {
            TimeSpan currentPosition = Position;
            CurrentStatus = PlayableStatus.Preloading;

            if (ChildPlayables.Count == 0 || PlaylistItem == null) {
                // Nothing to preload, that sucks! Or we don't know anything about how much to preload.
                SetPreloaded();
                return;
            }

            // Child status changes during the loop would otherwise run CheckPreloadState and could
            // report the parent preloaded when an early child finishes before later ones have been
            // asked to preload.
            allowPreloadStateCheck = false;
            foreach (IPlayable playable in ChildPlayables) {
                TimeSpan startTime = playable.StartTimeSpan - currentPosition;
                TimeSpan endTime = playable.StartTimeSpan + playable.Duration - currentPosition;

                if (endTime <= TimeSpan.Zero) {
                    continue;
                }

                // Plenty of time to preload later, might happen for campaigns
                if (startTime - TimeSpan.FromSeconds(preloadTimeInSeconds) > TimeSpan.Zero) {
                    continue;
                }

                if (playable.DesiredStatus != PlayableStatus.Stopped) {
                    continue;
                }

                playable.Preload();
            }
            allowPreloadStateCheck = true;
            // Needed because children may have finished, or never begun, preloading while checks
            // were off.
            CheckPreloadState();
        }

        protected virtual void PlayingInternal(bool isPaused) {
            StartInternal(position, isPaused);
        }

        private void StoppedInternal() {
            // Bookings go first so no pending preload or play restarts a child after it has been
            // stopped.
            RemoveTimers();
            // ToArray, because underlying list may be modified by the playable stop
            foreach (var playable in ChildPlayables.Where(p => p.DesiredStatus != PlayableStatus.Stopped).ToArray()) {
                playable.Stop();
            }
        }

        private void PausedInternal() {
            // Only children asked for some status are paused; bookings are dropped afterwards so
            // nothing starts while paused.
            foreach (var playable in ChildPlayables.Where(p => p.DesiredStatus != PlayableStatus.Stopped).ToArray()) {
                playable.Pause();
            }
            RemoveTimers();
        }
        #endregion

        #region Properties
        public override TimeSpan Position {
            get {
                return base.Position;
            }
            set {
                // Outside Playing, Paused and Broadcanceling the value is only stored; inside them
                // the whole schedule is rebuilt from the new position, paused for Paused and
                // Broadcanceling.
                if (DesiredStatus != PlayableStatus.Playing && DesiredStatus != PlayableStatus.Paused && DesiredStatus != PlayableStatus.Broadcanceling) {
                    base.Position = value;
                    return;
                }

                bool isPaused = DesiredStatus == PlayableStatus.Paused || DesiredStatus == PlayableStatus.Broadcanceling;
                StartInternal(value, isPaused);
                if (PositionChanged != null) PositionChanged(value);
            }
        }

        public override Double Volume {
            set {
                base.Volume = value;

                if (ChildPlayables == null)
                    return;

                // Each child gets the same volume as the parent.
                foreach (IPlayable player in ChildPlayables) {
                    player.Volume = value;
                }
            }
        }

        public override StoryboardElement StoryboardElement {
            get {
                return base.StoryboardElement;
            }
            set {
                base.StoryboardElement = value;

                // Each child gets a status handler that reruns the parent's preload check and gets
                // this playable as its parent; the cast needs every child to derive from
                // PlayableBase, and handlers are added again on each assignment.
                foreach (IPlayable childPlayable in ChildPlayables) {
                    childPlayable.StatusChanged += (oldState, newState) => CheckPreloadState();
                    ((PlayableBase)childPlayable).ParentPlayable = this;
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposes every booked token for all children and empties the map; run before each
        /// reschedule, stop and pause.
        /// </summary>
        protected void RemoveTimers() {
            lock (playableDisposables) {
                foreach (var pair in playableDisposables) {
                    foreach (var disposable in pair.Value) {
                        disposable.Dispose();
                    }
                }
                playableDisposables.Clear();
            }
        }

        /// <summary>
        /// Same for one child; a child with no bookings is ignored.
        /// </summary>
        protected internal void RemoveTimers(IPlayable playable) {
            lock (playableDisposables) {
                if (!playableDisposables.TryGetValue(playable, out List<IDisposable> disposables)) {
                    return;
                }
                foreach (var disposable in disposables) {
                    disposable.Dispose();
                }
                playableDisposables.Remove(playable);
            }
        }

        /// <summary>
        /// Records the UTC start time and position, drops all bookings, then books children on the
        /// timeline or, if any child is a CampaignPlayable, by local wall-clock time. The lock is
        /// held while booking because AddDisposable takes none; ScheduleCampaignStop can call back
        /// in here on the same thread, which the Monitor lock allows.
        /// </summary>
        private void StartInternal(TimeSpan positionSnapShot, Boolean isPaused) {
            startedAtTime = DateTime.UtcNow;
            startedAtPosition = positionSnapShot;
            position = positionSnapShot;
            RemoveTimers();

            var containsCampaigns = ChildPlayables.Any(c => c is CampaignPlayable);

            lock (playableDisposables) {
                // Scheduling everything!
                if (!containsCampaigns) {
                    Schedule(positionSnapShot, isPaused);
                } else {
                    ScheduleCampaigns(DateTime.Now, isPaused);
                }

                CheckPreloadState();
            }
        }

        // Calculates the start and end times based on the previous text, fading together elements
        private void CalcScheduleTimes(TimeSpan positionSnapShot, IPlayable playable, out TimeSpan startTime, out TimeSpan endTime, out TimeSpan preloadStartTime) {
            // Times are relative to positionSnapShot, so a negative start means already due and a
            // negative end means already over; snapshot 25 s and a child at 20 s lasting 10 s give
            // start -5 s, end 5 s, preload -15 s.
            startTime = playable.StartTimeSpan - positionSnapShot;
            endTime = playable.StartTimeSpan + playable.Duration - positionSnapShot;
            preloadStartTime = startTime - TimeSpan.FromSeconds(preloadTimeInSeconds);

            if (playable.PlaylistItem != null && playable.PlaylistItem.MediaFile != null && playable.CanParticipateInTransition &&
                playable.PlaylistItem.MediaFile.TransitionDuration > 0.0 && !String.IsNullOrEmpty(playable.PlaylistItem.MediaFile.TransitionEffect)) {
                // We need to tune the scheduler, because the playable will otherwise first start to preload and play the next during the transition!
                IPlayable nextTransitioningPlayable = ChildPlayables.FirstOrDefault(p => p.StartTimeSpan > playable.StartTimeSpan
                    && p.StartTimeSpan - TimeSpan.FromSeconds(transitionSnapDurationInSeconds) <= playable.StartTimeSpan + playable.Duration);
                // The first child in list order that starts after this one and no later than 0.1 s
                // past its end keeps this one running for the transition duration past that
                // child's start. With snapshot 0, A at 0 s lasting 10 s with a 2 s transition and
                // B at 10.05 s, 10.05 - 0.1 ≤ 10, so A's end becomes 12.05 s instead of 10 s.
                if (nextTransitioningPlayable != null) {
                    endTime = nextTransitioningPlayable.StartTimeSpan - positionSnapShot + TimeSpan.FromSeconds(playable.PlaylistItem.MediaFile.TransitionDuration);
                }
            }
        }

        private void Schedule(TimeSpan positionSnapShot, Boolean isPaused) {
            // Each child's times use baseTime - UtcNow, which is positionSnapShot minus the time
            // spent since this line.
            DateTime baseTime = DateTime.UtcNow + positionSnapShot;

            foreach (IPlayable playable in ChildPlayables) {
                if (isPaused) {
                    // Paused children are placed statically: snapshot 25 s and a child at 20 s
                    // lasting 10 s give 5 s, so it is paused there; a child at 40 s gives -15 s
                    // and is stopped.
                    TimeSpan position = positionSnapShot - playable.StartTimeSpan;
                    // Playable is not visible @ playPosition, so stop it!
                    if (position < TimeSpan.Zero || position >= playable.Duration) {
                        playable.Stop();
                    }
                    else {
                        playable.Pause();
                        playable.Position = position;
                    }
                } else {
                    ScheduleGenericPlayable(playable, baseTime);
                }
            }
        }

        private void ScheduleGenericPlayable(IPlayable playable, DateTime baseTime) {
            CalcScheduleTimes(baseTime - DateTime.UtcNow, playable, out TimeSpan startTime, out TimeSpan endTime, out TimeSpan preloadStartTime);

            // Going to run a animation on the playing content, so lets stop it first.
            if (playable.CurrentStatus != PlayableStatus.Stopped && startTime > TimeSpan.Zero) {
                if (playable.CurrentStatus == PlayableStatus.Preloading || playable.CurrentStatus == PlayableStatus.Buffering) {
                    playable.DesiredStatus = PlayableStatus.Buffering;
                } else {
                    playable.Stop();
                }
            }

            // Taken after the reset above, so a child stopped there also counts as stopped and
            // gets a preload booked.
            bool isStopped = playable.CurrentStatus == PlayableStatus.Stopped;
            // ScheduleStop returns false when the end is already past, and then nothing else is
            // booked for the child.
            if (ScheduleStop(playable, endTime)) {
                // Preload is only booked for a future start; a child already due is simply played
                // by SchedulePlay.
                if (preloadStartTime < startTime && startTime > TimeSpan.Zero) {
                    if (isStopped) {
                        // Buffering things can lead to cpu problems with videos, so lets try to avoid it.
                        SchedulePreload(playable, preloadStartTime, baseTime - DateTime.UtcNow);
                    }
                }

                SchedulePlay(playable, startTime, baseTime - DateTime.UtcNow);
            }
        }

        private void AddDisposable(IPlayable playable, IDisposable disposable) {
            // The child's list is created on first use.
            if (!playableDisposables.TryGetValue(playable, out List<IDisposable> disposables)) {
                disposables = new List<IDisposable>();
                playableDisposables.Add(playable, disposables);
            }
            disposables.Add(disposable);
        }

        protected void SchedulePreload(IPlayable playable, TimeSpan preloadTime, TimeSpan positionSnapShot) {
            // A non-positive delay means the preload point has passed, so the child preloads at
            // once.
            if (preloadTime <= TimeSpan.Zero) {
                playable.Preload();
                return;
            }

            AddDisposable(playable, scheduler.Schedule(preloadTime, p => p.Preload(), playable));
        }

        protected void SchedulePlay(IPlayable playable, TimeSpan startTime, TimeSpan positionSnapShot) {
            // Already due: the child is seeked to how far positionSnapShot is into it, clamped at
            // zero, then played; snapshot 25 s and child start 20 s give 5 s.
            if (startTime <= TimeSpan.Zero) {
                TimeSpan newPosition = positionSnapShot - playable.StartTimeSpan;
                newPosition = newPosition < TimeSpan.Zero ? TimeSpan.Zero : newPosition;
                playable.Position = newPosition;
                playable.Play();
                return;
            }

            AddDisposable(playable, scheduler.Schedule(startTime, p => {
                // When the booking fires, the offset comes from the parent's Position at that
                // moment rather than from the snapshot.
                TimeSpan newPosition = Position - p.StartTimeSpan;
                newPosition = newPosition < TimeSpan.Zero ? TimeSpan.Zero : newPosition;
                p.Position = newPosition;
                p.Play();
            }, playable));
        }

        protected Boolean ScheduleStop(IPlayable playable, TimeSpan endTime) {
            // A past end stops the child now and returns false so callers book nothing else for
            // it.
            if (endTime <= TimeSpan.Zero) {
                playable.Stop();
                return false;
            }

            AddDisposable(playable, scheduler.Schedule(endTime, p => {
                p.Stop();
            }, playable));
            return true;
        }

        private Boolean GenerateCampaignSchedulingTimes(DateTime baseTime, ref DateTime campaignPreloadTime, ref DateTime campaignStartTime, ref DateTime campaignEndTime, ref IPlayable playable) {
            // The query is deferred, so each Any, GroupBy and FirstOrDefault below reruns the
            // filters and GenerateCampaignScheduleTaskInfo; every child that passes the filters is
            // cast to CampaignPlayable, and campaigns whose lookup returns null are dropped.
            var applicableCampaigns = ChildPlayables.Where(c => !c.PlaylistItem.ScriptControlled)
                .Where(pli => container.Resolve<IApplication>().GetIsInActiveContentArea(pli.PlaylistItem.GetContentArea())).Select(c => new Pair<CampaignScheduleTaskInfo, CampaignPlayable>(GenerateCampaignScheduleTaskInfo((CampaignPlayable)c, baseTime),
                    (CampaignPlayable)c)).Where(i => i.First != null);

            if (!applicableCampaigns.Any()) {
                return false;
            }

            // Find closest campaign from applicable campaigns!
            var startInfo = applicableCampaigns.GroupBy(i => i.First.StartTime).OrderBy(g => g.Key).Select(g => g.OrderBy(i => i.First.Priority)).Select(o => o.First()).First();

            ExtractCampaignScheduleTimes(ref campaignPreloadTime, ref campaignStartTime, ref campaignEndTime, ref playable, startInfo);

            // Check if there is a higher priority campaign that starts earlier than the end of current one, cut off the end of current one then.
            var stop = applicableCampaigns.FirstOrDefault(i => i.First.StartTime > startInfo.First.StartTime && i.First.Priority < startInfo.First.Priority);
            if (stop != null && stop.First.StartTime <= campaignEndTime) {
                campaignEndTime = stop.First.StartTime;

                if (campaignEndTime <= baseTime) {
                    ExtractCampaignScheduleTimes(ref campaignPreloadTime, ref campaignStartTime, ref campaignEndTime, ref playable, stop);
                }
            }

            return true;
        }

        private static void ExtractCampaignScheduleTimes(ref DateTime campaignPreloadTime, ref DateTime campaignStartTime, ref DateTime campaignEndTime, ref IPlayable playable, Pair<CampaignScheduleTaskInfo, CampaignPlayable> startInfo) {
            playable = startInfo.Second;
            campaignStartTime = startInfo.First.StartTime;
            campaignEndTime = startInfo.First.EndTime;
            // The preload point lies preloadTimeInSeconds before the campaign start.
            campaignPreloadTime = campaignStartTime - TimeSpan.FromSeconds(preloadTimeInSeconds);
        }

        private void ScheduleCampaigns(DateTime baseTime, Boolean isPaused) {
            DateTime campaignPreloadTime = baseTime;
            DateTime campaignStartTime = baseTime;
            DateTime campaignEndTime = baseTime;
            IPlayable playable = null;

            // While paused no campaign booking is made at all.
            if (isPaused) {
                return;
            }

            if (!GenerateCampaignSchedulingTimes(baseTime, ref campaignPreloadTime, ref campaignStartTime, ref campaignEndTime, ref playable)) {
                // With no applicable campaign, nothing is booked and BroadcastFinishedEvent is
                // published.
                logger.Log(LogLevel.Warning, "No campaigns to play.", "Application");
                container.Resolve<IEventAggregator>().GetEvent<BroadcastFinishedEvent>().Publish(new BroadcastFinishedEventArgument());
                return;
            }

            logger.Log(LogLevel.Warning, string.Format("Scheduled campaign, next preload: {0} next play: {1} next stop: {2}", campaignPreloadTime, campaignStartTime, campaignEndTime), "Application");

            // Stop is booked first; false means the end had already passed and was handled there,
            // so no preload or play follows.
            if (!ScheduleCampaignStop(playable, campaignEndTime, baseTime)) {
                return;
            }

            ScheduleCampaignPreload(playable, campaignPreloadTime, baseTime);
            ScheduleCampaignPlay(playable, campaignStartTime, baseTime);
        }

        private CampaignScheduleTaskInfo GenerateCampaignScheduleTaskInfo(CampaignPlayable campaignPlayable, DateTime dateTime) {
            // Looks up the next task result from dateTime using the campaign's storyboard item; a
            // null result excludes the campaign.
            Task task = Task.FromPlaylistItem(campaignPlayable.StoryboardElement.Item);
            return task.GetTaskResult(dateTime, Task.SearchDirection.Next);
        }

        protected void ScheduleCampaignPreload(IPlayable playable, DateTime preloadTime, DateTime baseTime) {
            // Works on absolute times: at or before baseTime the child preloads now, otherwise the
            // booking is made for the preloadTime moment.
            if (preloadTime <= baseTime) {
                playable.Preload();
                return;
            }

            AddDisposable(playable, scheduler.Schedule(preloadTime, p => {
                p.Preload();
            }, playable));
        }

        protected void ScheduleCampaignPlay(IPlayable playable, DateTime startTime, DateTime baseTime) {
            TimeSpan startTimeLaterThanBaseTime;

            startTimeLaterThanBaseTime = startTime - baseTime;
            // Already started: play, then seek; subtracting the negative lateness adds it, so with
            // Position 0, child StartTimeSpan 0 and a campaign begun 90 s before baseTime the seek
            // lands at 90 s.
            if (startTimeLaterThanBaseTime <= TimeSpan.Zero) {
                playable.Play();
                playable.Position = Position - playable.StartTimeSpan - startTimeLaterThanBaseTime;
                return;
            }

            // A future start does not play the child directly; at that moment StartInternal from
            // zero reruns, so the whole campaign choice is recomputed then.
            AddDisposable(playable, scheduler.Schedule(startTime, p => {
                StartInternal(TimeSpan.Zero, false);
            }, playable));
        }

        protected Boolean ScheduleCampaignStop(IPlayable playable, DateTime endTime, DateTime baseTime) {
            if (endTime <= baseTime) {
                // A past end with the child still active stops it, optionally reschedules from
                // zero, and returns false so the caller books nothing more.
                if (playable.CurrentStatus != PlayableStatus.Stopped) {
                    playable.Stop();
                    if (allowAutoScheduleAfterChildPlayableStop) {
                        StartInternal(TimeSpan.Zero, false);
                    }
                    return false;
                }

                // As this is interesting, good to note...
                logger.Log(LogLevel.Debug, "Scheduled stop before current time, but playable to stop was already stopped!", "Application");
                // An already stopped child returns true, so the caller still books its preload and
                // play.
                return true;
            }

            // Future end: the booking stops the child and, with AutoSchedule on, reschedules from
            // zero to pick the next campaign.
            AddDisposable(playable, scheduler.Schedule(endTime, p => {
                p.Stop();
                if (allowAutoScheduleAfterChildPlayableStop) {
                    StartInternal(TimeSpan.Zero, false);
                }
            }, playable));
            return true;
        }
    }
}
