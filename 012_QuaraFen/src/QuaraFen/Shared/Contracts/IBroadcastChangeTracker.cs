/*
 * Reports the current broadcast file and data paths and the play status; the change callbacks are
 * settable Action properties, so assigning one replaces any previous handler.
 */
using System;

namespace QuaraFen.Shared.Contracts
{
    public interface IBroadcastChangeTracker
    {
        #region Properties and fields

        string CurrentBroadcastXmlFilePath { get; }

        string CurrentBroadcastDataPath { get; }

        Action BroadcastPathChanged { get; set; }

        BroadcastPlayStatus BroadcastPlayStatus { get; }

        Action<BroadcastPlayStatus> BroadcastPlayStatusChanged { get; set; }

        #endregion
    }
}
