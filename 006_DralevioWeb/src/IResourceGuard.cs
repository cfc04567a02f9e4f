using System.Collections.Generic;
using System.Web;

namespace Dralevio.Web
{
    /// <summary>
    /// Defines the tyoe of WebDAV resource access.
    /// </summary>
    public enum ResourceAccessType
    {
        /// <summary>
        /// Passed to IResourceGuard.Check to say which kind of operation a request performs on the
        /// resource.
        /// </summary>
        Copy,
        Create,
        Delete,
        List,
        Move,
        Read,
        Write,
    }


    /// <summary>
    /// Defines the guard that is used for performing the checks about the WebDAV resource usage.
    /// </summary>
    public interface IResourceGuard
    {
        /// <summary>
        /// Checks if the user can use WebDAV resource.
        /// </summary>
        void Check(HttpContext context, long contentLength, ResourceAccessType accessType);

        /// <summary>
        /// Updates the current value.
        /// </summary>
        void UpdateCurrentValue(HttpContext context, long inBytes, long outBytes, long savedBytes, long deletedBytes);
    }
}
