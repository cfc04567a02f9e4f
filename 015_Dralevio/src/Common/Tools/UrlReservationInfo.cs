/*
 * Holds a URL prefix reservation and the account it is granted to, resolving the account name on
 * demand.
 */
using System;
using System.Security.Principal;

namespace Dralevio.Common.Tools
{
    public class UrlReservationInfo
    {
        /// <summary>
        /// The prefix must not be null; a null SID is accepted and makes AccountName return null.
        /// </summary>
        public UrlReservationInfo(string urlPrefix, SecurityIdentifier accountSid)
        {
            if (urlPrefix == null)
            {
                throw new ArgumentNullException("urlPrefix");
            }
            UrlPrefix = urlPrefix;
            AccountSid = accountSid;
        }

        public string UrlPrefix { get; private set; }
        public SecurityIdentifier AccountSid { get; private set; }

        /// <summary>
        /// Translates the SID on every read; a SID with no account mapping makes Translate throw
        /// IdentityNotMappedException.
        /// </summary>
        public string AccountName
        {
            get
            {
                if (AccountSid == null)
                {
                    return null;
                }
                return AccountSid.Translate(typeof (NTAccount)).Value;
            }
        }
    }
}
