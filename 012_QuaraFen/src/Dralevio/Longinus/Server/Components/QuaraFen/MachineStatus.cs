/*
 * Machine status codes from 0 to 16, with alarm variants beside the plain states. Each value is
 * marked EnumMember, so the data contract serializer writes it by name; a value added without the
 * mark would fail to serialize.
 */
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [DataContract(Namespace="")]
    public enum MachineStatus
    {
        [EnumMember] MachineDelete = 0,
        [EnumMember] Machine = 1,
        [EnumMember] IdleAlarm = 2,
        [EnumMember] Idle = 3,
        [EnumMember] Offline24h = 4,
        [EnumMember] OfflineAlarm = 5,
        [EnumMember] Offline = 6,
        [EnumMember] OfflineOver24h = 7,
        [EnumMember] OnlineAlarm = 8,
        [EnumMember] Online = 9,
        [EnumMember] ServiceAlarm = 10,
        [EnumMember] Service = 11,
        [EnumMember] Timeout24h = 12,
        [EnumMember] TimeoutAlarm = 13,
        [EnumMember] Timeout = 14,
        [EnumMember] TimeoutOver24h = 15,
        [EnumMember] UmtsTimeout = 16,
    }
}
