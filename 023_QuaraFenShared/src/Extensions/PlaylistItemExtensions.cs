/*
 * Provides copy and query helpers for PlaylistItem and MediaFile. CopyFrom on a playlist item
 * overwrites its scalar fields from a source and builds new MediaFile, start and end
 * TemporalCondition objects and new PlayCondition entries. It returns the same target so calls can
 * be chained. The MediaFile overload does the same for a media file with plain assignments and is
 * reused by the playlist copy. GetContentArea reads the content area from an item's play
 * conditions.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.IO;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;
using Dralevio.Longinus.Server.Components.QuaraFen;
using QuaraFen.Shared.Contracts;
using QuaraFen.Shared.Events;
using QuaraFen.Shared;

namespace QuaraFen.Shared.Extensions
{
    public static class PlaylistItemExtensions
    {
        /// <summary>
        /// Requires source.MediaFile, source.StartCondition, source.EndCondition,
        /// source.PlayConditions and the target's PlayConditions to be non-null, since each is
        /// dereferenced without a check.
        /// </summary>
        public static PlaylistItem CopyFrom(this PlaylistItem thisPlaylistItem, PlaylistItem source)
        {
            thisPlaylistItem.Version = source.Version;
            thisPlaylistItem.Idx = source.Idx;
            thisPlaylistItem.Name = source.Name;
            thisPlaylistItem.Playlist_Idx = source.Playlist_Idx;
            thisPlaylistItem.RepeatCount = source.RepeatCount;
            thisPlaylistItem.Priority = source.Priority;
            thisPlaylistItem.Item_Idx = source.Item_Idx;
            // Unlike MediaFile and the conditions below, CampaignItem is assigned directly rather
            // than rebuilt.
            thisPlaylistItem.CampaignItem = source.CampaignItem;
            thisPlaylistItem.ItemKind = source.ItemKind;
            thisPlaylistItem.ScriptControlled = source.ScriptControlled;
            thisPlaylistItem.MediaFile = new MediaFile().CopyFrom(source.MediaFile);
            thisPlaylistItem.NaturalLength = source.NaturalLength;

            thisPlaylistItem.StartCondition = new TemporalCondition
            {
                DateTime = source.StartCondition.DateTime,
                Idx = source.StartCondition.Idx,
                OffsetInSeconds = source.StartCondition.OffsetInSeconds,
                RecurrenceIntervalInSeconds = source.StartCondition.RecurrenceIntervalInSeconds,
                PauseInDeciSeconds = source.StartCondition.PauseInDeciSeconds,
                TimeOfDay = source.StartCondition.TimeOfDay,
                Weekday = source.StartCondition.Weekday
            };

            thisPlaylistItem.EndCondition = new TemporalCondition
            {
                DateTime = source.EndCondition.DateTime,
                Idx = source.EndCondition.Idx,
                OffsetInSeconds = source.EndCondition.OffsetInSeconds,
                RecurrenceIntervalInSeconds = source.EndCondition.RecurrenceIntervalInSeconds,
                PauseInDeciSeconds = source.EndCondition.PauseInDeciSeconds,
                TimeOfDay = source.EndCondition.TimeOfDay,
                Weekday = source.EndCondition.Weekday
            };

            // Copied conditions are appended to the target's existing list, which is not cleared
            // first; copying onto an item that already has two conditions from a source with three
            // leaves five.
            foreach (PlayCondition cond in source.PlayConditions)
            {
                var newcond = new PlayCondition();

                newcond.Idx = cond.Idx;
                newcond.Value = cond.Value;
                newcond.PlaylistItemIdx = cond.PlaylistItemIdx;
                newcond.Type = cond.Type;

                thisPlaylistItem.PlayConditions.Add(newcond);
            }

            return thisPlaylistItem;
        }

        public static ContentArea GetContentArea(this PlaylistItem thisPlaylistItem)
        {
            // ContentArea1 is the result when PlayConditions is null or holds no ContentArea
            // condition.
            var result = ContentArea.ContentArea1;
            if (thisPlaylistItem.PlayConditions != null)
            {
                // With several ContentArea conditions, only the first in list order is used.
                var contentAreaCondition = thisPlaylistItem.PlayConditions.Where(cond => cond.Type == PlayConditionType.ContentArea).FirstOrDefault();
                if (contentAreaCondition != null)
                {
                    // Value must be an integer string: "2" yields (ContentArea)2, while a
                    // non-numeric value makes int.Parse throw a FormatException. The cast does not
                    // check that the number names a defined member.
                    result = (ContentArea)(int.Parse(contentAreaCondition.Value, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return result;
        }

        public static MediaFile CopyFrom(this MediaFile thisMediaFile, MediaFile source)
        {
            thisMediaFile.BackgroundColor = source.BackgroundColor;
            thisMediaFile.CustomSettings = source.CustomSettings;
            thisMediaFile.Idx = source.Idx;
            thisMediaFile.MarginBottom = source.MarginBottom;
            thisMediaFile.MarginLeft = source.MarginLeft;
            thisMediaFile.MarginRight = source.MarginRight;
            thisMediaFile.MarginTop = source.MarginTop;
            thisMediaFile.NaturalHeight = source.NaturalHeight;
            thisMediaFile.NaturalWidth = source.NaturalWidth;
            thisMediaFile.Order = source.Order;
            thisMediaFile.Path = source.Path;
            thisMediaFile.SizeInBytes = source.SizeInBytes;
            thisMediaFile.TransitionDuration = source.TransitionDuration;
            thisMediaFile.TransitionEffect = source.TransitionEffect;
            thisMediaFile.Type = source.Type;
            thisMediaFile.BackgroundFilePath = source.BackgroundFilePath;
            thisMediaFile.CampaignIdx = source.CampaignIdx;
            // Every member is assigned directly, so any reference-typed member here is shared with
            // the source instead of rebuilt, unlike the objects rebuilt in the playlist copy.
            thisMediaFile.AssociatedFiles = source.AssociatedFiles;

            return thisMediaFile;
        }
    }
}
