using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Contracts.Playable;
using QuaraFen.Shared.Logger;
using System.Linq;

namespace QuaraFen.Shared.Playable
{
    /// <summary>
    /// Describes the main principles of a playable.
    /// </summary>
    public abstract class PlayableBase : ViewModelBase, IPlayable
    {
        protected StoryboardElement storyElement;
        protected PlayableStatus currentStatus;
        protected PlayableStatus desiredStatus;
        protected DateTime startedAtTime;
        protected TimeSpan startedAtPosition;
        protected TimeSpan position;
        protected ILogger logger;
        protected IQuaraFenPlayerConfiguration quaraFenPlayerConfiguration;

        public abstract string PlayableName { get; }

        /// <summary>
        /// Constructor to create the playable.
        /// </summary>
        public PlayableBase(IUnityContainer container)
            : base(container, false)
        {
            logger = container.Resolve<ILogger>();
            quaraFenPlayerConfiguration = container.Resolve<IQuaraFenPlayerConfiguration>();

            // Volume starts at full, 1.0.
            Volume = 1.0;
        }

        /// <summary>
        /// Gets called when the core component wants the playable preload itself.
        /// </summary>
        public virtual void Preload()
        {
            // Preload never moves the playable backwards from an active or already preloaded
            // wanted status.
            if (DesiredStatus == PlayableStatus.Previewing || DesiredStatus == PlayableStatus.Playing || DesiredStatus == PlayableStatus.Paused || DesiredStatus == PlayableStatus.Preloaded)
                return;
            DesiredStatus = PlayableStatus.Preloaded;
        }

        /// <summary>
        /// Gets called when the core component wants the playable to start playing.
        /// </summary>
        public virtual void Play()
        {
            // The start time and position are captured before the status changes, so the position
            // computed while Playing continues from where the playable was.
            startedAtTime = DateTime.UtcNow;
            startedAtPosition = Position;

            // Play is logged only on a change, so repeated Play calls do not produce duplicate
            // entries.
            if (DesiredStatus != PlayableStatus.Playing)
                LogStateCommand("play");

            DesiredStatus = PlayableStatus.Playing;
        }

        /// <summary>
        /// Gets called when the playable should preview itself (e.g. while editing the playlist).
        /// </summary>
        public virtual void Preview()
        {
            // The handler is removed before it is added so that repeated Preview calls never
            // subscribe it more than once.
            BeginPreloading -= PlayableBase_BeginPreloading;
            BeginPreloading += PlayableBase_BeginPreloading;
            DesiredStatus = PlayableStatus.Previewing;
        }

        private void PlayableBase_BeginPreloading()
        {
            // A preview shows the frame at one second rather than the very start.
            Position = TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Gets called when the core component wants the playable to stop playing.
        /// </summary>
        public virtual void Stop()
        {
            // Stop is logged unconditionally, even when the playable is already unloaded.
            LogStateCommand("stop");
            DesiredStatus = PlayableStatus.Unloaded;
            // This detaches the preview handler, so a later Play does not jump to one second when
            // preloading.
            BeginPreloading -= PlayableBase_BeginPreloading;
        }

        /// <summary>
        /// Gets called when the core component wants the playable to pause playing.
        /// </summary>
        public virtual void Pause()
        {
            DesiredStatus = PlayableStatus.Paused;
        }


        /// <summary>
        /// Logs play stop command.
        /// </summary>
        /// <param name="command">command event string ('play' or 'stop').</param>
        private void LogStateCommand(string command)
        {
            string sourceElementName = "none";
            if (ParentPlayable != null && ParentPlayable.StoryboardElement != null)
                sourceElementName = ParentPlayable.StoryboardElement.Name;

            // Without a storyboard element there is nothing to name, so no entry is written.
            if (StoryboardElement == null)
                return;
            
            string sourceElementInfo = string.Format("Start: {0} Child of '{1}'", StartTimeSpan, sourceElementName);

            string logMessage = string.Format("{0} '{1}' ({2}) will {3}.", PlayableName, StoryboardElement.Name, sourceElementInfo, command);
            logger.Log(LogLevel.Debug, logMessage, context: "Application");
        }

        /// <summary>
        /// Gets or sets the current position (used for pausing/unpausing).
        /// </summary>
        public virtual TimeSpan Position
        {


            get
            {
                // When a handler is attached, it alone supplies the position and overrides the
                // computed value.
                if (PositionRequested != null)
                    return PositionRequested();

                // While playing, the position is the elapsed time since the last start, plus the
                // offset, plus the position it started from. For example, a start at 5 s, 3 s ago,
                // with a 2 s offset gives 10 s. In any other status the stored value is returned.
                return (CurrentStatus == PlayableStatus.Playing) ? DateTime.UtcNow - startedAtTime + TimeOffset + startedAtPosition : position;
            }
            set
            {
                // The clock base is reset together with the start position so that the playing
                // computation continues from the new value.
                startedAtTime = DateTime.UtcNow;
                startedAtPosition = value;
                position = value;

                //If it was in pause move it back to preloaded.
                if (DesiredStatus == PlayableStatus.Paused)
                    Preload();

                if (PositionChanged != null)
                    PositionChanged(value);
            }
        }

        public Func<TimeSpan> PositionRequested;
        public Action<TimeSpan> PositionChanged;

        /// <summary>
        /// Gets or sets the desired status.
        /// </summary>
        public virtual PlayableStatus DesiredStatus
        {
            get
            {
                return desiredStatus;
            }
            set
            {
                // Preloading can only be entered as an intermediate current status, never
                // requested.
                if (value == PlayableStatus.Preloading)
                    throw new ArgumentException("Target state must not be 'Preloading'.");

                if (desiredStatus == value)
                    return;

                desiredStatus = value;

                // While the current status is Unloaded, any wanted status other than Unloaded
                // first moves the playable into Preloading. While Preloading, a new wanted status
                // is only recorded, and SetPreloaded later picks it up through the Preloaded step.
                // Unloaded always applies at once.
                if (desiredStatus != PlayableStatus.Unloaded && CurrentStatus == PlayableStatus.Unloaded)
                    CurrentStatus = PlayableStatus.Preloading;
                else
                    if (desiredStatus == PlayableStatus.Unloaded || CurrentStatus != PlayableStatus.Preloading)
                        CurrentStatus = desiredStatus;
            }
        }

        /// <summary>
        /// Gets or sets the current status.
        /// </summary>
        public virtual PlayableStatus CurrentStatus
        {
            get
            {
                return currentStatus;
            }
            internal set
            {
                if (currentStatus == value)
                    return;

                // Position is read before currentStatus changes because its value depends on the
                // status. While Playing it is computed from the clock, so it must be frozen into
                // position now, before the status leaves Playing.
                TimeSpan oldPosition = Position;

                if (value == PlayableStatus.Paused)
                    position = oldPosition;
                else
                    if (value == PlayableStatus.Unloaded)
                        position = TimeSpan.Zero;

                PlayableStatus oldState = currentStatus;
                currentStatus = value;
                // Preloaded is a pass-through state. Once preloading finishes, the playable moves
                // straight on to whatever status was wanted meanwhile, and this recursive call
                // raises its own StatusChanged.
                if (currentStatus == PlayableStatus.Preloaded)
                    CurrentStatus = DesiredStatus;
                else
                    if (CurrentStatus == PlayableStatus.Previewing)
                        Position = TimeSpan.FromSeconds(1);
                    else
                        if ((CurrentStatus == PlayableStatus.Playing || (oldState == PlayableStatus.Playing && CurrentStatus == PlayableStatus.Unloaded)) && StoryboardElement != null && StoryboardElement.Item != null)
                        {
                            LogPlayableStatus(oldPosition);

                            // prepare error stuff
                            // when the playable is a campaign item we only have to handle error at the campaign itself so do not reset the error state here
                            if (StoryboardElement.Item.CampaignItem == null && CurrentStatus == PlayableStatus.Unloaded && HasPlayedCompletely(oldPosition))
                                LastError = new Error { Code = BroadcastErrorCode.NoError };
                        }

                if (StatusChanged != null)
                    StatusChanged(oldState, value);
            }
        }

        private bool HasPlayedCompletely(TimeSpan currentPosition)
        {
            double completionPercentage = quaraFenPlayerConfiguration.PlayableCompletionPercentage;
            double minCompletionThreshold = quaraFenPlayerConfiguration.MinPlayableCompletionThresholdInSeconds;

            // The threshold is a share of the duration, but it is capped so that at most
            // MinPlayableCompletionThresholdInSeconds may be left unplayed. For example, with a 60
            // s duration, 0.9 and 10 s: 54 s leaves only 6 s, so the threshold becomes 60 - 10 =
            // 50 s.
            TimeSpan logMinCompletionTime = TimeSpan.FromSeconds(Duration.TotalSeconds * completionPercentage);

            if (Duration - logMinCompletionTime < TimeSpan.FromSeconds(minCompletionThreshold))
                logMinCompletionTime = Duration - TimeSpan.FromSeconds(minCompletionThreshold);

            return currentPosition >= logMinCompletionTime;
        }

        private void LogPlayableStatus(TimeSpan oldPosition)
        {
            // No proof-of-play record is written when the log level is None. Only the first branch
            // matching the type and its flag is used.
            if (quaraFenPlayerConfiguration.POPAILogLevel == POPAILogLevel.None)
                return;

            int id = -1;
            bool completerPlaying = false;
            
            //are we supposed to log campaign items?
            if (this is CampaignPlayable && quaraFenPlayerConfiguration.POPAILogLevel.HasFlag(POPAILogLevel.Campaigns))
            {
                completerPlaying = true;
                id = StoryboardElement.Item.Item_Idx;
            }

            //are we supposed to log playlists?
            else if (this is PlaylistPlayable && quaraFenPlayerConfiguration.POPAILogLevel.HasFlag(POPAILogLevel.Playlists))
            {
                completerPlaying = true;
                id = StoryboardElement.Item.Idx;
            }

            //are we supposed to log PlaylistItems like Media and Widgets?
            else if (quaraFenPlayerConfiguration.POPAILogLevel.HasFlag(POPAILogLevel.PlayListItems))
            {
                completerPlaying = true;
                id = StoryboardElement.Item.Idx;
            }

            //early out if we should not log this event
            if (!completerPlaying)
                return;
            
            // A channel id exists only when the grandparent is a campaign. First requires the
            // parent to be a value in that campaign's ChannelMap, and throws otherwise.
            var campaign = ParentPlayable == null ? null : ParentPlayable.ParentPlayable as CampaignPlayable;
            int channelId = campaign == null ? -1 : campaign.CampaignData.ChannelMap.First(pair => pair.Value == ParentPlayable).Key.Idx;

            string logMessage;

            if (CurrentStatus == PlayableStatus.Playing)
            {
                logMessage = string.Format("Playable is playing Id: \"{0}\" ChannelId: \"{1}\"", id, channelId);
            }
            else
            {
                string completion = "completed";
                // A stop record counts as completed by the same rule that clears the error state.
                if (!HasPlayedCompletely(oldPosition))
                    completion = "aborted";

                logMessage = string.Format("Playable is stoppped Id: \"{0}\" ChannelId: \"{1}\" Completion: \"{2}\"", id, channelId, completion);
            }

            var resolvedMessageType = CurrentStatus == PlayableStatus.Playing ? LogMessageType.PLAYABLE_START : LogMessageType.PLAYABLE_STOP;

            container.Resolve<ISiteRemoteClientMessageLogger>().Write(resolvedMessageType, LogLevel.Debug, logMessage, "QuaraFen POPAI");
        }

        /// <summary>
        /// Links the propoerties of the storyElement to the playable (e.g. copies the used settings)
        /// </summary>
        public virtual StoryboardElement StoryboardElement
        {
            get
            {
                return storyElement;
            }
            set
            {
                storyElement = value;
                StartTimeSpan = storyElement.StartTimeSpan;
                Duration = storyElement.Duration;
                TimeOffset = storyElement.TimeOffset;
                PlaylistItem = storyElement.Item;
                // Settings are parsed only when the item is a PlaylistItem with a media file, and
                // only when its custom settings are non-empty.
                if (PlaylistItem != null
                    && PlaylistItem.MediaFile != null)
                {
                    SetSettingsFromXml(PlaylistItem.MediaFile.CustomSettings);
                }
            }
        }

        /// <summary>
        /// Sets the status of the playable to preloaded.
        /// Should just called by the management component.
        /// When the playable (or any child) wants to change the status it should always use the Preload method.
        /// </summary>
        /// <remarks>It is technically not a property to signify it is allowed to call this method.</remarks>
        public void SetPreloaded()
        {
            // SetPreloaded has no effect unless the playable is preloading or unloaded.
            if (CurrentStatus == PlayableStatus.Preloading || CurrentStatus == PlayableStatus.Unloaded)
                CurrentStatus = PlayableStatus.Preloaded;
        }

        /// <summary>
        /// The callback which gets called after the settings are successfully fetched from the storage (at the moment only files).
        /// Has to be implemented as the playables can have different kind of settings to fetch.
        /// </summary>
        /// <param name="serializedSettings">The serialized settings.</param>
        [Log]
        protected virtual void OnApplySettings(string serializedSettings)
        {
            Settings = container.Resolve<PlayableSettingsHelper>().GetPlayableSettingsFromXml(serializedSettings);
            FireBeginPreloading();
        }

        /// <summary>
        /// Fires the begin preloading event.
        /// </summary>
        private void FireBeginPreloading()
        {
            if ( BeginPreloading != null )
                BeginPreloading();
        }

        /// <summary>
        /// Ensures that the settings are existing. Otherwise they get fetched.
        /// </summary>
        /// <param name="onCompleted"></param>
        [Log]
        protected virtual void EnsureSettings(Action onCompleted)
        {
            // When settings are already loaded or there is no media file, completion is immediate.
            // Otherwise it waits for the asynchronous fetch.
            if ( Settings != null || PlaylistItem.MediaFile == null )
            {
                FireBeginPreloading();
                onCompleted();
            }
            else 
                FetchSettings(onCompleted);
        }

        /// <summary>
        /// Fetches the settings from the storage.
        /// </summary>
        /// <param name="onCompletedAction">The on completed action.</param>
        [Log]
        private void FetchSettings(Action onCompletedAction)
        {
            Action onCompleted = onCompletedAction;

            string filePath = PlaylistItem.MediaFile.Path;
            var fileProvider = container.Resolve<IFileStreamProvider>();

            IFileStreamDataProvider capableDataProvider;
            // If no data provider can handle the path, nothing happens and onCompleted is never
            // called.
            if (fileProvider.TryGetCapableDataProvider(filePath, out capableDataProvider))
                capableDataProvider.ProvideStream(filePath, (stream) =>
                {
                    // On success the settings are applied, which raises BeginPreloading, and only
                    // then is the caller notified.
                    OnApplySettings(GetTextContentFromStream(stream));
                    onCompleted();
                }, (e) =>

                {
                    // On failure only the error is set, which stops the playable. The caller's
                    // completion action is not run.
                    LastError = new Error
                                    {
                                        Code = BroadcastErrorCode.LoadSettingsFailed,
                                        Details = e.Message,
                                    };
                });
        }

        private string GetTextContentFromStream(Stream stream)
        {
            // Disposing the reader also disposes the stream handed over by the provider.
            using (var textreader = new StreamReader(stream))
                return textreader.ReadToEnd();
        }

        /// <summary>
        /// The event which gets called on status change..
        /// </summary>
        public event StatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Gets or sets a value indicating whether the playable should act as root. (Only used by campaigns).
        /// </summary>
        /// <value><c>true</c> if [act as root playable]; otherwise, <c>false</c>.</value>
        public bool ActAsRootPlayable { get; set; }

        /// <summary>
        /// Gets the parent playable.
        /// </summary>
        public IPlayable ParentPlayable { get; internal set; }

        /// <summary>
        /// Gets or sets the child playables.
        /// </summary>
        public List<IPlayable> ChildPlayables { get; protected set; }

        /// <summary>
        /// Gets or sets the playable duration.
        /// </summary>
        public virtual TimeSpan Duration { get; protected set; }

        /// <summary>
        /// Gets or sets the playable time offset (used for child playables).
        /// </summary>
        public virtual TimeSpan TimeOffset { get; protected set; }

        /// <summary>
        /// Gets or sets the playable start time.
        /// </summary>
        public virtual TimeSpan StartTimeSpan { get; protected set; }

        /// <summary>
        /// Gets or sets the playlist item referenced by the playable.
        /// </summary>
        public virtual PlaylistItem PlaylistItem { get; protected set; }

        /// <summary>
        /// Gets or sets the volume of the playable.
        /// </summary>
        public virtual double Volume { get; set; }

        /// <summary>
        /// Gets or sets the playable settings.
        /// </summary>
        public virtual IPlayableSettings Settings { get; set; }

        /// <summary>
        /// the latest error that occured (if any)
        /// </summary>
        private Error lastError;

        public Error LastError
        {
            get { return lastError; }
            set
            {
                lastError = value;

                // if we have error state set it to the broadcast error distributor
                var broadcastErrorDistributor = container.Resolve<IBroadcastErrorDistributor>();
                // The distributor is told about every error, including NoError, so that a cleared
                // state is reported too.
                broadcastErrorDistributor.SetError(this);
                // This dereferences lastError, so a null value is not accepted.
                if (lastError.Code == BroadcastErrorCode.NoError)
                    return;

                // A failing playable is taken off its scheduling parent's timers so that it is not
                // started again.
                if (ParentPlayable != null && ParentPlayable is SchedulingPlayableBase)
                    ((SchedulingPlayableBase)ParentPlayable).RemoveTimers(this);

                // Stop is queued on the dispatcher rather than called directly, so the setter
                // returns before the status changes. Setting an error from inside a status change
                // does not re-enter the setter.
                container.Resolve<Dispatcher>().BeginInvoke(DispatcherPriority.Normal, new Action(Stop));
            }
        }

        /// <summary>
        /// The event which gets called when the preloading process begins.
        /// Used to reset some things internally.
        /// </summary>
        public event BeginPreloadingEventhandler BeginPreloading;

        /// <summary>
        /// Indicates if this playable can participate in a transition effect.
        /// </summary>
        public virtual bool CanParticipateInTransition
        {
            get { return (true); }
        }

        #region Private Methods

        /// <summary>
        /// Sets the settings from XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        [Log]
        private void SetSettingsFromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                var hlp = container.Resolve<PlayableSettingsHelper>();
                Settings = hlp.GetPlayableSettingsFromXml(xml);
            }
        }

        /// <summary>
        /// Sets an pre-resolved error at the playable that could not resolve the settings file.
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnLoadSettingsFailed(Exception e)
        {
            LastError = new Error
                            {
                                Code = BroadcastErrorCode.LoadSettingsFailed,
                                Details = e.Message,
                            };
        }
        #endregion
    }
}
