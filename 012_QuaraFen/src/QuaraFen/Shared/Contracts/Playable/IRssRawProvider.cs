using System;

namespace QuaraFen.Shared.Contracts.Playable
{
    /// <summary>
    ///     Fetches the raw text of a feed from its address.
    /// </summary>
    public interface IRssRawProvider
    {
        Uri SourceUri { get; }

        TimeSpan UpdateInterval { get; set; }

        Action<string> ContentUpdated { get; set; }

        Action<Exception> ContentUpdateError { get; set; }

        void BeginGetData(Action<string> contentUpdated, Action<Exception> error);

        void BeginGetData();

        void StartAutomaticUpdate();

        void StopAutomaticUpdate();
    }
}
