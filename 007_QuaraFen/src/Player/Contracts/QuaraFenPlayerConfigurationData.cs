/*
 * Declares the player's configuration settings, including the idle image path and the remote
 * control port range read by the control, together with a flags enum that selects which categories
 * are logged.
 */
using System;
using Dralevio.Common;
using System.Xml.Serialization;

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
        POPAILogLevel POPAILogLevel { get; set; }
        Boolean UseOfflineBroadcasts { get; set; }
        int RemoteControlFirstPort { get; set; }
        int RemoteControlLastPort { get; set; }
        bool Load();
        void Save();
    }

    [Flags]
    public enum POPAILogLevel
    {
        None = 0,
        Campaign = 1,
        Playlist = 2,
        Media = 4,
        /// <summary>
        /// All combines the three single-bit flags, so its value is 1 | 2 | 4 = 7.
        /// </summary>
        All = Campaign | Playlist | Media
    }
}
