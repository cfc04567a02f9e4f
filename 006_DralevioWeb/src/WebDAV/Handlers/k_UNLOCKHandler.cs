/*
 * Handles UNLOCK by resolving the request path, checking that the resource exists and is writable,
 * and removing the lock named by the Lock-Token header from the per-context lock pool. It answers
 * 204 on success.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_UNLOCKHandler : k_HandlerBase
    {
        public k_UNLOCKHandler()
        {
        }

        public k_UNLOCKHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        {
        }

        #region k_HandlerBase

        protected override Object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // All work is done in WriteResponse, so no request data is passed along.
            return null;
        }

        protected override void WriteResponse(Object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null)
            {
                throw CreateUnauthorizedRequestException();
            }

            k_LockPool lk_LockPool = EnsureLockPool(ak_Context);

            HttpRequest lk_Request = ak_Context.Request;

            // The path comes from the request's Path rather than from a full URI. As in LOCK,
            // dot-prefixed names and missing resources give 404, and read-only ones give 403.
            String ls_Path = HRefToPath(ms_VirtualRoot, lk_Request.Path, lk_FS);
            if (Path.GetFileName(ls_Path).StartsWith("."))
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }

            FileAttributes le_Attrs;
            if (!lk_FS.TryGetAttributes(ls_Path, out le_Attrs))
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }

            if ((le_Attrs & FileAttributes.ReadOnly) != 0)
            {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            var lk_LockTokens = ReadLockTokens(lk_Request, "Lock-Token", lk_FS);

            Guid lk_LockToken = Guid.Empty;
            // A missing or empty token is a bad request. A token that matches no lock on this path
            // gives 424, and nothing is unlocked.
            if (lk_LockTokens.TryGetValue(string.Empty, out lk_LockToken)
                && lk_LockToken != Guid.Empty)
            {
                var lk_LockInfo = lk_LockPool.GetLock(ls_Path, lk_LockToken, false);
                if (lk_LockInfo == null)
                {
                    throw CreateHttpException(424);
                }

                lk_LockPool.Unlock(lk_LockInfo, false);

                ak_Response.StatusCode = (Int32)HttpStatusCode.NoContent;
            }
            else
            {
                throw CreateBadRequestException();
            }


            //Save locks
            if (ak_Context.Request.Headers["Persistent"] == "true")
            {
                // The save happens only when the Persistent header is exactly "true" and the
                // unlock succeeded, since every failure above throws first.
                lk_LockPool.SaveToFile();
            }
        }
        #endregion
    }
}
