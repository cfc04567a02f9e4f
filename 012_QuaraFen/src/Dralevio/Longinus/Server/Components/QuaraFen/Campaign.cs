/*
 * Data contracts for campaign content: a campaign holds channels and layouts, and each channel
 * points at a playlist, a resource and a section. QuaraFenCommand carries a command id and its
 * text, and BroadcastFailure records one error on one machine for a campaign. Every contract uses
 * an empty namespace, so serialized elements carry no XML namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class Campaign
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime Created { get; set; }

        [DataMember]
        public DateTime Modified { get; set; }

        [DataMember]
        public string LastModifiedByUserName { get; set; }

        [DataMember]
        public string CreatedByUserName { get; set; }

        [DataMember]
        public int Team_Idx { get; set; }

        [DataMember]
        public List<Channel> Channels { get; set; }

        [DataMember]
        public List<Layout> Layouts { get; set; }

        [DataMember]
        public long TotalSize { get; set; }

        [DataMember]
        public float Duration { get; set; }

        /// <summary>
        /// Null when no user is editing the campaign; EditingUserName is a separate member, and
        /// nothing here keeps the two in step.
        /// </summary>
        [DataMember]
        public int? EditingUserIdx { get; set; }

        [DataMember]
        public string EditingUserName { get; set; }

        [DataMember]
        public CampaignStatus Status { get; set; }
    }

    [DataContract(Namespace = "")]
    public class Channel
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public int Campaign_Idx { get; set; }

        [DataMember]
        public int Playlist_Idx { get; set; }

        [DataMember]
        public int Resource_Idx { get; set; }

        /// <summary>
        /// Tells which kind of object Resource_Idx refers to: Section, Layout or Machine.
        /// </summary>
        [DataMember]
        public ResourceTypes ResourceType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Playlist Playlist { get; set; }

        [DataMember]
        public Section Section { get; set; }
    }

    [DataContract(Namespace = "")]
    public class QuaraFenCommand : global::QuaraFen.Shared.Contracts.IQuaraFenCommandInfo
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Content { get; set; }
    }

    [DataContract(Namespace = "")]
    public class BroadcastFailure
    {
        [DataMember]
        public int CampaignIdx { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int MachineIdx { get; set; }

        /// <summary>
        /// Only the code; ErrorDetails holds any free text about the failure.
        /// </summary>
        [DataMember]
        public BroadcastErrorCode ErrorCode { get; set; }

        [DataMember]
        public string ErrorDetails { get; set; }
    }
}
