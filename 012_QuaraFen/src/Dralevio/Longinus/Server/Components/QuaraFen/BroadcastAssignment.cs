/*
 * Data contract linking a broadcast, by index, to a machine or a machine group; both targets are
 * nullable, and this class does not require either one to be set.
 */
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class BroadcastAssignment
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public int BroadcastIdx { get; set; }

        [DataMember]
        public int? MachineIdx { get; set; }

        [DataMember]
        public int? MachineGroupIdx { get; set; }
    }
}
