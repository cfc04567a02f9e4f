/*
 * Releases several locks in one request. ReadRequest parses a DAV: multiunlock body into pairs of
 * lock token and resource URL, and WriteResponse removes each matching lock from the lock pool.
 * Bad input ends in 400 and a missing file system in 401. Locks that are not found are skipped,
 * the pool is saved to file when the Persistent header is "true", and the reply is 204 with no
 * body.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Web;
using System.Xml;
using Dralevio.Common.FileSystem;
using Dralevio.Web.WebDAV.Lock;
using HttpRequest = System.Web.HttpRequest;
using HttpResponse = System.Web.HttpResponse;
using XmlWriter = System.Xml.XmlWriter;
using XmlReader = System.Xml.XmlReader;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_MULTIUNLOCKHandler : k_HandlerBase
    {
        #region Data structures

        #region r_RequestData
        /// <summary>
        /// Carries the pairs from ReadRequest to WriteResponse in request order, and pairs may
        /// repeat.
        /// </summary>
        private struct r_RequestData
        {
            public List<KeyValuePair<Guid, Uri>> mk_ResourcesToUnlock;
        }
        #endregion

        #endregion

        #region Constructors

        public k_MULTIUNLOCKHandler()
        {}

        public k_MULTIUNLOCKHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        {}

        #endregion

        #region Protected methods

        /// <summary>
        /// Expects a multiunlock element whose children are all lockinfo elements, each holding an
        /// href with an absolute URL and a locktoken with a bare GUID. The file system is fetched
        /// only to reject the request with 401 before parsing.
        /// </summary>
        protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null) throw CreateUnauthorizedRequestException();

            r_RequestData lk_RequestData = new r_RequestData();
            lk_RequestData.mk_ResourcesToUnlock = new List<KeyValuePair<Guid, Uri>>();

            try
            {
                using (XmlReader lk_Reader = CreateRequestReader(ak_Request))
                {
                    // move to 'multiunlock' element
                    if (!lk_Reader.ReadToFollowing("multiunlock", DAVNS)) throw CreateBadRequestException();

                    while (lk_Reader.Read())
                    {
                        if (lk_Reader.MoveToContent() != XmlNodeType.Element)
                            continue;

                        string ls_ElementName = lk_Reader.LocalName.ToLower(CultureInfo.InvariantCulture);
                        switch (ls_ElementName)
                        {
                            case "lockinfo":
                                // A subtree reader limits parsing to this lockinfo. Disposing it
                                // leaves the outer reader on the lockinfo end tag, so the loop
                                // goes on with the next sibling.
                                using (XmlReader lk_SubReader = lk_Reader.ReadSubtree())
                                {
                                    // This first Read lands on lockinfo itself, so the loop below
                                    // sees only its children.
                                    if (!lk_SubReader.Read()) throw CreateBadRequestException();

                                    string ls_HRef = null;
                                    string ls_LockToken = null;
                                    // A repeated href or locktoken overwrites the earlier one, so
                                    // the last occurrence wins.
                                    while (lk_SubReader.Read())
                                    {
                                        if (lk_SubReader.MoveToContent() == XmlNodeType.Element)
                                        {
                                            switch (lk_SubReader.LocalName.ToLower(CultureInfo.InvariantCulture))
                                            {
                                                case "href":
                                                    using (XmlReader lk_HRefReader = lk_SubReader.ReadSubtree())
                                                    {
                                                        // ReadStartElement consumes the start tag and leaves
                                                        // the reader on the text node holding the URL.
                                                        lk_HRefReader.ReadStartElement();
                                                        ls_HRef = lk_HRefReader.Value;
                                                        break;
                                                    }

                                                case "locktoken":
                                                    using (XmlReader lk_TokenReader = lk_SubReader.ReadSubtree())
                                                    {
                                                        lk_TokenReader.ReadStartElement();
                                                        ls_LockToken = lk_TokenReader.Value;
                                                        break;
                                                    }

                                                default:
                                                    throw CreateBadRequestException();
                                            }
                                        }
                                    }

                                    // write data
                                    if (ls_HRef == null || ls_LockToken == null)
                                        throw CreateBadRequestException();

                                    // A token with an "opaquelocktoken:" prefix or a relative href
                                    // makes Guid or Uri throw a FormatException. That is not an
                                    // XmlException, so it reaches ProcessRequest, where
                                    // FailResponse answers 400.
                                    lk_RequestData.mk_ResourcesToUnlock.Add(
                                        new KeyValuePair<Guid, Uri>(
                                            new Guid(ls_LockToken),
                                            new Uri(ls_HRef)
                                        )
                                    );

                                    continue;
                                }

                            default:
                                throw CreateBadRequestException();
                        }
                    }
                }
            }
            catch (XmlException)
            {
                // Malformed XML is reported as 400 Bad Request instead of a parser error.
                throw CreateBadRequestException();
            }

            return lk_RequestData;
        }

        protected override void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null) throw CreateUnauthorizedRequestException();

            k_LockPool lk_LockPool = EnsureLockPool(ak_Context);

            r_RequestData lk_RequestData = (r_RequestData)ak_RequestData;
            foreach (KeyValuePair<Guid, Uri> lk_ResourceToUnlock in lk_RequestData.mk_ResourcesToUnlock)
            {
                Guid lk_LockToken = lk_ResourceToUnlock.Key;
                Uri lk_ResourceHRef = lk_ResourceToUnlock.Value;

                string ls_Path = HRefToPath(ms_VirtualRoot, lk_ResourceHRef.LocalPath, false, lk_FS);
                k_LockInfo lk_Lock = lk_LockPool.GetLock(ls_Path, lk_LockToken, false);
                // Only a lock that matches both path and token is released, and a missing one
                // causes no error.
                if (lk_Lock != null)
                    lk_LockPool.Unlock(lk_Lock, false);
            }

            // save changed locks in file
            if (ak_Context.Request.Headers["Persistent"] == "true")
                lk_LockPool.SaveToFile();

            // 204 is sent whether or not any lock was found.
            ak_Response.StatusCode = (int)HttpStatusCode.NoContent;
        }

        #endregion
    }
}
