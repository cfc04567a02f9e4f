/*
 * Reports a team's current and maximum storage, both as long values, together with the team's
 * name.
 */
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace = "")]
    public class TeamStorageSizeInfo
    {
        [DataMember]
        public long Current { get; set; }

        [DataMember]
        public long Maximum { get; set; }

        [DataMember]
        public string TeamName { get; set; }
    }
}
