/*
 * Maps HTTP verbs to WebDAV handler instances that are built once per factory and returned for
 * every matching request. The constructor registers fifteen verbs, then adds an OPTIONS handler
 * whose Allow list is OPTIONS followed by those registered keys. It also turns on smart upload for
 * the PUT handler, which the finalizer turns off again.
 */
using System;
using System.Web;
using Dralevio.Collections.Generic;
using Dralevio.Web.WebDAV.Handlers;

namespace Dralevio.Web.WebDAV
{
    public class k_HttpHandlerFactory : IHttpHandlerFactory
    {
        /// <summary>
        /// Lookups ignore case, so "lock" and "LOCK" reach the same handler.
        /// </summary>
        protected readonly k_ListDictionary<String, k_HandlerBase> mk_Handlers;

        /// <summary>
        /// Uses no resource guard, the default simple file-system source and an empty virtual root.
        /// </summary>
        public k_HttpHandlerFactory()
            : this(null, k_SimpleFileSystemSource.Default, string.Empty)
        {
        }

        public k_HttpHandlerFactory(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot)
        {
            if (ak_FSSource == null)
            {
                throw new ArgumentException("ak_FileSystemSource");
            }

            // A capacity of 16 fits the fifteen verbs below plus OPTIONS.
            mk_Handlers = new k_ListDictionary<String, k_HandlerBase>(16, StringComparer.OrdinalIgnoreCase);

            // PUT and POST share one handler object, so smart upload enabled on it applies to both
            // verbs.
            var lk_PUTHandler = new k_PUTHandler(resourceGuard, ak_FSSource, as_VirtualRoot);
            mk_Handlers.Add("PUT", lk_PUTHandler);
            mk_Handlers.Add("POST", lk_PUTHandler);
            mk_Handlers.Add("GET", new k_GETHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("PROPFIND", new k_PROPFINDHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("PROPPATCH", new k_PROPPATCHHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("HEAD", new k_GETHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("MKCOL", new k_MKCOLHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("DELETE", new k_DELETEHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("COPY", new k_COPYHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("MOVE", new k_COPYHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("LOCK", new k_LOCKHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("UNLOCK", new k_UNLOCKHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("REPORT", new k_REPORTHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("MULTILOCK", new k_MULTILOCKHandler(resourceGuard, ak_FSSource, as_VirtualRoot));
            mk_Handlers.Add("MULTIUNLOCK", new k_MULTIUNLOCKHandler(resourceGuard, ak_FSSource, as_VirtualRoot));

            // The array has one slot per registered verb plus one. OPTIONS goes first and the
            // fifteen keys are copied after it, giving sixteen names for the Allow header.
            var lk_Verbs = new String[mk_Handlers.Keys.Count + 1];
            lk_Verbs[0] = "OPTIONS";
            mk_Handlers.Keys.CopyTo(lk_Verbs, 1);
            mk_Handlers.Add("OPTIONS", new k_OPTIONSHandler(resourceGuard, ak_FSSource, as_VirtualRoot, lk_Verbs));

            lk_PUTHandler.EnableSmartUpload();
        }

        /// <summary>
        /// Returns false when the verb is unknown or when its handler is not of type THandler.
        /// </summary>
        protected Boolean TryGetHandler<THandler>(String verb, out THandler handler)
            where THandler : k_HandlerBase
        {
            k_HandlerBase lk_Handler;
            mk_Handlers.TryGetValue(verb, out lk_Handler);
            handler = lk_Handler as THandler;
            return handler != null;
        }

        #region IHttpHandlerFactory

        ~k_HttpHandlerFactory()
        {
            k_PUTHandler lk_PUTHandler;
            if (TryGetHandler("PUT", out lk_PUTHandler))
            {
                lk_PUTHandler.DisableSmartUpload();
            }
        }

        /// <summary>
        /// Returns the shared instance for the verb, so one handler object serves concurrent
        /// requests; ReleaseHandler therefore has nothing to release.
        /// </summary>
        public IHttpHandler GetHandler(HttpContext ak_Context, String as_Verb, String as_Url, String as_PathTranslated)
        {
            k_HandlerBase lk_Result;
            mk_Handlers.TryGetValue(as_Verb, out lk_Result);

            return lk_Result;
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
        #endregion
    }
}
