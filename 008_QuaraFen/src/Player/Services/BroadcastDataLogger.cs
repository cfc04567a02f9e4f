/*
 * Writes POPAI log entries describing a loaded broadcast: one entry per distinct content item,
 * then for each campaign its channels followed by the campaign itself, and last the broadcast
 * name. Every entry is written at LogLevel.Full under the same source label. Nothing is written
 * when the configured POPAI log level is None. The logger and player configuration are resolved
 * from the container once, at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;
using Dralevio.Longinus.Server.Components.QuaraFen;

namespace QuaraFen.Player.Services
{
    public class BroadcastDataLogger
    {
        private ISiteRemoteClientMessageLogger log;
        private IQuaraFenPlayerConfiguration playerConfig;

        public BroadcastDataLogger(UnityContainer container)
        {
            this.log = container.Resolve<ISiteRemoteClientMessageLogger>();
            this.playerConfig = container.Resolve<IQuaraFenPlayerConfiguration>();
        }

        public void CreateLogs(Playlist broadcast)
        {
            //there is no need to do this unless the logging is on
            if(playerConfig.POPAILogLevel == POPAILogLevel.None)
            {
                return;
            }

            // Flattens campaign items, their channels, and each channel's playlist items, then
            // keeps only the first channel and content pair for each content Idx. Content shared
            // by several channels is therefore logged once, and any size fallback uses the first
            // channel's section. For example, item 7 in channels A and B gives one entry, sized
            // from A.
            var uniqueContentToLog = from campaign in broadcast.PlaylistItems
                                     from channel in campaign.CampaignItem.Channels
                                     from p in channel.Playlist.PlaylistItems
                                     select new { Channel = channel, Content = p } into i
                                     group i by i.Content.Idx into grp
                                     select grp.First();

            foreach (var i in uniqueContentToLog)
            {
                LogContent(i.Content, i.Channel);
            }

            // Keys on the playlist item object itself, so the same object appearing twice in
            // PlaylistItems makes ToDictionary throw. A channel used by several campaigns is
            // logged once per campaign.
            var uniqueCampaignsToLog = broadcast.PlaylistItems.ToDictionary(campaign => campaign, campaign => campaign.CampaignItem.Channels);           
            foreach (var i in uniqueCampaignsToLog)
            {
                LogCampaignContent(i.Key.CampaignItem, i.Value);
            }

            var message = string.Format("Broadcast loaded Name: \"{0}\"", broadcast.Name);
            log.Write(LogMessageType.POPAI, LogLevel.Full, message, "QuaraFen POPAI");
        }

        /// <summary>
        /// Logs every channel before the campaign line. Duration is read as seconds, so 90 prints
        /// as 00:01:30.
        /// </summary>
        private void LogCampaignContent(Campaign campaign, List<Channel> channels)
        {
            foreach(var channel in channels)
            {
                LogChannel(channel);
            }

            var message = string.Format("Campaign loaded Id \"{0}\" Name: \"{1}\" User: \"{2}\" Duration: \"{3}\"", campaign.Idx, campaign.Name, campaign.LastModifiedByUserName, TimeSpan.FromSeconds(campaign.Duration));
            log.Write(LogMessageType.PopaiCampaign, LogLevel.Full, message, "QuaraFen POPAI");
        }

        private void LogChannel(Channel channel)
        {
            var message = string.Format("Channel loaded Id: \"{0}\" Name: \"{1}\" Width: \"{2}\" Height: \"{3}\"", channel.Idx, channel.Name, channel.Section.Width, channel.Section.Height);
            log.Write(LogMessageType.PopaiChannel, LogLevel.Full, message, "QuaraFen POPAI");
        }

        /// <summary>
        /// A missing media file, or a natural width or height of zero, makes that dimension fall
        /// back to the channel section size and sets IsCalculatedResolution to true. For example, a
        /// 0×0 image in a 1920×1080 section logs 1920, 1080 and true.
        /// </summary>
        private void LogContent(PlaylistItem item, Channel channel)
        { 
            var calculatedResolution = false;

            var content_width = item.MediaFile == null ? 0 : item.MediaFile.NaturalWidth;
            if (content_width == 0)
            {
                content_width = channel.Section.Width;
                calculatedResolution = true;
            }

            var content_height = item.MediaFile == null ? 0 : item.MediaFile.NaturalHeight;
            if (content_height == 0)
            {
                content_height = channel.Section.Height;
                calculatedResolution = true;
            }

            var message = string.Format("Content loaded Id: \"{0}\" Name: \"{1}\" Duration: \"{2}\" Type: \"{3}\" Path: \"{4}\" Width: \"{5}\" Height: \"{6}\" IsCalculatedResolution: \"{7}\"",
                               item.Idx,
                               item.Name,
                               TimeSpan.FromSeconds(item.NaturalLength),
                               item.ItemKind,
                               item.MediaFile == null ? string.Empty : item.MediaFile.Path,
                               content_width.ToString(),
                               content_height.ToString(),
                               calculatedResolution);

            log.Write(LogMessageType.PopaiContent, LogLevel.Full, message, "QuaraFen POPAI");
        }
    }
}
