/*
 * Handles the WebDAV LOCK method in two phases: ReadRequest parses the Depth, If and Timeout
 * headers and the lockinfo XML body into an r_RequestData value, and WriteResponse takes that
 * value back, resolves the target path and works against the per-context lock pool. A request
 * carrying a lock token refreshes that lock. Otherwise the pool's locks for the path first go
 * through an expire pass, and then a file or directory lock is attempted. A granted lock is
 * answered with a prop/lockdiscovery body from WriteLockInfoResponse, and a directory conflict is
 * answered with 207 from WriteMultiStatusResponse; both build the activelock XML through
 * WriteLockDiscovery.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Web;
using System.Xml;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_LOCKHandler : k_HandlerBase
    {
        public k_LOCKHandler()
        {
        }

        public k_LOCKHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        {
        }

        #region k_HandlerBase

        /// <summary>
        /// Throws the unauthorized exception before the body is read when no file system is bound
        /// to the context. It then fills r_RequestData with defaults that the headers and body may
        /// override: an unlimited timeout and a shared scope.
        /// </summary>
        protected override Object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null)
            {
                throw CreateUnauthorizedRequestException();
            }

            var lk_Data = new r_RequestData();
            lk_Data.me_Depth = ReadRequestDepth(ak_Request);
            lk_Data.mk_Uri = GetUrlFromRequest(ak_Request);
            // Tokens are taken from the If header; WriteResponse looks for a refresh token under
            // the empty-string key of this dictionary.
            lk_Data.mk_LockTokens = ReadLockTokens(ak_Request, "If", lk_FS);
            // Stays TimeSpan.MaxValue when the Timeout header is absent or its first entry is not
            // of the Second-n form.
            lk_Data.mr_Timeout = TimeSpan.MaxValue;

            String ls_Timeout = ak_Request.Headers["Timeout"];
            if (!String.IsNullOrEmpty(ls_Timeout))
            {
                // Only the first comma-separated entry is used. For "Second-3600, Infinite" the
                // timeout becomes 3600 seconds; for "Infinite, Second-4100" the first entry is not
                // Second-n, so the timeout stays at its maximum.
                var lk_Timeouts = ls_Timeout.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (lk_Timeouts.Length > 0)
                {
                    ls_Timeout = lk_Timeouts[0].Trim();
                    if (ls_Timeout.ToLower(CultureInfo.InvariantCulture).StartsWith("second-"))
                    {
                        // The prefix "second-" is matched case-insensitively and is 7 characters
                        // long, so Substring(7) leaves only the number. A value that is not an
                        // integer makes Int32.Parse throw here, outside the XmlException handler
                        // below.
                        lk_Data.mr_Timeout = TimeSpan.FromSeconds(Int32.Parse(ls_Timeout.Substring(7)));
                    }
                }
            }

            // Shared is the scope used when the body has no lockscope element.
            lk_Data.me_LockScope = e_LockScope.Shared;

            String ls_Owner = null;
            try
            {
                using (XmlReader lk_XmlReader = CreateRequestReader(ak_Request))
                {
                    // The body must contain a lockinfo element in the DAV namespace. Anything
                    // before it is skipped, and a body without one is rejected with 400.
                    if (!lk_XmlReader.ReadToFollowing("lockinfo", DAVNS))
                    {
                        throw CreateBadRequestException();
                    }

                    // Walks every node after lockinfo. End tags and text are skipped, and any
                    // element other than lockscope, locktype or owner falls out of the switch into
                    // the 400 below.
                    while (lk_XmlReader.Read())
                    {
                        if (lk_XmlReader.MoveToContent() != XmlNodeType.Element)
                        {
                            continue;
                        }

                        switch (lk_XmlReader.LocalName.ToLower(CultureInfo.InvariantCulture))
                        {
                            case "lockscope":
                                // The subtree reader starts on the lockscope element itself, and
                                // ReadStartElement steps past it onto its first child, whose local
                                // name in any namespace picks the scope. Disposing the subtree
                                // reader leaves the outer reader on the element's end tag, so the
                                // loop resumes after it.
                                using (XmlReader lk_XmlChildReader = lk_XmlReader.ReadSubtree())
                                {
                                    if (!lk_XmlChildReader.Read())
                                    {
                                        throw CreateBadRequestException();
                                    }
                                    lk_XmlChildReader.ReadStartElement();

                                    if (lk_XmlChildReader.LocalName.ToLower(CultureInfo.InvariantCulture) == "exclusive")
                                    {
                                        lk_Data.me_LockScope = e_LockScope.Exclusive;
                                    }
                                    else if (lk_XmlChildReader.LocalName.ToLower(CultureInfo.InvariantCulture) == "shared")
                                    {
                                        lk_Data.me_LockScope = e_LockScope.Shared;
                                    }
                                    else
                                    {
                                        throw CreateBadRequestException();
                                    }
                                }
                                continue;

                            case "locktype":
                                using (XmlReader lk_XmlChildReader = lk_XmlReader.ReadSubtree())
                                {
                                    if (!lk_XmlChildReader.Read())
                                    {
                                        throw CreateBadRequestException();
                                    }
                                    lk_XmlChildReader.ReadStartElement();

                                    // Write is the only lock type accepted; any other child
                                    // element is a bad request.
                                    if (lk_XmlChildReader.LocalName.ToLower(CultureInfo.InvariantCulture) != "write")
                                    {
                                        throw CreateBadRequestException();
                                    }
                                }
                                continue;

                            case "owner":
                                using (XmlReader lk_XmlChildReader = lk_XmlReader.ReadSubtree())
                                {
                                    if (!lk_XmlChildReader.Read())
                                    {
                                        throw CreateBadRequestException();
                                    }
                                    lk_XmlChildReader.ReadStartElement();

                                    // Only an href child supplies the owner. An owner element
                                    // holding text or another child leaves ls_Owner null without
                                    // raising an error.
                                    if (lk_XmlChildReader.LocalName.ToLower(CultureInfo.InvariantCulture) == "href")
                                    {
                                        ls_Owner = lk_XmlChildReader.ReadElementContentAsString();
                                    }
                                }
                                continue;
                        }

                        throw CreateBadRequestException();
                    }
                }
            }
            catch (XmlException)
            {
                // Malformed XML is reported as 400 instead of letting the parser exception escape.
                throw CreateBadRequestException();
            }

            var lk_User = ak_Context.User;
            // The lock's user pairs the authenticated identity name with the owner href from the
            // body. The name is null when the request has no user.
            lk_Data.mr_User = new r_User(lk_User != null ? lk_User.Identity.Name : null, ls_Owner);

            return lk_Data;
        }

        /// <summary>
        /// Repeats the file-system check because this runs as a separate step from ReadRequest,
        /// then casts the object that ReadRequest returned back to r_RequestData.
        /// </summary>
        protected override void WriteResponse(Object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null)
            {
                throw CreateUnauthorizedRequestException();
            }

            k_LockPool lk_LockPool = EnsureLockPool(ak_Context);

            var lk_Data = (r_RequestData)ak_RequestData;

            // Maps the local path of the request URI, under the virtual root, to a file-system
            // path.
            String ls_Path = HRefToPath(ms_VirtualRoot, lk_Data.mk_Uri.LocalPath, false, lk_FS);
            var lk_Host = lk_Data.mk_Uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped);

            // Names beginning with a dot are answered as not found, so such entries cannot be
            // locked through this handler.
            if (Path.GetFileName(ls_Path).StartsWith("."))
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }

            FileAttributes le_Attrs;
            // A missing resource gives 404 and a read-only one gives 403, both before the lock
            // pool is consulted.
            if (!lk_FS.TryGetAttributes(ls_Path, out le_Attrs))
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }

            if ((le_Attrs & FileAttributes.ReadOnly) != 0)
            {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }

            //Refresh
            Guid lk_LockToken = Guid.Empty;
            // A non-empty token under the empty-string key marks a refresh. The existing lock must
            // match both the path and the token, or the request fails with 424. The refreshed lock
            // is written back and the method returns without taking a new lock.
            if (lk_Data.mk_LockTokens.TryGetValue(String.Empty, out lk_LockToken)
                && lk_LockToken != Guid.Empty)
            {
                var lk_LockInfo = lk_LockPool.GetLock(ls_Path, lk_LockToken, false);
                if (lk_LockInfo == null)
                {
                    throw CreateHttpException(424);
                }

                lk_LockPool.UpdateLock(ref lk_LockInfo, k_LockPool.e_LockUpdate.UpdateOnly);

                WriteLockInfoResponse(ak_Response, lk_LockInfo);
                return;
            }

            //Clean up
            var lk_AvailableLocks = lk_LockPool.GetAvailableLocks(ls_Path, true);
            // Each lock the pool reports for this path is passed through UpdateLock with
            // ExpireOnly, so the lockability checks below run against the pool as it is after this
            // pass.
            foreach (var lk_Lock in lk_AvailableLocks)
            {
                k_LockInfo lk_LockInfo = lk_Lock;
                lk_LockPool.UpdateLock(ref lk_LockInfo, k_LockPool.e_LockUpdate.ExpireOnly);
            }

            //Lock
            if ((le_Attrs & FileAttributes.Directory) == 0)
            {
                // A file is locked without children. If GetIsLockable refuses the scope for this
                // user, the reply is 424 and no lock is taken.
                if (!lk_LockPool.GetIsLockable(ls_Path, lk_Data.me_LockScope, lk_Data.mr_User, false))
                {
                    throw CreateHttpException(424);
                }

                var lk_LockInfo = lk_LockPool.Lock(ls_Path, lk_Data.mr_Timeout, lk_Data.me_LockScope, lk_Data.mr_User, false);

                WriteLockInfoResponse(ak_Response, lk_LockInfo);
            }
            else
            {
                // Only Depth: Infinity makes a directory lock cover its children; any other depth
                // locks the directory alone. For example, Depth 0 on a directory passes false here
                // and to Lock.
                var lb_LocksChildren = lk_Data.me_Depth == e_RequestDepth.Infinity;

                var lk_OtherLocks = lk_LockPool.GetLockPreventingLocks(ls_Path, lk_Data.me_LockScope, lk_Data.mr_User, lb_LocksChildren);
                // An empty conflict list means the lock is granted and returned at once. Otherwise
                // the reply is 207, listing the blocking resources and the locks currently held on
                // this path.
                if (lk_OtherLocks.Count == 0)
                {
                    var lk_LockInfo = lk_LockPool.Lock(ls_Path, lk_Data.mr_Timeout, lk_Data.me_LockScope, lk_Data.mr_User, lb_LocksChildren);

                    WriteLockInfoResponse(ak_Response, lk_LockInfo);
                    return;
                }
                else
                {
                    ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;

                    var lk_CurrentLocks = lk_LockPool.GetAvailableLocks(ls_Path, false);

                    WriteMultiStatusResponse(ak_Response, lk_Host, lk_CurrentLocks, lk_OtherLocks, lk_FS, ls_Path);
                }
            }

            //Save locks
            if (ak_Context.Request.Headers["Persistent"] == "true")
            {
                // Runs only when the Persistent header is exactly "true". The comparison is
                // case-sensitive, so "True" skips the save.
                lk_LockPool.SaveToFile();
            }
        }

        /// <summary>
        /// Builds the 207 body. It writes one response with status 423 for each conflicting lock on
        /// a resource other than the requested path, then one response for the requested path whose
        /// propstat lists its current locks and carries status 424. ClearContent drops any body
        /// already buffered.
        /// </summary>
        protected void WriteMultiStatusResponse(HttpResponse ak_Response, String as_Host, List<k_LockInfo> ak_LockInfos, List<k_LockInfo> ak_OtherLockInfos, IFileSystem ak_FS, String as_Path)
        {
            ak_Response.ClearContent();
            ak_Response.ContentType = "text/html";
            using (XmlWriter lk_Xml = CreateResponseWriter(ak_Response))
            {
                lk_Xml.WriteStartDocument();
                lk_Xml.WriteStartElement(DAVPRE, "multistatus", DAVNS);
                foreach (var lk_OtherLockInfo in ak_OtherLockInfos)
                {
                    // Conflicts on the requested path itself are left out here because that path
                    // gets its own response below.
                    if (lk_OtherLockInfo.ResourceUri != as_Path)
                    {
                        lk_Xml.WriteStartElement(DAVPRE, "response", DAVNS);

                        var ls_HRef = PathToHRef(ms_VirtualRoot, lk_OtherLockInfo.ResourceUri, ak_FS);
                        lk_Xml.WriteElementString(DAVPRE, "href", DAVNS, ls_HRef);

                        lk_Xml.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 423 Locked");
                        lk_Xml.WriteEndElement();
                    }
                }

                //Write locked info
                lk_Xml.WriteStartElement(DAVPRE, "response", DAVNS);
                {
                    var ls_HRef = PathToHRef(ms_VirtualRoot, as_Path, ak_FS);
                    lk_Xml.WriteElementString(DAVPRE, "href", DAVNS, ls_HRef);

                    lk_Xml.WriteStartElement(DAVPRE, "propstat", DAVNS);
                    lk_Xml.WriteStartElement(DAVPRE, "prop", DAVNS);
                    // With no current locks, an empty lockdiscovery element is written; otherwise
                    // each lock is added in list order.
                    if (ak_LockInfos.Count == 0)
                    {
                        lk_Xml.WriteElementString(DAVPRE, "lockdiscovery", DAVNS, null);
                    }
                    else
                    {
                        lk_Xml.WriteStartElement(DAVPRE, "lockdiscovery", DAVNS);
                        foreach (var lk_LockInfo in ak_LockInfos)
                        {
                            WriteLockDiscovery(lk_Xml, lk_LockInfo);
                        }
                        lk_Xml.WriteEndElement();
                    }
                    lk_Xml.WriteEndElement();

                    lk_Xml.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 424 Failed Dependency");
                    lk_Xml.WriteEndElement();
                    lk_Xml.WriteEndElement();
                    lk_Xml.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Answers a granted or refreshed lock with a prop root holding one lockdiscovery for that
        /// lock. This method does not set the status code.
        /// </summary>
        protected void WriteLockInfoResponse(HttpResponse ak_Response, k_LockInfo ak_LockInfo)
        {
            ak_Response.ClearContent();
            ak_Response.ContentType = "text/html";
            using (XmlWriter lk_Xml = CreateResponseWriter(ak_Response))
            {
                lk_Xml.WriteStartDocument();
                lk_Xml.WriteStartElement(DAVPRE, "prop", DAVNS);
                WriteLockDiscovery(lk_Xml, ak_LockInfo);
                lk_Xml.WriteEndElement();
                lk_Xml.WriteEndDocument();
            }
        }

        /// <summary>
        /// Writes one lockdiscovery/activelock block. The scope name is the enum name in lower
        /// case, so Exclusive becomes "exclusive". Depth is "Infinity" when the lock covers
        /// children and "0" otherwise.
        /// </summary>
        protected void WriteLockDiscovery(XmlWriter ak_Xml, k_LockInfo ak_LockInfo)
        {
            ak_Xml.WriteStartElement(DAVPRE, "lockdiscovery", DAVNS);
            ak_Xml.WriteStartElement(DAVPRE, "activelock", DAVNS);
            ak_Xml.WriteStartElement(DAVPRE, "locktype", DAVNS);
            ak_Xml.WriteElementString(DAVPRE, "write", DAVNS, null);
            ak_Xml.WriteEndElement();
            ak_Xml.WriteStartElement(DAVPRE, "lockscope", DAVNS);
            ak_Xml.WriteElementString(DAVPRE, ak_LockInfo.Scope.ToString().ToLower(), DAVNS, null);
            ak_Xml.WriteEndElement();
            ak_Xml.WriteElementString(DAVPRE, "depth", DAVNS, ak_LockInfo.LocksChildren ? "Infinity" : "0");
            ak_Xml.WriteStartElement(DAVPRE, "owner", DAVNS);
            ak_Xml.WriteElementString(DAVPRE, "href", DAVNS, ak_LockInfo.Owner.HRef);
            ak_Xml.WriteEndElement();
            // The timeout is truncated to whole seconds, so 3600.7 seconds is written as
            // Second-3600.
            ak_Xml.WriteElementString(DAVPRE, "timeout", DAVNS, "Second-" + ((UInt32)ak_LockInfo.Timeout.TotalSeconds).ToString());
            ak_Xml.WriteStartElement(DAVPRE, "locktoken", DAVNS);
            // The token is written as the GUID in its default hyphenated form after the
            // opaquelocktoken: prefix.
            ak_Xml.WriteElementString(DAVPRE, "href", DAVNS, "opaquelocktoken:" + ak_LockInfo.Token.ToString());
            ak_Xml.WriteEndElement();
            ak_Xml.WriteEndElement();
            ak_Xml.WriteEndElement();
        }

        #endregion

        #region r_RequestData

        /// <summary>
        /// Carries the parsed request from ReadRequest to WriteResponse, crossing that boundary
        /// boxed as Object.
        /// </summary>
        struct r_RequestData
        {
            public Uri mk_Uri;
            public e_RequestDepth me_Depth;
            /// <summary>
            /// TimeSpan.MaxValue here means no usable timeout was given.
            /// </summary>
            public TimeSpan mr_Timeout;
            public Dictionary<String, Guid> mk_LockTokens;

            public e_LockScope me_LockScope;
            public r_User mr_User;
        }

        #endregion
    }
}
