using System;
using System.Runtime.Serialization;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    /// <summary>
    /// Data contract for a start or end condition given by a date, a time of day, weekdays or a
    /// recurrence.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TemporalCondition
    {
        [DataMember]
        public int Idx { get; set; }

        [DataMember]
        public DateTime? DateTime { get; set; }

        /// <summary>
        ///     Indicates the time of day in seconds that takes offsets into the 24-hour logic, e.g. -120 is also valid.
        /// </summary>
        [DataMember]
        public double? OffsetInSeconds { get; set; }

        /// <summary>
        /// Weekday is a flags value, so several days can be combined, for example Monday and Friday
        /// give 34.
        /// </summary>
        [DataMember]
        public Weekday Weekday { get; set; }

        /// <summary>
        ///     Indicates the time of day in seconds. This is always a positive value between 0 and 86.400 (24h).
        /// </summary>
        [DataMember]
        public int? TimeOfDay { get; set; }

        /// <summary>
        /// Null means the condition does not recur.
        /// </summary>
        [DataMember]
        public int? RecurrenceIntervalInSeconds { get; set; }

        /// <summary>
        ///     When the end condition is a playable, it is possible to specify a pause.
        ///     Pause is indicated in one-tenth of seconds, e.g.
        ///     pauseInDeciSeconds = 10 indicates a pause of 1 seconds.
        /// </summary>
        [DataMember]
        public int? PauseInDeciSeconds { get; set; }
    }

}
