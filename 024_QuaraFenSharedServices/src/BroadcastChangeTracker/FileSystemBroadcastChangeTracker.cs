/*
 * Watches a fixed broadcast folder under the machine's common documents folder for XML files and
 * publishes the path of the latest usable one. The watcher's create and change events, and an
 * initial newest-file scan, all post their result to the constructing thread's dispatcher, so the
 * CurrentBroadcastXmlFilePath setter runs only there. That setter loads the file and rejects it
 * when no playlist or no schedule entry comes out. For an accepted file it derives the data folder
 * from the path, and in either case it then raises BroadcastPathChanged. Play status is constant
 * and its change callback ignores assignments.
 */
using System;
using System.IO;
using System.Linq;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using System.Windows.Threading;

namespace QuaraFen.Shared.Services.BroadcastChangeTracker
{
    public class FileSystemBroadcastChangeTracker : IBroadcastChangeTracker
    {
        public FileSystemBroadcastChangeTracker(
            IUnityContainer container,
            ILogger logger
        )
        {
            this.logger = logger;
            broadcastLoader = container.Resolve<IBroadcastLoader>();

            string prodPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            prodPath = Path.Combine(prodPath, "QuaraFen", "OfflineBroadcastData", ".QuaraFenBroadcasts");
            
            DirectoryEx.CreateSecurityLessDirectory(prodPath);

            // FindNewestBroadcastFilePath searches this property, so it must hold the watched
            // folder when the queued initial scan runs.
            CurrentBroadcastDataPath = prodPath;

            // Taken before the watcher starts, whose handler posts to it.
            dispatcher = Dispatcher.CurrentDispatcher;
            fileSystemWatcher = new FileSystemWatcher(prodPath, "*.xml");
            fileSystemWatcher.Created += new FileSystemEventHandler(fileSystemWatcher_Changed);
            fileSystemWatcher.Changed += new FileSystemEventHandler(fileSystemWatcher_Changed);
            fileSystemWatcher.EnableRaisingEvents = true;

            // The scan is queued, not run inline, so it happens only when this thread's dispatcher
            // processes its queue; a null result from an empty folder reaches the setter as no
            // file.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { CurrentBroadcastXmlFilePath = FindNewestBroadcastFilePath(); }));
        }
        
        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Watcher events arrive on pool threads; posting to the dispatcher serializes setter
            // calls on one thread. Any new or rewritten XML file becomes current, even one older
            // than the present file.
            dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => CurrentBroadcastXmlFilePath = e.FullPath));
        }

        private string FindNewestBroadcastFilePath()
        {
            if (!Directory.Exists(CurrentBroadcastDataPath))
            {
                return string.Empty;
            }
            try
            {
                // FirstOrDefault yields null, not an empty string, when the folder has no XML
                // file; any IO error becomes an empty string instead.
                return Directory
                    .GetFiles(CurrentBroadcastDataPath, "*.xml", SearchOption.TopDirectoryOnly)
                    .OrderByDescending(file => File.GetLastWriteTimeUtc(file).Ticks)
                    .FirstOrDefault();
            }
            catch
            {
                return string.Empty;
            }
        }

        public string CurrentBroadcastXmlFilePath {
            get
            {
                return currentBroadcastXmlFilePath;
            }
            private set
            {
                currentBroadcastXmlFilePath = value;
                logger.Log(LogLevel.Information, string.Format("New broadcast file is: {0}", currentBroadcastXmlFilePath), "Application");

                if (!string.IsNullOrEmpty(currentBroadcastXmlFilePath))
                {
                    var playlist = broadcastLoader.Load(currentBroadcastXmlFilePath);
                    // Rejection re-enters this setter with an empty string, which logs, clears the
                    // data path and raises BroadcastPathChanged; the return then stops the event
                    // from firing a second time.
                    if (playlist == null || GetScheduleTaskInfo(playlist) == null)
                    {
                        CurrentBroadcastXmlFilePath = string.Empty;
                        return;
                    }
                    // Assumes the path contains a separator followed by ".QuaraFenBroadcasts".
                    // If it does not, idx is -1 and Remove throws.
                    var idx = currentBroadcastXmlFilePath.LastIndexOf(Path.DirectorySeparatorChar + ".QuaraFenBroadcasts");
                    // The data path becomes the folder above ".QuaraFenBroadcasts", e.g.
                    // "...\OfflineBroadcastData\.QuaraFenBroadcasts\a.xml" gives
                    // "...\OfflineBroadcastData".
                    CurrentBroadcastDataPath = currentBroadcastXmlFilePath.Remove(idx);
                }
                else
                {
                    CurrentBroadcastDataPath = string.Empty;
                }

                // Raised after both paths are updated, so listeners read a matching pair; it also
                // fires when the new path is empty.
                if (BroadcastPathChanged != null)
                {
                    BroadcastPathChanged();
                }
            }
        }
        public string CurrentBroadcastDataPath { get; private set; }
        public Action BroadcastPathChanged { get; set; }

        public BroadcastPlayStatus BroadcastPlayStatus
        {
            get
            {
                return BroadcastPlayStatus.Play;
            }
        }
        public Action<BroadcastPlayStatus> BroadcastPlayStatusChanged
        {
            get
            {
                return null;
            }
            set
            {
                //not used here
            }
        }

        /// <summary>
        /// Picks the earliest start time across all entries, breaking ties by lowest Priority
        /// value: entries at 10:00/priority 2 and 10:00/priority 1 give the priority 1 one, but a
        /// 09:00/priority 5 entry would win over both. A null result makes the setter reject the
        /// file.
        /// </summary>
        private CampaignScheduleTaskInfo GetScheduleTaskInfo(Playlist playlist)
        {
            var taskInfos = playlist.PlaylistItems
                .Select(
                    i => i.CampaignItem.Duration <= 0
                             ? null
                             : new CampaignScheduleTaskInfoEnumerable(i, DateTime.Now).FirstOrDefault()
                    )
                    .Where(i => i != null);

            return taskInfos
                .GroupBy(i => i.StartTime)
                .OrderBy(g => g.Key)
                .Select(g => g.OrderBy(i => i.Priority))
                .Select(o => o.First())
                .FirstOrDefault();
        }

        private FileSystemWatcher fileSystemWatcher;
        private IBroadcastLoader broadcastLoader;
        private ILogger logger;
        private string currentBroadcastXmlFilePath;
        private Dispatcher dispatcher;
    }
}
