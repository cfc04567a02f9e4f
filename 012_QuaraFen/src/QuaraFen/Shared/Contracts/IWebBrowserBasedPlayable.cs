using System;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     A playable that a web browser shows.
    /// </summary>
    public interface IWebBrowserBasedPlayable : IPlayable
    {
        Uri GetWebPageUri();

        string DummyContentDescription { get; }
    }
}
