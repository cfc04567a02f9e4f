using System;
using System.Net;

namespace QuaraFen.Shared.Contracts
{
    /// <summary>
    ///     Creates web requests that carry the player's credentials or authentication cookie.
    /// </summary>
    public interface IWebRequestFactory
    {
        HttpWebRequest CreateWebRequest(Uri requestUri, string method, string userName, string password);

        void CreateWebRequest(Uri requestUri, string method, bool authenticate, Action<HttpWebRequest> completedAction);

        void CreateWebRequestWithAuthCookie(Uri requestUri, string method, Action<HttpWebRequest> completedAction);

        void RefreshAuthCookie(Action<string, string> completedAction);

        string CookieUserName { get; }

        string SessionId { get; }

        string CookiePassword { get; }

        string SecurityCookie { get; }

        string WebDavSecurityCookie { get; }

        string CookieTeamIdx { get; }
    }
}
