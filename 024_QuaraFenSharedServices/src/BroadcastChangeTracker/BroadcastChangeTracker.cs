/*
 * Wraps one of two broadcast change trackers, chosen by configuration, and mirrors its current
 * broadcast paths and play status. The constructor picks the offline file-system tracker or the
 * site-remote tracker. SetupTracker then subscribes to the inner tracker's callbacks, copies its
 * values into this object's properties and forwards each change to this object's own callbacks.
 * Dispose releases the inner tracker when it is disposable.
 */
using System;
using Unity;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;

namespace QuaraFen.Shared.Services.BroadcastChangeTracker
{
    [Log]
    public class BroadcastChangeTracker : IBroadcastChangeTracker, IDisposable
    {
        private IBroadcastChangeTracker tracker;
        private IQuaraFenPlayerConfiguration playerConfiguration;
        private ILogger logger;

        public BroadcastChangeTracker(IUnityContainer container, IBlackboardServiceProvider blackboardServiceProvider, ISyncRootPathProvider syncRootPathProvider, ILogger logger, ISiteRemoteClientMessageLogger siteRemoteClientMessageLogger, IQuaraFenPlayerConfiguration playerConfiguration)
        {
            // The logger field comes from the container, while the inner trackers receive the
            // logger parameter.
            this.logger = container.Resolve<ILogger>();
            this.playerConfiguration = playerConfiguration;

            if (playerConfiguration.UseOfflineBroadcasts)
                SetupTracker(new FileSystemBroadcastChangeTracker(container, logger));
            else
                SetupTracker(new SiteRemoteBroadcastChangeTracker(container, blackboardServiceProvider, syncRootPathProvider, logger, siteRemoteClientMessageLogger));
        }

        private void SetupTracker(IBroadcastChangeTracker broadcastChangeTracker)
        {
            tracker = broadcastChangeTracker;
            // Handlers are attached before the initial snapshot below, so each later change
            // refreshes both paths before listeners are notified.
            tracker.BroadcastPathChanged += () =>
            {
                CurrentBroadcastXmlFilePath = tracker.CurrentBroadcastXmlFilePath;
                CurrentBroadcastDataPath = tracker.CurrentBroadcastDataPath;
                logger.Log(LogLevel.DEBUG, "Broadcast is: " + CurrentBroadcastXmlFilePath);

                if (BroadcastPathChanged != null)
                    BroadcastPathChanged();
            };
            tracker.BroadcastPlayStatusChanged += (BroadcastPlayStatus status) =>
            {
                // Copies the inner tracker's property rather than the passed status, so listeners
                // get the value this object now exposes.
                BroadcastPlayStatus = tracker.BroadcastPlayStatus;

                if (BroadcastPlayStatusChanged != null)
                    BroadcastPlayStatusChanged(BroadcastPlayStatus);
            };

            CurrentBroadcastXmlFilePath = tracker.CurrentBroadcastXmlFilePath;
            CurrentBroadcastDataPath = tracker.CurrentBroadcastDataPath;
            BroadcastPlayStatus = tracker.BroadcastPlayStatus;

            logger.Log(LogLevel.DEBUG, "Broadcast is: " + CurrentBroadcastXmlFilePath);
        }

        public string CurrentBroadcastXmlFilePath { get; private set; }
        public string CurrentBroadcastDataPath { get; private set; }
        /// <summary>
        /// Settable callbacks, null by default; the forwarding handlers skip them when unset.
        /// </summary>
        public Action BroadcastPathChanged { get; set; }
        public BroadcastPlayStatus BroadcastPlayStatus { get; private set; }
        public Action<BroadcastPlayStatus> BroadcastPlayStatusChanged { get; set; }

        public void Dispose ()
        {
            // Only the inner tracker is released; its callbacks stay attached.
            if (this.tracker is IDisposable)
                (this.tracker as IDisposable).Dispose();
        }
    }
}
