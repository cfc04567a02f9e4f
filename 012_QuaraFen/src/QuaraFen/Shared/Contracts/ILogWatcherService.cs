using System.ServiceModel;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Contains information about the service responsible for sending a log entry.
    /// </summary>
    [ServiceContract()]
    public interface ILogWatcherService
    {
        #region Methods

        /// <summary>
        /// WCF operation that receives one log entry.
        /// </summary>
        [OperationContract]
        void SendLogEntry(LogEntry entry);
        #endregion
    }
}
