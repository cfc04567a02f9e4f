using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    /// Numeric values are part of the contract, so members must not be reordered or renumbered.
    /// </summary>
    [DataContract(Namespace="")]
    public enum MachineStatus
    {
        MachineDelete = 0,
        Machine = 1,
        IdleAlarm = 2,
        Idle = 3,
        Offline24h = 4,
        OfflineAlarm = 5,
        Offline = 6,
        OfflineOver24h = 7,
        OnlineAlarm = 8,
        Online = 9,
        ServiceAlarm = 10,
        Service = 11,
        Timeout24h = 12,
        TimeoutAlarm = 13,
        Timeout = 14,
        TimeoutOver24h = 15,
        UmtsTimeout = 16,
    }
}
