using System;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    /// Data contract for one display machine and its current state.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Machine
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// TimeSpan offset of this machine's clock, kept per machine.
        /// </summary>
        [DataMember]
        public TimeSpan TimeOffset { get; set; }

        [DataMember]
        public bool Online { get; set; }

        [DataMember]
        public bool IsBroadcastPlayAllowed { get; set; }

        [DataMember]
        public bool IsQuaraFenRunning { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the machine currently runs the application that should be monitored.
        /// </summary>
        [DataMember]
        public bool MonitoredAppRunning { get; set; }

        [DataMember]
        public MachineStatus Status { get; set; }

        [DataMember]
        public bool HasQuaraFenSupport { get; set; }
    }
}
