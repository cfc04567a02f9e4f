using System;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    /// Data contract for the publish progress of one campaign.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CampaignPublishProgress
    {
        [DataMember]
        public int Idx { get; set; }

        /// <summary>
        /// Progress is a short, so its range is limited to what a short can hold.
        /// </summary>
        [DataMember]
        public short Progress { get; set; }

        /// <summary>
        ///     This is set when the publish process for the campaign encountered an error.
        /// </summary>
        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public bool IsOutdated { get; set; }

        [DataMember]
        public bool IsCompleted { get; set; }
    }
}
