/*
 * Provides an IWebRequestFactory in which every request method and most properties throw
 * NotSupportedException. Only SecurityCookie and WebDavSecurityCookie return a value, an empty
 * string, so callers can read those two without an exception.
 */
using System;
using System.ServiceModel.Channels;
using QuaraFen.Shared.Contracts;
using System.Net;

namespace QuaraFen.Shared.Services.Web
{
    internal class WebRequestFactory : IWebRequestFactory
    {
        /// <summary>
        /// Any caller that reaches a request, cookie-refresh or credential member must handle
        /// NotSupportedException, because no request is ever created and no completion callback is
        /// ever invoked.
        /// </summary>
        public HttpWebRequest CreateWebRequest(Uri requestUri, string method, string userName, string password)
        {
             throw new NotSupportedException();
        }

        public void CreateWebRequest(Uri requestUri, string method, bool authenticate, Action<HttpWebRequest> completedAction)
        {
            throw new NotSupportedException();
        }

        public void CreateWebRequestWithAuthCookie(Uri requestUri, string method, Action<HttpWebRequest> completedAction)
        {
            throw new NotSupportedException();
        }

        public void RefreshAuthCookie(Action<string, string> completedAction)
        {
            throw new NotSupportedException();
        }

        public string CookieUserName
        {
            get { throw new NotSupportedException(); }
        }

        public string SessionId
        {
            get { throw new NotSupportedException(); }
        }

        public string CookiePassword
        {
            get { throw new NotSupportedException(); }
        }

        public string SecurityCookie
        {
            get { return ""; }
        }

        public string WebDavSecurityCookie
        {
            get { return ""; }
        }

        public string CookieTeamIdx
        {
            get { throw new NotSupportedException(); }
        }
    }
}
