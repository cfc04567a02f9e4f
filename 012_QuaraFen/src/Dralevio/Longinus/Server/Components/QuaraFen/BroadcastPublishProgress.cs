/*
 * Data contract reporting how far a broadcast's publish has got: start flags, an outdated flag,
 * machine counts, an overall progress value and one progress entry per campaign, with Error
 * holding the failure text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class BroadcastPublishProgress
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public bool IsPublishTaskStarted { get; set; }

        [DataMember]
        public bool IsFilePublishStarted { get; set; }

        [DataMember]
        public bool IsOutdated { get; set; }

        [DataMember]
        public bool HasMachinesToSynchronize { get; set; }

        /// <summary>
        /// Public field rather than property; DataMember still serializes it, together with
        /// TotalMachines, so a completed-of-total machine count reaches the receiver.
        /// </summary>
        [DataMember]
        public int CompletedMachines;

        [DataMember]
        public int TotalMachines;

        [DataMember]
        public short Progress { get; set; }

        /// <summary>
        /// This is set when the publish process for the broadcast encountered an error.
        /// </summary>
        [DataMember]
        public string Error { get; set; }

        [DataMember]
        public IEnumerable<CampaignPublishProgress> CampaignProgress { get; set; }
    }
}
