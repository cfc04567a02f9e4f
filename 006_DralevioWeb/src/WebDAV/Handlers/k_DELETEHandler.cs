/*
 * Deletes a single file or a folder tree. ReadRequest asks the resource guard for a Delete with
 * size 0 and keeps the request path and the If header's lock tokens. WriteResponse maps the path,
 * refuses the root, and needs an existing writable parent and a writable target. A file is checked
 * for locks, deleted, unlocked and its length reported to the guard. A folder's size is measured
 * first; TryDeleteDirectoryRecursively is then driven through PreCondition, PostCondition and
 * ErrorCondition, which share one k_ConditionalParameter holding the lock pool, the tokens and the
 * failure list. No failures gives 204; otherwise a 207 lists each failed href and status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_DELETEHandler : k_HandlerBase
    {
        /// <summary>
        /// Per-item check for the recursive delete. A read-only item gives 403 and an item that
        /// IsResourceLockedForMe reports as locked gives 423; both are thrown as HttpException
        /// rather than returned, and otherwise the method returns true.
        /// </summary>
        private bool PreCondition(IFileSystem ak_FileSystem, String as_Path,
            IFileItem ak_PhysItem, Object ak_Parameter)
        {
            if (ak_PhysItem.IsReadOnly) {
                throw CreateHttpException((int) HttpStatusCode.Forbidden);
            }

            var cp = ((k_ConditionalParameter) ak_Parameter);
            if (IsResourceLockedForMe(cp.LockPool, as_Path, cp.Tokens)) {
                throw CreateHttpException(423); // 423 Locked
            }

            return true;
        }

        private bool PostCondition(IFileSystem ak_FileSystem,
            String as_Path, IFileItem ak_PhysItem, Object ak_Parameter)
        {
            var cp = (k_ConditionalParameter) ak_Parameter;
            // Releases every lock recorded under the path through the shared lock pool, then
            // returns true.
            cp.LockPool.UnlockAll(as_Path);
            return true;
        }

        /// <summary>
        /// Maps an exception to the status recorded for one item. Example: an HttpException
        /// carrying 423, as PreCondition throws, yields 423; an IOException of neither not-found
        /// kind falls through to 409.
        /// </summary>
        private static HttpStatusCode GetStatucCodeForException(Exception ak_Exc)
        {
            if (ak_Exc is FileNotFoundException || ak_Exc is DirectoryNotFoundException) {
                return HttpStatusCode.NotFound;
            }

            if (ak_Exc is UnauthorizedAccessException) {
                return HttpStatusCode.Forbidden;
            }

            if (ak_Exc is HttpException) {
                return (HttpStatusCode) ((HttpException) ak_Exc).GetHttpCode();
            }

            return HttpStatusCode.Conflict;
        }

        private bool ErrorCondition(IFileSystem ak_FileSystem, String as_Path,
            IFileItem ak_PhysItem, Exception ak_Exception, Object ak_Parameter)
        {
            var cp = (k_ConditionalParameter) ak_Parameter;
            // The href comes from the file-system path through PathToHRef, with no scheme or
            // server prefixed here.
            cp.Responses.Add(new r_ResourceResponseStatus(
                    PathToHRef(ms_VirtualRoot, as_Path, ak_FileSystem), GetStatucCodeForException(ak_Exception)));
            return true;
        }
        public k_DELETEHandler()
        { }

        public k_DELETEHandler(
            IResourceGuard resourceGuard,
            IFileSystemSource ak_FSSource,
            String as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        { }

    //  Overridden ------------------------------------------------------------------

        protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // The guard is called with size 0 before the file system is even resolved; the sizes
            // actually freed are reported later through UpdateResourceGuard.
            CallResourceGuard(ak_Context, 0, ResourceAccessType.Delete);

            IFileSystem ak_FS = GetFileSystem(ak_Context);

            if (ak_FS == null) {
                throw CreateUnauthorizedRequestException();
            }

            // The request path is stored as sent and is mapped to a file-system path with
            // HRefToPath only in WriteResponse.
            return new r_RequestData()
            {
                ms_Path = ak_Request.Path,
                mk_LockTokens = ReadLockTokens(ak_Request, "If", ak_FS)
            };
        }

        protected override void WriteResponse(
            object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            IFileSystem ak_FS = GetFileSystem(ak_Context);

            if (ak_FS == null) {
                throw CreateUnauthorizedRequestException();
            }

            var ak_RequestInfo = (r_RequestData) ak_RequestData;
            k_LockPool ak_LockPool = EnsureLockPool(ak_Context);
            var resourcePath = HRefToPath(ms_VirtualRoot, ak_RequestInfo.ms_Path, false, ak_FS);

            // The bare separator is the virtual root, which cannot be deleted.
            if (resourcePath.Length == 1 && resourcePath[0] == ak_FS.DirectorySeparator) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            var parentDirPath = ak_FS.GetDirectoryName(resourcePath);
            k_FileInfo parentFileInfo;
            // A parent that cannot be found gives 409; a read-only parent gives 403 just below.
            if (!ak_FS.TryGet(parentDirPath, new r_FileProperties(e_FilePropertyMask.All), out parentFileInfo)) {
                throw CreateHttpException(HttpStatusCode.Conflict);
            }

            try {
                if (parentFileInfo.IsReadOnly) {
                    throw CreateHttpException(HttpStatusCode.Forbidden);
                }

                var resourceAttributes = ak_FS.GetAttributes(resourcePath);

                if ((resourceAttributes & FileAttributes.ReadOnly) != 0) {
                    throw CreateHttpException(HttpStatusCode.Forbidden);
                }

                // Delete single resource.
                if ((resourceAttributes & FileAttributes.Directory) == 0)
                {
                    if (IsResourceLockedForMe(ak_LockPool, resourcePath, ak_RequestInfo.mk_LockTokens)) {
                        throw CreateHttpException(423); // 423 Locked
                    }

                    var fileInfo = ak_FS.Get(resourcePath);
                    // A file whose name starts with "." is answered with 404, as if it did not
                    // exist; this check sits only in the file branch.
                    if (fileInfo.Name.StartsWith(".")) {
                        throw CreateHttpException(HttpStatusCode.NotFound);
                    }

                    // The length is read before DeleteFile, since the file is gone afterward, and
                    // is reported to the guard only once deletion and unlocking have succeeded.
                    var resourceSize = fileInfo.Length;

                    ak_FS.DeleteFile(resourcePath);

                    // unlock the resource
                    ak_LockPool.UnlockAll(resourcePath);

                    // Done.
                    ak_Response.StatusCode = (int) HttpStatusCode.NoContent;

                    UpdateResourceGuard(ak_Context, 0, 0, 0, resourceSize);
                    return;
                }

                // Delete resource tree.
                var directorySize = ak_FS.CalcDirectorySize(resourcePath);

                var lk_Responses = new List<r_ResourceResponseStatus>();
                // Success needs both a true result and an empty failure list. If the call returns
                // false without recording any failure, the 207 body below has no response entries.
                if (ak_FS.TryDeleteDirectoryRecursively(resourcePath, PreCondition, PostCondition, ErrorCondition,
                                                      new k_ConditionalParameter() {
                                                          Responses = lk_Responses,
                                                          LockPool = ak_LockPool,
                                                          Tokens = ak_RequestInfo.mk_LockTokens
                                                      }) && lk_Responses.Count == 0) {
                    // Done.
                    ak_Response.StatusCode = (int) HttpStatusCode.NoContent;

                    UpdateResourceGuard(ak_Context, 0, 0, 0, directorySize);
                    return;
                }

                // Send response.
                ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;
                using (var ak_XMLWriter = CreateResponseWriter(ak_Response)) {
                    ak_XMLWriter.WriteStartDocument();
                    ak_XMLWriter.WriteStartElement(DAVPRE, "multistatus", DAVNS);

                    foreach (r_ResourceResponseStatus lr_Response in lk_Responses) {
                        ak_XMLWriter.WriteStartElement(DAVPRE, "response", DAVNS);

                        ak_XMLWriter.WriteElementString(
                                DAVPRE, "href", DAVNS, lr_Response.ms_Href);

                        ak_XMLWriter.WriteElementString(
                                DAVPRE, "status", DAVNS, GetStatusString(lr_Response.mi_Status));

                        ak_XMLWriter.WriteEndElement();
                    }

                    ak_XMLWriter.WriteEndElement();
                    ak_XMLWriter.WriteEndDocument();
                }
            }
            catch (UnauthorizedAccessException ak_UAExc) {
                // Only access and not-found errors are translated; HttpExceptions from the checks
                // above and any other exceptions leave this method unchanged.
                CreateEventLogErrorEntry(ak_UAExc);
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }
            catch (FileNotFoundException floe) {
                CreateEventLogErrorEntry(floe);
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
            catch (DirectoryNotFoundException ak_DNFExc) {
                CreateEventLogErrorEntry(ak_DNFExc);
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
        }

    //  Nested types --------------------------------------------------------------------

        private struct r_ResourceResponseStatus
        {
            public String ms_Href;
            public int mi_Status;

            public r_ResourceResponseStatus(String as_Href, HttpStatusCode ae_Status)
            {
                ms_Href = as_Href;
                mi_Status = (int) ae_Status;
            }

            public r_ResourceResponseStatus(string as_Href, int ai_Status)
            {
                ms_Href = as_Href;
                mi_Status = ai_Status;
            }
        }

        /// <summary>
        /// Passed as the object argument to all three callbacks of one delete; because it is a
        /// class, each callback sees the same list, pool and tokens.
        /// </summary>
        private class k_ConditionalParameter
        {
            public List<r_ResourceResponseStatus> Responses;
            public k_LockPool LockPool;
            public Dictionary<String, Guid> Tokens;
        }

        private struct r_RequestData
        {
            /// <summary>
            /// The raw request path, mapped to a file-system path only in WriteResponse.
            /// </summary>
            public String ms_Path;
            public Dictionary<String, Guid> mk_LockTokens;
        }
    }
}
