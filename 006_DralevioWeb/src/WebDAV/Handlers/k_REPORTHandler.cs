/*
 * Answers REPORT with the upload progress of the resource at the request path, read from the
 * per-context upload state provider. A failed upload rethrows its stored exception, and
 * file-system and access exceptions map to 404 and 403. The finally block drops the state of an
 * upload that has completed and released its output stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Principal;
using System.Web;
using System.Xml;
using Dralevio.Common.FileSystem;
using Dralevio.Web.FileUpload;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
    public class k_REPORTHandler : k_HandlerBase
    {
        public k_REPORTHandler()
        {
        }

        public k_REPORTHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot)
            : base(resourceGuard, ak_FSSource, as_VirtualRoot)
        {
        }

        #region k_HandlerBase

        protected override Object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // Returns null because WriteResponse reads everything it needs from the context.
            return null;
        }

        protected override void WriteResponse(Object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            HttpRequest lk_Request = ak_Context.Request;

            k_UploadStateProvider lk_UploadState = GetUploadStateProvider(ak_Context);

            k_UploadStateInfo lk_UploadInfo = null;
            try
            {
                if (!lk_UploadState.TryGet(lk_Request.Path, out lk_UploadInfo))
                {
                    // A path with no stored state is reported using a fresh state built from the
                    // path and the values 0 and 1, which is not stored.
                    lk_UploadInfo = new k_UploadStateInfo(lk_Request.Path, 0, 1);
                }
                else if (lk_UploadInfo.IsFailed)
                {
                    // The stored exception is thrown inside the try. A stored
                    // FileNotFoundException, DirectoryNotFoundException or
                    // UnauthorizedAccessException is therefore still mapped to 404 or 403 below,
                    // while other types reach the caller unchanged.
                    throw lk_UploadInfo.LastException;
                }

                ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;
                using (XmlWriter lk_XmlWriter = CreateResponseWriter(ak_Response))
                {
                    lk_XmlWriter.WriteStartDocument();
                    lk_XmlWriter.WriteStartElement(DAVPRE, "multistatus", DAVNS);
                    lk_XmlWriter.WriteStartElement(DAVPRE, "response", DAVNS);
                    // GetLeftPart(UriPartial.Path) drops the query and fragment from the href.
                    lk_XmlWriter.WriteElementString(DAVPRE, "href", DAVNS, GetUrlFromRequest(lk_Request).GetLeftPart(UriPartial.Path));
                    lk_XmlWriter.WriteStartElement(DAVPRE, "propstat", DAVNS);
                    lk_XmlWriter.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 200 OK");
                    lk_XmlWriter.WriteStartElement(DAVPRE, "prop", DAVNS);

                    // The three progress values are custom elements in the ithit namespace.
                    // Numbers use invariant formatting, and the last-chunk time uses the RFC 1123
                    // "r" pattern.
                    lk_XmlWriter.WriteElementString("bytes-uploaded", "ithit", lk_UploadInfo.Position.Value.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));
                    lk_XmlWriter.WriteElementString("last-chunk-saved", "ithit", lk_UploadInfo.ChangedDate.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    lk_XmlWriter.WriteElementString("total-content-length", "ithit", lk_UploadInfo.Length.Value.ToString((IFormatProvider)NumberFormatInfo.InvariantInfo));

                    lk_XmlWriter.WriteEndElement();
                    lk_XmlWriter.WriteEndElement();
                    lk_XmlWriter.WriteEndElement();
                    lk_XmlWriter.WriteEndElement();
                    lk_XmlWriter.WriteEndDocument();
                }
            }
            catch (FileNotFoundException)
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
            catch (DirectoryNotFoundException)
            {
                throw CreateHttpException(HttpStatusCode.NotFound);
            }
            catch (UnauthorizedAccessException)
            {
                throw CreateHttpException(HttpStatusCode.Forbidden);
            }
            finally
            {
                // Completed state is deleted only after its output stream has been released, so
                // this report is the last one served from that state.
                if (lk_UploadInfo != null && lk_UploadInfo.IsCompleted && lk_UploadInfo.OutputStream == null)
                {
                    lk_UploadState.Delete(lk_UploadInfo);
                }
            }
        }

        #endregion
    }
}
