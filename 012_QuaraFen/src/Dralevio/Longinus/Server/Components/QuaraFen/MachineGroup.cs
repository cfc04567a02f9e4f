/*
 * Data contract naming a group of machines by index and name, with its member machines as a
 * serialized sequence.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class MachineGroup
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IEnumerable<Machine> Machines { get; set; }
    }
}
