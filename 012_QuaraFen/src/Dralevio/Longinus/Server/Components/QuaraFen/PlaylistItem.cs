/*
 * Data contract for one playlist entry: it points at an item by index and kind, may embed a
 * campaign or a media file, and carries repeat count, priority, natural length, temporal start and
 * end conditions and play conditions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class PlaylistItem
    {
        #region ctor

        /// <summary>
        /// PlayConditions starts empty so code-built items can add to it at once; deserialized
        /// items skip this constructor, so the list comes from the data and may be null.
        /// </summary>
        public PlaylistItem()
        {
            Version = "1.0.0.0";
            PlayConditions = new List<PlayCondition>();
        }

        #endregion

        #region Properties and fields

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Playlist_Idx { get; set; }

        [DataMember]
        public int RepeatCount { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public int Item_Idx { get; set; }

        [DataMember]
        public Campaign CampaignItem { get; set; }

        [DataMember]
        public string ItemKind { get; set; }

        [DataMember]
        public MediaFile MediaFile { get; set; }

        [DataMember]
        public double NaturalLength { get; set; }

        [DataMember]
        public TemporalCondition StartCondition { get; set; }

        [DataMember]
        public TemporalCondition EndCondition { get; set; }

        [DataMember]
        public List<PlayCondition> PlayConditions { get; set; }

        [DataMember]
        public bool ScriptControlled { get; set; }

        #endregion
    }
}
