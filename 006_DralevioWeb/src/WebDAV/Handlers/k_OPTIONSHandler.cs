/*
 * Answers OPTIONS with an Allow header listing the verbs given at construction. It also advertises
 * WebDAV compliance classes 1 and 2, plus an MS-Author-Via header that tells clients honouring it
 * to author over DAV.
 */
using System;
using System.Web;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_OPTIONSHandler : k_HandlerBase
    {
        public k_OPTIONSHandler()
        {
        }

        public k_OPTIONSHandler(params String[] ak_Verbs)
        {
            // Verbs are joined with a comma and a space, so ("OPTIONS", "GET") gives "OPTIONS,
            // GET".
            Verbs = String.Join(", ", ak_Verbs);
        }

        public k_OPTIONSHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot, params String[] ak_Verbs)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        {
            Verbs = String.Join(", ", ak_Verbs);
        }

        #region k_HandlerBase

        protected override Object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // No request data is needed, because WriteResponse only adds headers.
            return null;
        }

        protected override void WriteResponse(Object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            ak_Response.AppendHeader("Allow", Verbs);
            ak_Response.AppendHeader("DAV", "1,2");
            ak_Response.AppendHeader("MS-Author-Via", "DAV");
        }

        #endregion

        public String Verbs
        {
            get;
            private set;
        }
    }
}
