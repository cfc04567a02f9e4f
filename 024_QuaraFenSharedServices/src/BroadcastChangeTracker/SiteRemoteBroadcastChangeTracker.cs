/*
 * Keeps the player pointed at the newest fully synchronized broadcast package and reports whether
 * that package may be played. A polling loop on the dispatcher runs StartBroadcast, which asks the
 * blackboard for the most recently changed synchronized package under the sync root and checks
 * that its playlist loads. It then moves the package folder into one fixed data folder and
 * publishes the XML inside it through CurrentBroadcastXmlFilePath. A separate ten-second timer
 * reads a status command from the blackboard and deletes the data folder once its package key is
 * gone. Both paths share the published path, its recorded write time and the retry counter, and
 * they change folders under the same process-wide lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Unity;
using Dralevio.Common;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Common.Blackboard.StC.QuaraFen.Broadcast;
using Dralevio.Longinus.Common.SyncFolder;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Logger;
using OID = Dralevio.Longinus.Common.Blackboard.k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.ContentManagement.FolderSync>;

namespace QuaraFen.Shared.Services.BroadcastChangeTracker
{
    public class SiteRemoteBroadcastChangeTracker : IBroadcastChangeTracker
    {
        #region Constants

        /// <summary>
        /// Number of failed finalize attempts allowed before the retry budget runs out; a
        /// successful move restores it.
        /// </summary>
        private const int DefaultRetryCount = 5;

        #endregion

        #region Fields

        private ILogger logger;
        /// <summary>
        /// One-shot timer for the next poll; a non-null value means a poll is pending.
        /// </summary>
        private DispatcherTimer checkChangeTimer;
        private DispatcherTimer checkStatusTimer;
        private IBlackboardServiceProvider blackboardServiceProvider;
        private ISyncRootPathProvider syncRootPathProvider;
        private IBroadcastLoader broadcastLoader;
        private IBroadcastErrorDistributor broadcastErrorDistributor;
        private ISiteRemoteClientMessageLogger siteRemoteClientMessageLogger;
        private IQuaraFenPlayerConfiguration quaraFenPlayerConfiguration;
        private string currentBroadcastXmlFilePath;
        private BroadcastPlayStatus broadcastPlayStatus;

        private IUnityContainer container;
        /// <summary>
        /// Each failed delete or move in TryRenameFinalizedSyncDirectory lowers this by one. While
        /// it is positive, a pending poll is kept as is; at zero or below, each ScheduleChangeCheck
        /// replaces the pending poll.
        /// </summary>
        private int retryCount = DefaultRetryCount;

        /// <summary>
        /// UTC write time of the published XML file, which lets StartBroadcast notice a file
        /// rewritten in place.
        /// </summary>
        private DateTime? lastBroadcastModifiedDate;
        #endregion

        #region Constructor

        [Log]
        public SiteRemoteBroadcastChangeTracker(IUnityContainer container, IBlackboardServiceProvider blackboardServiceProvider, ISyncRootPathProvider syncRootPathProvider, ILogger logger,
                                                ISiteRemoteClientMessageLogger siteRemoteClientMessageLogger)
        {
            this.container = container;
            this.logger = logger;

            this.blackboardServiceProvider = blackboardServiceProvider;
            this.syncRootPathProvider = syncRootPathProvider;
            this.logger = logger;
            this.siteRemoteClientMessageLogger = siteRemoteClientMessageLogger;

            broadcastLoader = container.Resolve<IBroadcastLoader>();
            broadcastErrorDistributor = container.Resolve<IBroadcastErrorDistributor>();
            quaraFenPlayerConfiguration = container.Resolve<IQuaraFenPlayerConfiguration>();

            // Re-evaluates playability every 10 seconds; nothing in this class stops this timer.
            checkStatusTimer = new DispatcherTimer();
            checkStatusTimer.Interval = TimeSpan.FromSeconds(10);
            checkStatusTimer.Tick += (s, e) => this.CheckPlayabilityStatus();
            checkStatusTimer.Start();

            this.GetStartupBroadcast();
        }

        private void GetStartupBroadcast()
        {
            try
            {
                // Reuses a package already in the data folder so something can play before the
                // first poll. The first XML found wins, and a folder with no XML yields an empty
                // path. Errors are ignored and leave the path unset.
                var workingDirectory = Path.Combine(CurrentBroadcastDataPath, ".QuaraFenBroadcasts");
                if (Directory.Exists(workingDirectory))
                {
                    CurrentBroadcastXmlFilePath = Directory.EnumerateFiles(workingDirectory, "*.xml").FirstOrDefault()
                        ?? string.Empty;
                }
            }
            catch
            {
            }

            // StartBroadcast may replace that path with a newer synced package, and it starts the
            // polling loop. The status check then runs once at once, without waiting 10 seconds.
            StartBroadcast();
            CheckPlayabilityStatus();
        }

        private void CheckPlayabilityStatus()
        {
            // Defaults to playable when there is no status command. When one exists, TryParse
            // writes false for any content other than true or false, so unreadable content counts
            // as broken.
            var isPlayable = true;

            var commandInfo = blackboardServiceProvider.GetBlackboardCommand(k_ClassPath<Dralevio.Longinus.Common.Blackboard.StC.QuaraFen.Broadcast.Status>.FN);
            if (commandInfo is object)
            {
                bool.TryParse(commandInfo.Content, out isPlayable);
            }

            // The setter logs and raises an event on every assignment, so the status is written
            // only when it actually flips.
            if ((BroadcastPlayStatus == BroadcastPlayStatus.Playable) != isPlayable)
            {
                BroadcastPlayStatus = (isPlayable ? BroadcastPlayStatus.Playable : BroadcastPlayStatus.Broken);
            }

            if (isPlayable && !string.IsNullOrEmpty(CurrentBroadcastXmlFilePath))
            {
                var broadcastDirectoryName = Path.GetFileNameWithoutExtension(CurrentBroadcastXmlFilePath);

                try
                {
                    // The package counts as withdrawn once the blackboard no longer holds its sync
                    // key, for example FP + "Broadcast_7" for ...\Broadcast_7.xml. The data folder
                    // is then deleted under the lock that the finalize move also takes, so the two
                    // cannot overlap.
                    if (!blackboardServiceProvider.BlackboardService.ContainsKey(OID.FP + broadcastDirectoryName))
                    {
                        isPlayable = false;

                        using (new ProcessWideLock("{CFACAF51-E1BE-44A7-9EBB-AA77138F60E1}"))
                        {
                            TryDeleteBroadcastDirectory();
                        }
                    }
                }
                catch
                {
                }
            }

            // This second comparison catches a missing key that has turned a playable status into
            // broken.
            if ((BroadcastPlayStatus == BroadcastPlayStatus.Playable) != isPlayable)
            {
                BroadcastPlayStatus = (isPlayable ? BroadcastPlayStatus.Playable : BroadcastPlayStatus.Broken);
            }
        }

        /// <summary>
        /// Clears the published path first, which raises BroadcastPathChanged, and then removes the
        /// whole data folder recursively. Delete failures are ignored, and the folder stays in
        /// place.
        /// </summary>
        private void TryDeleteBroadcastDirectory()
        {
            var recentBroadcastDirectoryName = Path.GetFileNameWithoutExtension(CurrentBroadcastXmlFilePath);

            CurrentBroadcastXmlFilePath = string.Empty;
            
            logger.Log(LogLevel.StatusMessage, "Deleting unused broadcast (" + recentBroadcastDirectoryName + ") directory.", "Application");

            string tempBroadcastDataPath = CurrentBroadcastDataPath;

            if (Directory.Exists(tempBroadcastDataPath))
            {
                try
                {
                    Directory.Delete(tempBroadcastDataPath, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A pending poll is kept while retries remain, and the new interval is ignored. Trace: a
        /// failed finalize asks for 2 s while no timer is pending, so a 2 s timer is created.
        /// StartBroadcast() then asks for 10 s, sees the pending timer with retryCount 4 and
        /// returns, so the retry still comes after 2 s. Once retryCount is 0 or less, that 10 s
        /// request stops and replaces the 2 s timer.
        /// </summary>
        private void ScheduleChangeCheck(TimeSpan timeSpan)
        {
            if (checkChangeTimer != null && retryCount > 0)
            {
                return;
            }

            if (checkChangeTimer != null)
            {
                checkChangeTimer.Stop();
            }

            checkChangeTimer = new DispatcherTimer();
            checkChangeTimer.Interval = timeSpan;
            // Each timer fires once. It stops and forgets itself before calling StartBroadcast,
            // whose own scheduling call then creates the next timer, so polling continues.
            checkChangeTimer.Tick += (s, e) =>
                                         {
                                             if (checkChangeTimer != null)
                                             {
                                                 checkChangeTimer.Stop();
                                             }

                                             checkChangeTimer = null;

                                             StartBroadcast();
                                         };

            checkChangeTimer.Start();
        }

        #endregion

        #region IBroadcastChangeTracker Members

        public string CurrentBroadcastXmlFilePath
        {
            get
            {
                return currentBroadcastXmlFilePath;
            }

            private set
            {
                // An equal value does nothing, so no event is raised and the write time is not
                // refreshed.
                if (currentBroadcastXmlFilePath == value)
                {
                    return;
                }

                currentBroadcastXmlFilePath = value;

                // An empty path, as used to clear the selection, matches neither branch, so the
                // write time recorded earlier stays.
                if (currentBroadcastXmlFilePath == null)
                {
                    lastBroadcastModifiedDate = null;
                }
                else if (File.Exists(currentBroadcastXmlFilePath))
                {
                    lastBroadcastModifiedDate = File.GetLastWriteTimeUtc(currentBroadcastXmlFilePath);
                }

                logger.Log(LogLevel.StatusMessage, string.Format("New broadcast file is: {0}", currentBroadcastXmlFilePath), "Application");

                if (BroadcastPathChanged != null)
                {
                    BroadcastPathChanged();
                }
            }
        }

        public string CurrentBroadcastDataPath
        {
            // Fixed folder under the sync root that receives every finalized package. With no sync
            // root, the bare folder name is returned as a relative path.
            get { return Path.Combine(syncRootPathProvider.SyncRootPath ?? "", "{1D3F97EE-F5E6-4E81-ABF8-F7754638833E}"); }
        }

        public Action BroadcastPathChanged { get; set; }

        public BroadcastPlayStatus BroadcastPlayStatus
        {
            get
            {
                return broadcastPlayStatus;
            }

            // Logs and notifies on every assignment, even an unchanged one, so callers compare
            // before setting.
            protected set
            {
                broadcastPlayStatus = value;

                logger.Log(LogLevel.StatusMessage, string.Format("Broadcast play status has been set to: {0}", value), "Application");

                if (BroadcastPlayStatusChanged != null)
                {
                    BroadcastPlayStatusChanged(broadcastPlayStatus);
                }
            }
        }

        public Action<BroadcastPlayStatus> BroadcastPlayStatusChanged { get; set; }

        #endregion

        /// <summary>
        /// Moves a finished sync folder into the data folder, replacing the package there. Returns
        /// true when the folder is already gone or the move succeeded. Returns false after a failed
        /// delete or move, each of which spends one retry. The path is cleared first so listeners
        /// drop the old package before its folder is deleted.
        /// </summary>
        private bool TryRenameFinalizedSyncDirectory(string oldBroadcastDirectoryPath)
        {
            CurrentBroadcastXmlFilePath = string.Empty;

            using (new ProcessWideLock("{CFACAF51-E1BE-44A7-9EBB-AA77138F60E1}"))
            {
                if (!Directory.Exists(oldBroadcastDirectoryPath))
                {
                    return true;
                }

                logger.Log(LogLevel.StatusMessage, "Finalizing synchronization with QuaraFen.", "Application");

                var newBroadcastDataPath = CurrentBroadcastDataPath;

                if (Directory.Exists(newBroadcastDataPath))
                {
                    try
                    {
                        Directory.Delete(newBroadcastDataPath, true);
                    }
                    catch (Exception e)
                    {
                        logger.LogWarn("Deleting old Broadcast directory failed. Next try in 2 seconds.", e, "Application");

                        ReduceTryCount();

                        return false;
                    }
                }

                try
                {
                    Directory.Move(oldBroadcastDirectoryPath, newBroadcastDataPath);
                }
                catch (Exception e)
                {
                    logger.LogWarn("Moving new Broadcast directory failed. Next try in 2 seconds.", e, "Application");

                    ReduceTryCount();

                    return false;
                }

                logger.Log(LogLevel.StatusMessage, oldBroadcastDirectoryPath + " moved to " + newBroadcastDataPath, "Application");

                // Success clears the reported errors and restores the full retry budget.
                broadcastErrorDistributor.ResetErrors(true);

                retryCount = DefaultRetryCount;
            }

            return true;
        }

        private void ReduceTryCount()
        {
            // A restart fires only on the decrement that reaches exactly zero; with the default of
            // 5, that is the fifth failure without a success between. If restarts are not allowed,
            // the count keeps going negative and cannot reach zero again until a successful move
            // resets it.
            retryCount--;

            if (retryCount == 0 && quaraFenPlayerConfiguration.AllowRestartAfterSyncFail)
            {
                siteRemoteClientMessageLogger.Write(LogMessageType.ApplicationRestarted, LogLevel.Warn,
                                                    "Unable to copy files for new Broadcast, restarting QuaraFen.");

                ApplicationStartHelper.ExitApplication(container.Resolve<Dispatcher>(), -1);
            }
        }

        private void StartBroadcast(string broadcastDirectoryPath, string broadcastXmlFileName)
        {
            // If the published XML was rewritten since its time was recorded, setting the path to
            // empty and back raises BroadcastPathChanged twice. The second assignment records the
            // new write time. This pass then ends without looking at the synced package.
            if (lastBroadcastModifiedDate != null && CurrentBroadcastXmlFilePath != null && File.Exists(CurrentBroadcastXmlFilePath))
            {
                var modifiedDate = File.GetLastWriteTimeUtc(currentBroadcastXmlFilePath);

                if (modifiedDate != lastBroadcastModifiedDate.Value)
                {
                    var temp = CurrentBroadcastXmlFilePath;

                    CurrentBroadcastXmlFilePath = string.Empty;
                    CurrentBroadcastXmlFilePath = temp;

                    return;
                }
            }

            // Empty values come from a missing sync root, no synchronized item, a communication
            // failure or a playlist that failed to load; each case asks for a retry in 2 s.
            if (string.IsNullOrEmpty(broadcastDirectoryPath) || string.IsNullOrEmpty(broadcastXmlFileName))
            {
                ScheduleChangeCheck(TimeSpan.FromSeconds(2));
                return;
            }

            // A folder that still exists at the sync location is a finished package that has not
            // been moved yet. On later polls the folder is already gone, so this step is skipped.
            // The lookup below then republishes the same file, which the setter treats as no
            // change.
            if (Directory.Exists(broadcastDirectoryPath))
            {
                if (!TryRenameFinalizedSyncDirectory(broadcastDirectoryPath))
                {
                    CurrentBroadcastXmlFilePath = string.Empty;

                    ScheduleChangeCheck(TimeSpan.FromSeconds(2));
                    
                    return;
                }
            }

            // Publishes only if the data folder holds an XML named after the synced package;
            // otherwise the current path stays as it was.
            if (Directory.Exists(CurrentBroadcastDataPath))
            {
                // look for the broadcast xml file
                var tempBroadcastXmlDirectory = Path.Combine(CurrentBroadcastDataPath, ".QuaraFenBroadcasts");
                tempBroadcastXmlDirectory = Path.Combine(tempBroadcastXmlDirectory, broadcastXmlFileName);

                if (File.Exists(tempBroadcastXmlDirectory))
                {
                    CurrentBroadcastXmlFilePath = tempBroadcastXmlDirectory;
                }
            }
        }

        /// <summary>
        /// One polling pass. It ends by asking for the regular 10 s poll, which gives way to any 2
        /// s retry requested during the pass while retries remain.
        /// </summary>
        private void StartBroadcast()
        {
            string broadcastPath;
            string broadcastXmlPath;
            string broadcastXmlFileName;

            // Returns false when the XML is not at the sync location, for instance after it has
            // been moved. The out paths are still filled in that case, so the pass can still
            // republish from the data folder.
            bool hasBroadcastInSyncRoot = FindLatestBroadcastPath(out broadcastPath, out broadcastXmlPath, out broadcastXmlFileName);

            if (hasBroadcastInSyncRoot)
            {
                // A playlist that fails to load blanks the path, so the package is not moved and
                // the pass takes the 2 s retry path.
                Playlist playlist = broadcastLoader.Load(broadcastXmlPath);
                if (playlist == null)
                {
                    broadcastPath = String.Empty;
                }
            }

            StartBroadcast(broadcastPath, broadcastXmlFileName);

            ScheduleChangeCheck(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// Builds sync-root paths for the synchronized blackboard entry, keyed "Broadcast_*" or
        /// "QuaraFen_*" under FP, whose last step changed most recently.
        /// </summary>
        private bool FindLatestBroadcastPath(out string broadcastPath, out string broadcastXmlPath, out string broadcastXmlFileName)
        {
            broadcastPath = string.Empty;
            broadcastXmlPath = string.Empty;
            broadcastXmlFileName = string.Empty;

            var syncRootPath = syncRootPathProvider.SyncRootPath;

            if (string.IsNullOrEmpty(syncRootPath))
            {
                return false;
            }

            IEnumerable<KeyValuePair<string, r_Expirable>> sortedItems;
            KeyValuePair<string, r_Expirable>[] matchingSyncedItems;
            KeyValuePair<string, r_Expirable> syncedItem;
            string broadcastDirectoryName;
            string broadcastDirectory;

            try
            {
                // Get the latest broadcast
                sortedItems = (blackboardServiceProvider.BlackboardService.FindAllItems(OID.FP + "Broadcast_*"))
                    .Concat(blackboardServiceProvider.BlackboardService.FindAllItems(OID.FP + "QuaraFen_*"));

                // Entries without a value are dropped before the cast. Sorting newest first by
                // LastStepChangeTimeUtc means the IsSynchronized search below returns the most
                // recently changed finished package and skips any newer unfinished one.
                matchingSyncedItems = sortedItems
                    .Where(exp => exp.Value.Value != null)
                    .OrderByDescending(
                        b => ((k_MachineSyncTaskState)b.Value.Value).LastStepChangeTimeUtc)
                    .ToArray();

                syncedItem = matchingSyncedItems.FirstOrDefault(b => ((k_MachineSyncTaskState)b.Value.Value).IsSynchronized);

                if (syncedItem.Value.Value == null)
                {
                    if (string.IsNullOrEmpty(CurrentBroadcastXmlFilePath))
                    {
                        logger.Log(LogLevel.StatusMessage, "No broadcasts found.", "Application");
                    }
                    return false;
                }

                // The key without its prefix is the package folder name. For example, FP +
                // "Broadcast_7" gives
                // <syncRoot>\Broadcast_7\.QuaraFenBroadcasts\Broadcast_7.xml.
                broadcastDirectoryName = syncedItem.Key.Replace(OID.FP, string.Empty);
                broadcastXmlFileName = broadcastDirectoryName + ".xml";

                broadcastDirectory = broadcastDirectoryName + Path.DirectorySeparatorChar
                    + ".QuaraFenBroadcasts" + Path.DirectorySeparatorChar
                    + broadcastXmlFileName;

                broadcastXmlPath = Path.Combine(syncRootPath, broadcastDirectory);

                broadcastPath = Path.Combine(syncRootPath, broadcastDirectoryName);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                return false;
            }

            // The out values stay filled even when this returns false.
            return File.Exists(broadcastXmlPath);
        }

        private CampaignScheduleTaskInfo GetScheduleTaskInfo(Playlist playlist)
        {
            IEnumerable<CampaignScheduleTaskInfo> scheduleTaskInfos = from i in playlist.PlaylistItems
                                                                      where i.CampaignItem.Duration > 0
                                                                      select new CampaignScheduleTaskInfoEnumerable(i, DateTime.Now).FirstOrDefault()
                                                                      into i
                                                                      where i != null
                                                                      select i;

            return (from i in scheduleTaskInfos
                    group i by i.StartTime
                    into g orderby g.Key
                        select (from j in g orderby j.Priority select j).First())
                .FirstOrDefault();
        }
    }
}
