/*
 * Groups one broadcast with its assigned machines, recorded failures and publish progress for
 * monitoring; all four are public serialized fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class MonitorBroadcastInfo
    {
        [DataMember]
        public Playlist Broadcast;

        [DataMember]
        public List<Machine> AssignedMachines;

        [DataMember]
        public List<BroadcastFailure> Failures;

        [DataMember]
        public BroadcastPublishProgress PublishProgress;
    }
}
