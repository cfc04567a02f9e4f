/*
 * Plays a playlist of child playables and lets one child be forced to play on demand.
 * PlayChildById stores the chosen child in forcedPlayable and restarts playback. The overridden
 * preloading and playing hooks then schedule only that child and clear the field, so later plays
 * fall back to base scheduling. When the children include a CampaignPlayable, the
 * campaign-specific scheduling calls are used, and campaign visibility events are forwarded to the
 * remote control as start or end calls keyed by the child's playlist index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Unity;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;

namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Exported to MEF as an IPlayable for the .cmp extension; NonShared gives each import its own
    /// instance.
    /// </summary>
    [Export(typeof(IPlayable))]
    [ExportMetadata("FileExtensions", new[] { ".cmp" })]
    [ExportMetadata("Name", "Playlist")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PlaylistPlayable : SchedulingPlayableBase
    {
        [ImportingConstructor]
        public PlaylistPlayable(IUnityContainer container)
            : base(container, container.Resolve<IDispatchTaskScheduler>())
        {
            // Every instance receives each campaign visibility change; OnCampaignVisibilityChanged
            // keeps only events for its own children.
            container.Resolve<IEventAggregator>().GetEvent<CampaignVisibilityChangedEvent>().Subscribe(OnCampaignVisibilityChanged);
        }

        protected void OnCampaignVisibilityChanged(CampaignVisibilityChangedEventArgument args)
        {
            bool isPlaylistWithCampaignDetected = ChildPlayables.Any(c => c is CampaignPlayable);

            if (!isPlaylistWithCampaignDetected)
            {
                return;
            }

            for (int idx = 0; idx < ChildPlayables.Count; idx++ )
            {
                var child = ChildPlayables[idx];

                // Casting both sides to object forces a reference comparison, so only the exact
                // instance carried by the event matches, and the loop stops at the first match.
                if ((object)child == (object)args.Campaign)
                {
                    if (!args.IsVisible)
                        container.Resolve<IQuaraFenRemoteControl>().CampaignEnd(ChildPlayables[idx].PlaylistItem.Idx);
                    else
                        container.Resolve<IQuaraFenRemoteControl>().CampaignStart(ChildPlayables[idx].PlaylistItem.Idx);
                    break;
                }
            }
        }


        public override bool AutoSchedule
        {
            get
            {
                return base.AutoSchedule;
            }
            set
            {
                if (AutoSchedule != value)
                {
                    base.AutoSchedule = value;

                    bool isPlaylistWithCampaignDetected = ChildPlayables.Any(c => c is CampaignPlayable);

                    if (isPlaylistWithCampaignDetected)
                    { 
                        // allowAutoScheduleAfterChildPlayableStop is a base-class flag: when set,
                        // the playlist restarts under the new setting; otherwise it is only
                        // stopped.
                        if (allowAutoScheduleAfterChildPlayableStop)
                        {
                            Stop();
                            Play();
                        }
                        else
                        {
                            Stop();
                        }
                    }
                }
            }
        }

        protected override void PreloadingInternal()
        {
            // A forced child is scheduled directly in PlayingInternal, so base preloading is
            // skipped while one is pending.
            if (forcedPlayable != null)
            {
                return;
            }
            else
            {
                base.PreloadingInternal();
            }
        }

        protected override void PlayingInternal(bool isPaused)
        {
            if (forcedPlayable != null)
            {
                startedAtTime = DateTime.UtcNow;
                startedAtPosition = TimeSpan.Zero;
                position = TimeSpan.Zero;

                RemoveTimers();

                bool isPlaylistWithCampaignDetected = ChildPlayables.Any(c => c is CampaignPlayable);

                lock (playableDisposables)
                {
                    if (isPlaylistWithCampaignDetected)
                    {
                        // Campaign playlists schedule by absolute UTC time: for a child lasting 30
                        // s, play fires at startedAtTime and stop at startedAtTime plus 30 s.
                        ScheduleCampaignPlay(forcedPlayable, startedAtTime, startedAtTime);
                        ScheduleCampaignStop(forcedPlayable, startedAtTime + forcedPlayable.Duration, startedAtTime);
                    }
                    else
                    {
                        // Other playlists use offsets from the start: play at zero, stop after the
                        // child's Duration.
                        SchedulePlay(forcedPlayable, TimeSpan.Zero, TimeSpan.Zero);
                        ScheduleStop(forcedPlayable, forcedPlayable.Duration);
                    }
                }
                // Clearing the field makes the next Play use base scheduling again.
                forcedPlayable = null;

                CheckPreloadState();
            }
            else
            {
                base.PlayingInternal(isPaused);
            }
        }

        public int PlaylistIdx { get; set; }

        public override string PlayableName
        {
            get { return "Playlist"; }
        }

        public override StoryboardElement StoryboardElement
        {
            get
            {
                return base.StoryboardElement;
            }
            set
            {
                // The children are carried in the storyboard element's Tag; the explicit cast
                // throws if Tag holds another type, and a null Tag leaves ChildPlayables null,
                // which skips the volume loop.
                ChildPlayables = (List<IPlayable>)value.Tag;
                if (ChildPlayables != null)
                {
                    foreach (var child in ChildPlayables)
                    {
                        child.Volume = Volume;
                    }
                }
                base.StoryboardElement = value;
            }
        }

        IPlayable forcedPlayable;

        public void PlayChildById(int id)
        {
            // Children are matched by PlaylistItem.Idx, the same index sent to the remote control;
            // with duplicates the first wins, and an unknown id leaves playback untouched.
            forcedPlayable = ChildPlayables.FirstOrDefault(c => c.PlaylistItem.Idx == id);
            if (forcedPlayable == null)
            {
                return;
            }
            // Restarts playback with forcedPlayable set, which PreloadingInternal and
            // PlayingInternal check.
            Stop();
            Play(); 
        }

    }

}
