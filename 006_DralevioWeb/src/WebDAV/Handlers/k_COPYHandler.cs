/*
 * Serves both COPY and MOVE for one resource or a whole folder tree. ReadRequest turns the
 * Destination, Overwrite, Depth and If headers into an r_RequestData, refusing a target that
 * equals the source or sits on another host. WriteResponse maps both URIs to file-system paths and
 * checks names, depth, the destination parent and its lock before it changes anything. For a tree,
 * CheckCopyOrMoveResource walks the source and collects refusals without touching the disk. Only
 * when that walk passes is an existing destination deleted and the transfer run;
 * PostMoveOrCopyResource then carries attribute bits over and, after a move, releases the source's
 * locks. Failures are answered either as one status or as a 207 multistatus body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Xml;

using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_COPYHandler : k_HandlerBase
    {
        public k_COPYHandler()
        { }

        public k_COPYHandler(
            IResourceGuard resourceGuard,
            IFileSystemSource ak_FSSource,
            String as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        { }

    //  Methods -------------------------------------------------------------------------

        private bool CheckCopyOrMoveResource(
            HttpContext ak_Context,
            IFileSystem ak_FS,
            k_FileInfo ak_FileResource,
            String as_DestinationPath,
            bool ab_MoveResource,
            bool setHiddenAttribute,
            List<r_ResourceResponseStatus> ak_Responses,
            k_LockPool ak_LockPool,
            Dictionary<String, Guid> ak_Tokens)
        {
            // Dry-run check that returns true when the item, and for a folder every descendant
            // checked, could be transferred. It changes nothing on disk and appends an
            // r_ResourceResponseStatus for each refusal to ak_Responses, keyed by the file-system
            // path. The source-side checks for read-only and lock apply only to a move, because a
            // copy leaves the source in place.
            var as_SourcePath = ak_FS.GetFullPath(ak_FileResource);

            if (ab_MoveResource && ak_FileResource.IsReadOnly) {
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, HttpStatusCode.Forbidden));
                return false;
            }

            FileAttributes e_Attrs;

            // An absent destination is fine here; only an existing read-only one is refused, with
            // 403.
            if (ak_FS.TryGetAttributes(as_DestinationPath, out e_Attrs)) {
                if ((e_Attrs & FileAttributes.ReadOnly) != 0) {
                    ak_Responses.Add(new r_ResourceResponseStatus(
                            as_DestinationPath, HttpStatusCode.Forbidden));
                    return false;
                }
            }

            // A move must also be allowed to remove the source, so the source lock is checked as
            // well as the destination's.
            if (ab_MoveResource && IsResourceLockedForMe(ak_LockPool, as_SourcePath, ak_Tokens)) {
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, (HttpStatusCode) 423));
                return false;
            }

            if (IsResourceLockedForMe(ak_LockPool, as_DestinationPath, ak_Tokens)) {
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_DestinationPath, (HttpStatusCode) 423));
                return false;
            }

            try {
                if (ak_FileResource.IsDirectory)
                {
                    var reduceResult = true;
                    // Each child is checked against the same name under the destination path. The
                    // && short-circuits, so after the first failing child the remaining siblings
                    // are still enumerated but no longer checked. Example: folder /a with children
                    // x and y, where x is locked, gives one 423 for /a/x; y is skipped and false
                    // is returned.
                    foreach (var resource in ak_FS.GetChildren(as_SourcePath, new r_FileProperties(e_FilePropertyMask.All))) {
                        reduceResult = reduceResult && CheckCopyOrMoveResource(
                            ak_Context,
                            ak_FS,
                            resource,
                            ak_FS.CombinePath(as_DestinationPath, resource.Name),
                            ab_MoveResource,
                            setHiddenAttribute,
                            ak_Responses,
                            ak_LockPool,
                            ak_Tokens);
                    }

                    return reduceResult;
                }
            }
            catch (FileNotFoundException ak_FNFExc)
            {
                // Exceptions raised while listing or recursing become a status for this item's
                // source path instead of propagating: not-found gives 404, access denied 403, an
                // HttpException its own code, and anything else 409.
                CreateEventLogErrorEntry(ak_FNFExc);
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, HttpStatusCode.NotFound));
                return false;
            }
            catch (DirectoryNotFoundException ak_DNFExc)
            {
                CreateEventLogErrorEntry(ak_DNFExc);
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, HttpStatusCode.NotFound));
                return false;
            }
            catch (UnauthorizedAccessException ak_UAExc)
            {
                CreateEventLogErrorEntry(ak_UAExc);
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, HttpStatusCode.Forbidden));
                return false;
            }
            catch (HttpException ak_HExc)
            {
                CreateEventLogErrorEntry(ak_HExc);
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, (HttpStatusCode) ak_HExc.GetHttpCode()));
                return false;
            }
            catch (Exception ak_Exc)
            {
                CreateEventLogErrorEntry(ak_Exc);
                ak_Responses.Add(new r_ResourceResponseStatus(
                        as_SourcePath, HttpStatusCode.Conflict));
                return false;
            }
            // Reached by a file that passed every check; folders return from inside the try.
            return true;
        }

        /// <summary>
        /// Called only after the transfer succeeded, and walks the tree again depth first. Children
        /// are handled before their folder, so a read-only bit on a folder is set only after
        /// everything inside it. For each item it keeps just the ReadOnly, Hidden and System bits
        /// of the source attributes, adds Hidden when setHiddenAttribute is set, and writes them to
        /// the destination only when at least one bit is present. Example: source Archive|ReadOnly
        /// gives a ReadOnly destination, while Archive alone leaves the destination untouched.
        /// </summary>
        private void PostMoveOrCopyResource(
            HttpContext ak_Context,
            IFileSystem ak_FS,
            k_FileInfo ak_FileResource,
            String as_DestinationPath,
            bool ab_MoveResource,
            bool setHiddenAttribute,
            List<r_ResourceResponseStatus> ak_Responses,
            k_LockPool ak_LockPool,
            Dictionary<String, Guid> ak_Tokens)
        {
            try {
                // After a move the source is gone, so a folder's children are listed where they
                // now are, at the destination. The empty catch below keeps the transfer itself
                // reported as a success.
                var sourcePath = ak_FS.GetFullPath(ak_FileResource);
                if (ak_FileResource.IsDirectory) {
                    foreach (var resource in ak_FS.GetChildren(ab_MoveResource ? as_DestinationPath : sourcePath, new r_FileProperties(e_FilePropertyMask.All))) {
                        PostMoveOrCopyResource(
                            ak_Context,
                            ak_FS,
                            resource,
                            ak_FS.CombinePath(as_DestinationPath, resource.Name),
                            ab_MoveResource,
                            setHiddenAttribute,
                            ak_Responses,
                            ak_LockPool,
                            ak_Tokens);
                    }
                }

                var attrs = ak_FileResource.Attributes;
                if (setHiddenAttribute) {
                    attrs |= FileAttributes.Hidden;
                }
                if ((attrs & (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System)) != 0) {
                    ak_FS.SetAttributes(as_DestinationPath, attrs &
                        (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System));
                }

                // The locks recorded under the old source path are released, since that path no
                // longer holds the resource after the move.
                if (ab_MoveResource) {
                    ak_LockPool.UnlockAll(sourcePath);
                }
            }
            catch
            { }
        }

    //  Overridden ------------------------------------------------------------------

        protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // Runs before WriteResponse and returns the r_RequestData that WriteResponse casts
            // back; a null file system is answered as unauthorized.
            IFileSystem ak_FS = GetFileSystem(ak_Context);

            if (ak_FS == null) {
                throw CreateUnauthorizedRequestException();
            }

            // The Destination header is parsed as an absolute URI. mb_Move is set only when the
            // method is exactly "MOVE", so every other method that reaches this handler is treated
            // as a copy.
            var rd = new r_RequestData()
            {
                me_Depth = ReadRequestDepth(ak_Request),
                mk_SourceUri = GetUrlFromRequest(ak_Request),
                mk_DestinationUri = new Uri(ak_Request.Headers["Destination"]),
                mb_Move = (ak_Request.HttpMethod == "MOVE"),
                mk_LockTokens = ReadLockTokens(ak_Request, "If", ak_FS)
            };

            // A missing Overwrite header counts as "T", and the value is upper-cased, so "t" and
            // "f" are accepted too. "F" leaves mb_Overwrite at its default of false; anything
            // else, such as "yes", is a 400.
            string s_Overwrite = ak_Request.Headers["Overwrite"];
            if (s_Overwrite == null) {
                s_Overwrite = "T";
            }

            s_Overwrite = s_Overwrite.ToUpper();
            if (s_Overwrite == "T") {
                rd.mb_Overwrite = true;
            }
            else if (s_Overwrite != "F") {
                throw CreateBadRequestException();
            }

            // The same URI as both source and target gives 403, and a target on a different host
            // gives 502.
            if (rd.mk_DestinationUri == rd.mk_SourceUri) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            if (rd.mk_DestinationUri.Host != rd.mk_SourceUri.Host) {
                throw CreateHttpException(HttpStatusCode.BadGateway);
            }

            return rd;
        }

        /// <summary>
        /// Checks in a fixed order before any change: root source, dot-names, depth, a move into
        /// the source's own parent chain, then the destination parent's existence, read-only bit
        /// and lock. Only after these does it ask the resource guard. It then chooses between a
        /// case-only rename, creating a depth-0 folder and a full transfer, and answers with 201,
        /// 204, a single error or a 207.
        /// </summary>
        protected override void WriteResponse(
            object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            IFileSystem ak_FS = GetFileSystem(ak_Context);

            if (ak_FS == null) {
                throw CreateUnauthorizedRequestException();
            }

            k_LockPool ak_LockPool = EnsureLockPool(ak_Context);
            var ak_RequestInfo = (r_RequestData) ak_RequestData;
            // The scheme-and-server part of the source URI, prefixed to each path-derived href in
            // the multistatus body so those hrefs are absolute.
            String s_SourceRootPath = ak_RequestInfo.mk_SourceUri.GetComponents(
                UriComponents.SchemeAndServer, UriFormat.UriEscaped);
            var sourcePath = HRefToPath(ms_VirtualRoot, ak_RequestInfo.mk_SourceUri.LocalPath, false, ak_FS);

            // A source that maps to the bare separator is the virtual root itself and cannot be
            // copied or moved.
            if (sourcePath.Length == 1 && sourcePath[0] == ak_FS.DirectorySeparator) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            String destinationPath =
                HRefToPath(ms_VirtualRoot, ak_RequestInfo.mk_DestinationUri.LocalPath, false, ak_FS);

            // Names beginning with "." are refused on either side, so such an item can be neither
            // the source nor the target of a transfer.
            if (Path.GetFileName(sourcePath).StartsWith(".")) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            if (Path.GetFileName(destinationPath).StartsWith(".")) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            // Depth 0 on a folder creates only the empty folder further down, while infinity
            // transfers the whole tree; every other depth value is refused.
            if ((ak_RequestInfo.me_Depth != e_RequestDepth.ObjectOnly) &&
                (ak_RequestInfo.me_Depth != e_RequestDepth.Infinity)) {
                throw CreateBadRequestException();
            }

            bool preserveHidden = false;

            String s_SourceDir = ak_FS.GetDirectoryName(sourcePath.TrimEnd(ak_FS.DirectorySeparator));
            // Trailing separators are trimmed first, so a path written as /a/b/ is reduced to /a/b
            // before its parent is taken.
            String s_DestinationDir = ak_FS.GetDirectoryName(destinationPath.TrimEnd(ak_FS.DirectorySeparator));

            if (ak_RequestInfo.mb_Move) {
                // Check if source dir contains dest dir
                String s_TempDir = sourcePath;
                // Example: source /a/b/c loses its last segment and becomes /a/b, so a destination
                // of /a or /a/b, compared without regard to case, is refused with 403.
                s_TempDir = s_TempDir.TrimEnd(Path.DirectorySeparatorChar);
                int i_Pos = s_TempDir.LastIndexOf(Path.DirectorySeparatorChar);
                if (i_Pos >= 0) {
                    s_TempDir = s_TempDir.Remove(i_Pos);
                }
                if (s_TempDir.StartsWith(destinationPath, StringComparison.InvariantCultureIgnoreCase)) {
                    throw CreateHttpException(HttpStatusCode.Forbidden);
                }
            }

            // Check if parent destination folder exists.
            FileAttributes e_Attributes;
            // A missing parent, or one that is not a folder, gives 409. The attributes read here
            // are reused for the read-only and hidden checks that follow.
            if (!ak_FS.TryGetAttributes(s_DestinationDir, out e_Attributes) ||
                ((e_Attributes & FileAttributes.Directory) == 0)) {
                throw CreateHttpException(HttpStatusCode.Conflict);
            }

            if ((e_Attributes & FileAttributes.ReadOnly) != 0) {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            // When the client sends InheritHiddenHeader as "true" and the destination folder is
            // hidden, each transferred item also gets the Hidden bit through preserveHidden.
            if (ak_Context.Request.Headers[InheritHiddenHeader] == "true" &&
                (e_Attributes & FileAttributes.Hidden) != 0) {
                preserveHidden = true;
            }

            // Check the destination lock status.
            if (IsResourceLockedForMe(ak_LockPool, s_DestinationDir, ak_RequestInfo.mk_LockTokens)) {
                throw CreateHttpException(423); // 423 Locked
            }

            try {
                var sourceFile = ak_FS.Get(sourcePath);
                // The guard is asked with the full size, summed over the tree for a folder, before
                // anything changes, so an exception it throws comes before the first change on
                // disk.
                var resourceSize = (sourceFile.IsDirectory ? ak_FS.CalcDirectorySize(sourcePath) : sourceFile.Length);
                CallResourceGuard(ak_Context, resourceSize,
                                      ak_RequestInfo.mb_Move ? ResourceAccessType.Move : ResourceAccessType.Copy);

                // Check the destination is existing.
                FileAttributes e_DestAttrs;
                bool isRenameAction = false;
                bool isDestinationReplaced = false;
                if (ak_FS.TryGetAttributes(destinationPath, out e_DestAttrs)) {
                    // An existing destination that equals the source apart from letter case is a
                    // case-only rename. Any other existing destination needs Overwrite T, or the
                    // request fails with 412.
                    if (!(isRenameAction = destinationPath.Equals(sourcePath, StringComparison.OrdinalIgnoreCase))) {
                        if (!ak_RequestInfo.mb_Overwrite) {
                            throw CreateHttpException(HttpStatusCode.PreconditionFailed);
                        }
                        // With overwrite allowed, the existing destination is deleted only after
                        // the lock and subtree checks below have passed.
                        // Replacing an existing destination answers 204; creating a new one
                        // answers 201.
                        ak_Response.StatusCode = (int)HttpStatusCode.NoContent;
                        isDestinationReplaced = true;
                    }
                }

                // Copy/Move single resource.
                if (isRenameAction) {
                    // A case-only rename only makes sense for MOVE; COPY onto the same item is
                    // refused with 403.
                    if (!ak_RequestInfo.mb_Move) {
                        throw CreateHttpException(HttpStatusCode.Forbidden);
                    }
                    if (sourceFile.IsFile) {
                        ak_FS.MoveFile(sourcePath, destinationPath, true);
                    }
                    else {
                        // The destination was found existing while differing from the source only
                        // in case, so a direct folder move would target that same item. The folder
                        // therefore goes through a sibling name with '$' appended. Example: /Docs
                        // moves to /docs$ and then to /docs.
                        string dronePath = destinationPath.TrimEnd(ak_FS.DirectorySeparator) + '$';
                        ak_FS.MoveDirectory(sourcePath, dronePath, true);
                        ak_FS.MoveDirectory(dronePath, destinationPath, true);
                    }

                    // Done.
                    ak_Response.StatusCode = (int)HttpStatusCode.Created;
                    return;
                }

                // The destination is not existing.
                if (!isDestinationReplaced) {
                    ak_Response.StatusCode = (int)HttpStatusCode.Created;
                }

                FileAttributes e_Attribs;
                // With Depth 0 a folder is recreated empty at the destination and its contents are
                // not copied. The read-only, lock and replace checks that CheckCopyOrMoveResource
                // would make are repeated inline for this single item.
                if (sourceFile.IsDirectory && ak_RequestInfo.me_Depth == e_RequestDepth.ObjectOnly)
                {
                    if (ak_RequestInfo.mb_Move && sourceFile.IsReadOnly) {
                        throw CreateHttpException(HttpStatusCode.Forbidden);
                    }

                    if (ak_RequestInfo.mb_Move && IsResourceLockedForMe(ak_LockPool, sourcePath, ak_RequestInfo.mk_LockTokens)) {
                        throw CreateHttpException(423); // 423 Locked
                    }

                    if (IsResourceLockedForMe(ak_LockPool, destinationPath, ak_RequestInfo.mk_LockTokens)) {
                        throw CreateHttpException(423); // 423 Locked
                    }

                    if (isDestinationReplaced) {
                        if ((e_DestAttrs & FileAttributes.ReadOnly) != 0) {
                            throw CreateHttpException(HttpStatusCode.Forbidden);
                        }
                        // The replaced destination is removed with its whole subtree before the
                        // empty folder is created.
                        ak_FS.DeleteDirectory(destinationPath, true);
                    }

                    ak_FS.CreateDirectory(destinationPath);

                    // Same attribute rule as in PostMoveOrCopyResource: only ReadOnly, Hidden and
                    // System carry over, plus Hidden when preserveHidden is set.
                    e_Attribs = sourceFile.Attributes;
                    if (preserveHidden) {
                        e_Attribs |= FileAttributes.Hidden;
                    }
                    if ((e_Attribs & (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System)) != 0) {
                        ak_FS.SetAttributes(destinationPath, e_Attribs &
                            (FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System));
                    }
                    return;
                }
                else
                {
                    var lk_Responses = new List<r_ResourceResponseStatus>();
                    // Nothing is changed unless the whole source tree passes. On failure
                    // lk_Responses holds the refusals, and control falls through to the error
                    // reporting below.
                    bool b_Result = CheckCopyOrMoveResource(ak_Context,
                        ak_FS,
                        sourceFile,
                        destinationPath,
                        ak_RequestInfo.mb_Move,
                        preserveHidden,
                        lk_Responses,
                        ak_LockPool,
                        ak_RequestInfo.mk_LockTokens);

                    if (b_Result) {
                        if (isDestinationReplaced) {
                            if (sourceFile.IsFile) {
                                ak_FS.DeleteFile(destinationPath);
                            }
                            else {
                                ak_FS.DeleteDirectory(destinationPath, true);
                            }
                        }
                        // Copy/Move resources.
                        if (ak_RequestInfo.mb_Move) {
                             // The transfers pass mb_Overwrite. On this path it is true whenever
                             // the destination existed, because an existing destination with a
                             // false value was already refused with 412.
                             if (sourceFile.IsDirectory) {
                                ak_FS.MoveDirectory(sourcePath,
                                    destinationPath, ak_RequestInfo.mb_Overwrite);
                            }
                            else {
                                ak_FS.MoveFile(sourcePath,
                                    destinationPath, ak_RequestInfo.mb_Overwrite);
                            }
                        }
                        else {
                            if (sourceFile.IsDirectory) {
                                ak_FS.CopyDirectory(sourcePath,
                                    destinationPath, ak_RequestInfo.mb_Overwrite);
                            }
                            else {
                                ak_FS.CopyFile(sourcePath,
                                    destinationPath, ak_RequestInfo.mb_Overwrite);
                            }
                        }
                    }

                    if (b_Result) {
                        PostMoveOrCopyResource(ak_Context,
                            ak_FS,
                            sourceFile,
                            destinationPath,
                            ak_RequestInfo.mb_Move,
                            preserveHidden,
                            lk_Responses,
                            ak_LockPool,
                            ak_RequestInfo.mk_LockTokens);
                    }

                    if (!b_Result)
                    {
                        // A single refusal, such as one 423 for a locked file, becomes the
                        // response status itself; two or more are listed in a 207 body.
                        if (lk_Responses.Count == 1) {
                            throw CreateHttpException(lk_Responses[0].me_Code);
                        }

                        // Create XML response document.
                        ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;
                        using (XmlWriter ak_XMLWriter = CreateResponseWriter(ak_Response)) {
                            ak_XMLWriter.WriteStartDocument();
                            ak_XMLWriter.WriteStartElement(DAVPRE, "multistatus", DAVNS);

                            foreach (r_ResourceResponseStatus rrs in lk_Responses) {
                                ak_XMLWriter.WriteStartElement(DAVPRE, "response", DAVNS);

                                var s_HRef = s_SourceRootPath + PathToHRef(ms_VirtualRoot, rrs.ms_HRef, ak_FS);
                                ak_XMLWriter.WriteElementString(DAVPRE, "href", DAVNS, s_HRef);

                                // ms_Status is the status-line text that GetStatusString built
                                // when the entry was created.
                                ak_XMLWriter.WriteElementString(
                                        DAVPRE, "status", DAVNS, rrs.ms_Status);

                                ak_XMLWriter.WriteEndElement();
                            }

                            ak_XMLWriter.WriteEndElement();
                            ak_XMLWriter.WriteEndDocument();
                        }
                        return;
                    }
                }
                // A move adds no usage, since the bytes only change place, while a copy adds the
                // source size. This is reached only after the transfer succeeded.
                if (resourceSize != 0) {
                    UpdateResourceGuard(ak_Context, 0, 0,
                        ak_RequestInfo.mb_Move ? 0 : resourceSize, 0);
                }
            }
            catch (UnauthorizedAccessException ak_UAExc)
            {
                // Only file-system exceptions are translated here. HttpExceptions created inside
                // the try, such as the 403, 412 and 423 responses, match none of these clauses and
                // reach the caller as thrown.
                CreateEventLogErrorEntry(ak_UAExc);
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }
            catch (FileNotFoundException fnfe)
            {
                CreateEventLogErrorEntry(fnfe);
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
            catch (DirectoryNotFoundException ak_DNFExc)
            {
                CreateEventLogErrorEntry(ak_DNFExc);
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
            catch (IOException ak_IOExc)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException and
                // are matched by the earlier clauses, so only the remaining I/O errors reach this
                // one and become 412.
                CreateEventLogErrorEntry(ak_IOExc);
                throw CreateHttpException(HttpStatusCode.PreconditionFailed);
            }
        }

    //  Nested types --------------------------------------------------------------------

        private struct r_ResourceResponseStatus
        {
            /// <summary>
            /// Holds a file-system path as passed by CheckCopyOrMoveResource; PathToHRef converts
            /// it only when the multistatus body is written.
            /// </summary>
            public String ms_HRef;
            public String ms_Status;
            public HttpStatusCode me_Code;

            public r_ResourceResponseStatus(String as_HRef, HttpStatusCode ae_Code)
            {
                ms_HRef = as_HRef;
                // The text form is computed once here, while me_Code is kept for the
                // single-refusal case, which throws it as an HttpException.
                ms_Status = GetStatusString(ae_Code);
                me_Code = ae_Code;
            }
        }

        private struct r_RequestData
        {
            /// <summary>
            /// Carries the parsed headers from ReadRequest to WriteResponse; mb_Overwrite stays
            /// false unless the Overwrite header was T.
            /// </summary>
            public Uri mk_SourceUri;
            public Uri mk_DestinationUri;

            public bool mb_Overwrite;
            public bool mb_Move;

            public e_RequestDepth me_Depth;

            /// <summary>
            /// Lock tokens read from the If header, consulted by every IsResourceLockedForMe call
            /// in this class.
            /// </summary>
            public Dictionary<String, Guid> mk_LockTokens;
        }
    }
}
