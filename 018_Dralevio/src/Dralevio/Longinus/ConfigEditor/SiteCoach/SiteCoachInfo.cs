/*
 * Runs a SiteCoach list update through a COM ListUpdate object and passes its events on to
 * callbacks the caller supplies, each wrapped in a ComObjectCommand. The caller sets the OnUpdate
 * properties, then StartUpdate creates the COM object, subscribes this sink to its events and
 * starts it. Events arrive through the explicit _IListUpdateEvents methods and go to whichever
 * callbacks are set. OnFinish, or StopUpdate once the update has ended, unsubscribes the sink and
 * clears CurrentUpdate, so only one update runs at a time.
 */
namespace Dralevio.Longinus.ConfigEditor.SiteCoach
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices.ComTypes;
    using Dralevio.Client.Configuration.GarmeVan;
    using Dralevio.Longinus.ConfigEditor.Common;
    using SITECOACHDLLLib;

    public class SiteCoachInfo
        : ComEventSincBase, SITECOACHDLLLib._IListUpdateEvents, IDisposable
    {
        /// <summary>
        /// Base folder that relative update file paths are resolved against.
        /// </summary>
        private readonly string _basePath;
        private ComObjectCommand _onUpdateFileDownloadCommand;
        private ComObjectCommand _onUpdateFileProgressCommand;
        private ComObjectCommand _onUpdateStatusCommand;
        private ComObjectCommand _onUpdateFinishCommand;

        public IListUpdate CurrentUpdate { get; private set; }

        public SiteCoachInfo(string basePath)
        {
            if (basePath == null)
            {
                throw new ArgumentNullException("basePath");
            }

            _basePath = basePath;
        }

        public bool IsUpdateRunning
        {
            // False when no update object exists, so it also covers the time before the first
            // start and after OnFinish.
            get { return CurrentUpdate != null && CurrentUpdate.IsRunning; }
        }

        public void StartUpdate(
            string filePath = @"SiteCoach\coachdata.bin",
            string remoteUrl = null)
        {
            if (this.IsUpdateRunning)
            {
                throw new InvalidOperationException("An update is already running");
            }

            // A relative path is joined to _basePath and normalized: basePath C:\App with the
            // default gives C:\App\SiteCoach\coachdata.bin. A rooted path is used as given.
            if (!Path.IsPathRooted(filePath))
            {
                filePath = Path.GetFullPath(Path.Combine(_basePath, filePath));
            }

            // Drops any earlier event connection before the new object is created and advised.
            this.Unadvise();
            this.CurrentUpdate = (IListUpdate)Activator.CreateInstance(Dralevio.Common.Tools.Ole32Helper.GetTypeFromCLSID(typeof(ListUpdateClass).GUID));
            // Subscribes before Start so that no event raised by Start itself is lost.
            this.Advise((IConnectionPointContainer)this.CurrentUpdate, typeof(_IListUpdateEvents));
            this.CurrentUpdate.Start(filePath, remoteUrl);
        }

        public void StopUpdate(int waitTimeoutMs = 10*1000)
        {
            if (this.IsUpdateRunning)
            {
                // The timeout is passed to Stop; the default is 10 * 1000 ms, which is 10 seconds.
                this.CurrentUpdate.Stop(waitTimeoutMs);
            }

            this.Unadvise();

            // If the update still reports running after Stop, CurrentUpdate is kept, so
            // IsUpdateRunning stays true and StartUpdate keeps refusing.
            if (!(this.IsUpdateRunning))
            {
                this.CurrentUpdate = null;
            }

            // Callbacks are disposed in every case, so they must be set again before the next
            // StartUpdate.
            this.DisposeHandlers();
        }

        public object OnUpdateFileDownload
        {
            set
            {
                // Write-only. A value that fails IsNotDbNull leaves the callback unset; any other
                // value replaces the previous command.
                _onUpdateFileDownloadCommand = null;

                if (value.IsNotDbNull())
                {
                    _onUpdateFileDownloadCommand = new ComObjectCommand(value);
                }
            }
        }

        public object OnUpdateFileProgress
        {
            set
            {
                _onUpdateFileProgressCommand = null;

                if (value.IsNotDbNull())
                {
                    _onUpdateFileProgressCommand = new ComObjectCommand(value);
                }
            }
        }

        public object OnUpdateStatus
        {
            set
            {
                _onUpdateStatusCommand = null;

                if (value.IsNotDbNull())
                {
                    _onUpdateStatusCommand = new ComObjectCommand(value);
                }
            }
        }

        public object OnUpdateFinish
        {
            set
            {
                _onUpdateFinishCommand = null;
                
                if (value.IsNotDbNull())
                {
                    _onUpdateFinishCommand = new ComObjectCommand(value);
                }
            }
        }

        void _IListUpdateEvents.OnFileDownload(string fileName)
        {
            // Each event handler below does nothing when its callback has not been set.
            if (_onUpdateFileDownloadCommand != null)
            {
                _onUpdateFileDownloadCommand.Execute(fileName);
            }
        }

        void _IListUpdateEvents.OnFileProgress(
                    uint addedDomains,
                    uint changedDomains,
                    uint deletedDomains,
                    uint addedKeywords,
                    uint changedKeywords,
                    uint deletedKeywords)
        {
            if (_onUpdateFileProgressCommand != null)
            {
                // The six counts are passed on in the same order they arrive.
                _onUpdateFileProgressCommand.Execute(
                    addedDomains, 
                    changedDomains, 
                    deletedDomains, 
                    addedKeywords, 
                    changedKeywords, 
                    deletedKeywords);
            }
        }

        void _IListUpdateEvents.OnStatus(int statusCode)
        {
            if (_onUpdateStatusCommand != null)
            {
                _onUpdateStatusCommand.Execute(statusCode);
            }
        }

        void _IListUpdateEvents.OnFinish(bool success)
        {
            if (_onUpdateFinishCommand != null)
            {
                // The callback runs first; then the sink unsubscribes and CurrentUpdate is
                // cleared, so a new update can start. The callbacks are not disposed here and stay
                // set for the next run.
                _onUpdateFinishCommand.Execute(success);
            }

            this.Unadvise();
            this.CurrentUpdate = null;
        }

        /// <summary>
        /// Disposes each command that exists and clears all four fields, so calling it twice is
        /// harmless.
        /// </summary>
        private void DisposeHandlers()
        {
            if (_onUpdateFileDownloadCommand != null)
            {
                _onUpdateFileDownloadCommand.Dispose();
            }

            _onUpdateFileDownloadCommand = null;

            if (_onUpdateFileProgressCommand != null)
            {
                _onUpdateFileProgressCommand.Dispose();
            }

            _onUpdateFileProgressCommand = null;

            if (_onUpdateStatusCommand != null)
            {
                _onUpdateStatusCommand.Dispose();
            }

            _onUpdateStatusCommand = null;

            if (_onUpdateFinishCommand != null)
            {
                _onUpdateFinishCommand.Dispose();
            }

            _onUpdateFinishCommand = null;
        }

        public void Dispose()
        {
            // Callbacks are released before the base class cleans up.
            this.DisposeHandlers();
            base.Dispose();
        }
    }
}
