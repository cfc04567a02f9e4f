/*
 * Player settings contract. Its values persist through Load, which reports success as a bool, and
 * Save.
 */
using System;
namespace QuaraFen.Player.Contracts
{
    public interface IQuaraFenPlayerConfiguration
    {
        double PlayableCompletionPercentage { get; set; }

        double MinPlayableCompletionThresholdInSeconds { get; set; }

        double RestartIntervalInMinutes { get; set; }

        bool AllowTimedRestarts { get; set; }

        bool AllowRestartAfterSyncFail { get; set; }

        string IdleImagePath { get; set; }

		/// <summary>
		/// This is a Flags enum, so categories combine; for example, Campaign | Media gives 5.
		/// </summary>
		POPAILogLevel POPAILogLevel { get; set; }

        bool UseOfflineBroadcasts { get; set; }

        /// <summary>
        /// Together with RemoteControlLastPort, this defines the port range available for remote
        /// control.
        /// </summary>
        Int32 RemoteControlFirstPort { get; set; }

        Int32 RemoteControlLastPort { get; set; }

        bool Load();

        void Save();
    }    
}
