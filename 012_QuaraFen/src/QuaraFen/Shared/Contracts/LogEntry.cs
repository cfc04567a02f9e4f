using System;
using System.Runtime.Serialization;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Represents a log entry.
    /// </summary>
    [DataContract]
    public class LogEntry
    {
        #region ctor

        /// <summary>
        /// Context defaults to "Application", the same default that ILogger uses.
        /// </summary>
        public LogEntry(DateTime dateTime, string level, string message, string context = "Application")
        {
            DateTime = dateTime;
            Level = level;
            Message = message;
            Context = context;
        }
        #endregion
        /// <summary>
        ///     Contains the date and time of the log entry.
        /// </summary>
        [DataMember]
        public DateTime DateTime { get; set; }

        /// <summary>
        ///     Contains the level of the log entry.
        /// </summary>
        [DataMember]
        public string Level { get; set; }
        
        /// <summary>
        ///     Contains the message of the log entry.
        /// </summary>
        [DataMember]
        public string Message { get; set; }

        /// <summary>
        ///     Contains additional context for the log entry.
        /// </summary>
        [DataMember]
        public string Context { get; set; }
    }
}
