/*
 * Creates a directory for a MKCOL request. All checks and the creation run in ReadRequest, in a
 * fixed order: resource guard, file system lookup, parent existence and read-only state, hidden
 * name, existing target, then locks on the parent, each failure throwing an HTTP exception.
 * WriteResponse only sets the 201 status.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV.Handlers
{
    /// <summary>
    /// Handles the MKCOL command.
    /// </summary>
    public class k_MKCOLHandler : k_HandlerBase
    {
        #region Constructor/Destructor

        /// <summary>
        /// DONT USE DONT USE DONT USE
        /// Don't use the parameterless constructor.
        /// </summary>
        public k_MKCOLHandler()
        {
        }

        /// <summary>
        /// Initializes a handler that will set the supplied virtual root.
        /// </summary>
        /// <param name="as_VirtualRoot">The virtual root that will be set in this instance.</param>
        public k_MKCOLHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot) :
            base(resourceGuard, ak_FSSource, as_VirtualRoot) { }

        #endregion

        #region Request Handling Overrides

        /// <summary>
        /// All work happens while the request is read; the returned 201 becomes the request data,
        /// which WriteResponse does not read.
        /// </summary>
        protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // The Create check runs first, before the file system is even looked up.
            CallResourceGuard(ak_Context, 0, ResourceAccessType.Create);

            var fs = GetFileSystem(ak_Context);
            if (fs == null)
                throw CreateUnauthorizedRequestException();
            var lk_LockPool = EnsureLockPool(ak_Context);
            // Trailing separators are trimmed so GetDirectoryName gives the real parent, e.g.
            // "/a/b/" becomes "/a/b" with parent "/a".
            var ls_Path = HRefToPath(ms_VirtualRoot, ak_Request.Path, false, fs).TrimEnd(fs.DirectorySeparator);
            string ls_ParentPath = fs.GetDirectoryName(ls_Path);

            // Check parent's lock
            k_FileInfo resourceInfo;
            // A missing parent gives 409, since the new directory would have no place to go.
            if (!fs.TryGet(ls_ParentPath, new r_FileProperties(
                e_FilePropertyMask.LastWriteTime |
                e_FilePropertyMask.Attributes |
                e_FilePropertyMask.IsDirectory), out resourceInfo))
                throw CreateHttpException(HttpStatusCode.Conflict);

            if (resourceInfo.IsReadOnly)
                throw CreateHttpException(HttpStatusCode.Forbidden);
            if (Path.GetFileName(ls_Path).StartsWith(".")) // Access to hidden files not allowed.
                throw CreateHttpException(HttpStatusCode.Forbidden);
            // Any existing item at the target path, file or directory, gives 405.
            if (fs.Exists(ls_Path))
                throw CreateHttpException(HttpStatusCode.MethodNotAllowed);

            var ak_LockTokens = ReadLockTokens(ak_Request, "If", fs);
            // Locks are checked on the parent path using tokens from the If header; a true result
            // gives 423.
            if (IsResourceLockedForMe(lk_LockPool, ls_ParentPath, ak_LockTokens))
                throw CreateHttpException(423 /* HTTP/1.1 Locked */);

            // Make the directory
            try
            {
                fs.CreateDirectory(ls_Path);

                // When the request's InheritHiddenHeader is "true" and the parent is hidden, the
                // new directory gets Hidden added to its current attributes.
                if (ak_Context.Request.Headers[InheritHiddenHeader] == "true" && resourceInfo.IsHidden)
                    fs.SetAttributes(ls_Path, fs.GetAttributes(ls_Path) | FileAttributes.Hidden);

                return 201;
            }
            catch (UnauthorizedAccessException)
            {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }
            catch (IOException)
            {
                // Other IO failures during creation or attribute setting are reported as 507.
                throw CreateHttpException(507 /* HTTP/1.1 InsufficientStorage */);
            }
        }

        protected override void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            ak_Response.StatusCode = 201;
        }

        #endregion
    }
}
