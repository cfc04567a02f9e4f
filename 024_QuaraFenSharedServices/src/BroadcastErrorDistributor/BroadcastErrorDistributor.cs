/*
 * Records playback errors as JSON-serialized failure entries in the blackboard service under the
 * Errors key prefix, and reports real errors to the client message log. SetError sends a root
 * playable, one with no parent, to a broadcast-level entry keyed by its playlist index. Any other
 * playable gets a per-item entry plus an entry under its root broadcast's key. All writes go
 * through SaveError, which stores on a background worker and drops communication failures.
 * ResetErrors removes every entry under the prefix.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Web.Script.Serialization;
using Unity;
using Dralevio.Common;
using Dralevio.Longinus.Common;
using Dralevio.Longinus.Common.Blackboard;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Playable;
using Errors = Dralevio.Longinus.Common.Blackboard.k_ClassPath<Dralevio.Longinus.Common.Blackboard.CtS.QuaraFen.Broadcast.Errors>;

namespace QuaraFen.Shared.Services.BroadcastErrorDistributor
{
    public class BroadcastErrorDistributor : IBroadcastErrorDistributor
    {
        public BroadcastErrorDistributor
        (
            IUnityContainer container,
            IBlackboardServiceProvider blackboardServiceProvider,
            ILogger logger,
            ISiteRemoteClientMessageLogger clientMessageLogger
        )
        {
            this.blackboardServiceProvider = blackboardServiceProvider;
            this.clientMessageLogger = clientMessageLogger;
            this.logger = logger;
        }

        public void ResetErrors(bool includeSubItems = true)
        {
            try
            {
                // The trailing "*" makes this one call clear every error entry, broadcast-level
                // and per-item alike.
                blackboardServiceProvider.BlackboardService.RemoveAllItems(Errors.FP + "*");
            }
            catch (CommunicationException)
            {
                return;
            }
        }

        public void SetError(IPlayable faultedPlayable)
        {
            if (faultedPlayable.ParentPlayable == null)
            {
                SetBroadcastError(faultedPlayable);
                return;
            }

            SetGenericError(faultedPlayable);
        }

        private void SetBroadcastError(IPlayable faultedPlayable)
        {
            // A root with playlist index 4 maps to "Broadcast_4", the same key SetGenericError
            // writes for errors below that root.
            var key = string.Format("Broadcast_{0}", (faultedPlayable as PlaylistPlayable).PlaylistIdx);
            var isNewError = true;

            try
            {
                var blackboardItem = default(r_Expirable);
                // Keeps the first recorded error: a stored entry whose code is not None blocks the
                // write. A stored None, a missing entry or any read or parse failure lets the new
                // failure through.
                if (blackboardServiceProvider.BlackboardService.TryGetItem(Errors.FP + key, out blackboardItem))
                {
                    var s = (string)blackboardItem.Value;
                    var f = new JavaScriptSerializer().Deserialize<BroadcastFailure>(s);
                    isNewError = f.ErrorCode == BroadcastErrorCode.None;
                }
            }
            catch { }

            if (!isNewError)
            {
                return;
            }

            var failure = new BroadcastFailure
            {
                Date = DateTime.Now,
                ErrorCode = faultedPlayable.LastError.Code,
                ErrorDetails = faultedPlayable.LastError.Details,
                MachineIdx = -1,
                CampaignIdx = -1
            };

            // Saved even for a None code, which keeps the slot open: the next call still reads
            // None and overwrites it. Only non-None codes go to the client log below.
            SaveError(key, failure);
            
            if (faultedPlayable.LastError.Code == BroadcastErrorCode.None)
            {
                return;
            }

            clientMessageLogger.Write(LogMessageType.HostEvent, LogLevel.Error, string.Format("Broadcast: '{0}' reported an error ({1}: {2})",
                (faultedPlayable as PlaylistPlayable).PlaylistIdx,
                faultedPlayable.LastError.Code,
                faultedPlayable.LastError.Details));
        }

        private void SetGenericError(IPlayable faultedPlayable)
        {
            if (faultedPlayable.PlaylistItem == null)
            {
                return;
            }

            // The walk starts at the parent, so the faulted playable never counts as its own
            // campaign. With no CampaignPlayable ancestor nothing is recorded.
            var campaignPlayable = faultedPlayable;
            do
            {
                campaignPlayable = campaignPlayable.ParentPlayable;
            } while (campaignPlayable != null && !(campaignPlayable is CampaignPlayable));

            if (campaignPlayable == null)
            {
                return;
            }

            var failure = new BroadcastFailure
            {
                Date = DateTime.Now,
                ErrorCode = faultedPlayable.LastError.Code,
                ErrorDetails = faultedPlayable.LastError.Details,
                MachineIdx = -1,
                CampaignIdx = campaignPlayable.PlaylistItem.CampaignItem.Idx
            };

            // Logged locally before saving; the same text goes to the client log at the end.
            if (faultedPlayable.LastError.Code != BroadcastErrorCode.None)
            {
                logger.Log(LogLevel.Error, string.Format("Playable '{0}' reported an error ({1}: {2})",
                    faultedPlayable.StoryboardElement.Name,
                    faultedPlayable.LastError.Code,
                    faultedPlayable.LastError.Details), "Application");
            }

            // The per-item key joins campaign index and item index: campaign 7 and item 3 give
            // "7_3".
            var key = string.Format("{0}_{1}", campaignPlayable.PlaylistItem.CampaignItem.Idx, faultedPlayable.PlaylistItem.Idx);
            SaveError(key, failure);

            var p = faultedPlayable;
            while (p.ParentPlayable != null)
            {
                p = p.ParentPlayable;
            }

            // The same failure is also stored under the root broadcast's key. Unlike
            // SetBroadcastError, this write does not check for an error already stored there, so
            // the latest item error replaces it.
            var key2 = string.Format("Broadcast_{0}", (p as PlaylistPlayable).PlaylistIdx);
            SaveError(key2, failure);

            if (faultedPlayable.LastError.Code != BroadcastErrorCode.None)
            {
                clientMessageLogger.Write(LogMessageType.HostEvent, LogLevel.Error, string.Format("Playable: '{0}' reported an error ({1}: {2})",
                    faultedPlayable.StoryboardElement.Name,
                    faultedPlayable.LastError.Code,
                    faultedPlayable.LastError.Details));
            }

        }

        private void SaveError(string key, BroadcastFailure failure)
        {
            // Each call gets its own worker, so the two writes from SetGenericError run
            // independently and their completion order is not fixed; this method returns before
            // anything is stored.
            var bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(
                (s, e) =>
                    {
                        var serializer = new JavaScriptSerializer();
                        // Serialization happens on the worker after the caller has returned, so
                        // the failure object is read later than SaveError is called.
                        var value = serializer.Serialize(failure);
                        try
                        {
                            blackboardServiceProvider.BlackboardService.SetItem(Errors.FP + key, new r_Expirable(value));
                        }
                        catch (CommunicationException)
                        {
                            return;
                        }
                    });
            bw.RunWorkerAsync();
        }

        private IBlackboardServiceProvider blackboardServiceProvider;
        private ISiteRemoteClientMessageLogger clientMessageLogger;
        private ILogger logger;
    }
}
