/*
 * Serves file content for GET and HEAD requests. ReadRequest turns the query string and Range
 * header into an r_RequestData value, which is handed back as an object to WriteResponse.
 * WriteResponse resolves the path on the per-context file system and branches: directories get a
 * small HTML summary, images requested with both width and height get a JPEG thumbnail, and other
 * files are sent whole or as one byte range, from the main data or from a named stream. Each body
 * path reports its byte count to the resource guard before sending and updates it in a finally
 * block afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Globalization;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV.Handlers
{
    /// <summary>
    /// Handles the GET command.
    /// </summary>
    public class k_GETHandler : k_HandlerBase
    {
        /// <summary>
        /// Carries the parsed request from ReadRequest to WriteResponse as a boxed value; zero in a
        /// numeric field means that option was not requested.
        /// </summary>
        struct r_RequestData
        {
            public bool HeaderOnly;
            public string Path;
            /// <summary>
            /// Width and Height stay zero unless the query string has at least two entries and the
            /// values parse; a thumbnail is only produced when both are nonzero.
            /// </summary>
            public int Width;
            public int Height;
            public bool Download;
            public string RequestedStreamName;
            /// <summary>
            /// Inclusive byte offsets taken from the Range header; both stay zero when no
            /// acceptable single range was given.
            /// </summary>
            public uint FromBytes;
            public uint ToBytes;

            /// <summary>
            /// A range applies only when From is strictly below To; for example 100-199 qualifies,
            /// while the default of both zero means the whole content is sent.
            /// </summary>
            public bool AcceptRanges { get { return FromBytes < ToBytes; } }
        }

        #region Constructor/Destructor

        /// <summary>
        /// DONT USE DONT USE DONT USE
        /// Don't use the parameterless constructor.
        /// </summary>
        public k_GETHandler()
        {
        }

        /// <summary>
        /// Initializes a handler that will set the supplied virtual root.
        /// </summary>
        /// <param name="as_VirtualRoot">The virtual root that will be set in this instance.</param>
        public k_GETHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot) :
            base(resourceGuard, ak_FSSource, as_VirtualRoot) { }

        #endregion

        #region Request Handling Overrides

        protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
        {
            // Construct the request data
            r_RequestData lk_RequestData = new r_RequestData();

            lk_RequestData.HeaderOnly = ak_Request.HttpMethod == "HEAD";
            lk_RequestData.Path = ak_Request.Path;

            // Both dimensions are only read when there are at least two query entries, so
            // "?width=100" alone leaves both at zero.
            if (ak_Request.QueryString.Count >= 2)
            {
                int.TryParse(ak_Request.QueryString["width"], out lk_RequestData.Width);
                int.TryParse(ak_Request.QueryString["height"], out lk_RequestData.Height);
            }

            // Determine whether and which named stream is requested
            lk_RequestData.RequestedStreamName = ak_Request.QueryString["stream"];

            // Determine whether download intend
            lk_RequestData.Download = ak_Request.QueryString["download"] != null;

            // Determine whether and which byte range is requested
            string ls_Range = ak_Request.Headers["Range"];
            // Only a single "from-to" or "from-" range is accepted; anything else leaves both
            // offsets at zero, so the whole content is sent.
            if (ls_Range != null)
            {
                if (ls_Range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
                    ls_Range = ls_Range.Substring(6);

                // Empty pieces are dropped, so "500-" yields one piece and "500-999" yields two.
                string[] lss_Ranges = ls_Range.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
                uint lu_From = 0, lu_To = 0;
                // Rejects lists of ranges (any comma), suffix ranges beginning with "-", and
                // anything splitting into more than two pieces.
                bool lb_Valid = ls_Range.IndexOf(',') < 0 && !ls_Range.Trim().StartsWith("-") && lss_Ranges.Length <= 2;
                if (lb_Valid && lss_Ranges.Length > 0)
                    lb_Valid = uint.TryParse(lss_Ranges[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out lu_From);
                if (lb_Valid && lss_Ranges.Length > 1)
                    lb_Valid = uint.TryParse(lss_Ranges[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out lu_To);
                // Offsets are stored only if every piece parsed as an unsigned integer; a failed
                // parse keeps both at zero.
                if (lb_Valid)
                {
                    lk_RequestData.FromBytes = lu_From;
                    lk_RequestData.ToBytes = lu_To;
                }
            }

            return lk_RequestData;
        }

        protected override void WriteResponse(
            object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
        {
            // A null file system for this context is reported as an unauthorized request before
            // any path is resolved.
            IFileSystem fs = GetFileSystem(ak_Context);
            if (fs == null)
                throw CreateUnauthorizedRequestException();
            r_RequestData lk_RequestData = (r_RequestData)ak_RequestData;

            string ls_Path = HRefToPath(ms_VirtualRoot, lk_RequestData.Path, false, fs);
            try
            {
                // Determine whether file is a directory, in which case we simply return
                // its pseudo-content.
                k_FileInfo item = fs.Get(ls_Path,
                                                new r_FileProperties(
                                                    e_FilePropertyMask.ContentType |
                                                    e_FilePropertyMask.Length |
                                                    e_FilePropertyMask.Name |
                                                    e_FilePropertyMask.IsDirectory |
                                                    e_FilePropertyMask.CreationTime |
                                                    e_FilePropertyMask.LastAccessTime |
                                                    e_FilePropertyMask.LastWriteTime));

                // Access to hidden files not allowed.
                if (item.Name.StartsWith("."))
                    throw CreateHttpException(HttpStatusCode.NotFound);

                // Directories get an HTML summary instead of content; the range, stream and
                // thumbnail options are not used for them.
                if (item.IsDirectory)
                {
                    WriteGETDirectoryResponse(ak_Context, ak_Response, fs, item);
                }
                else
                {
                    string contentType = item.ContentType;
                    // The thumbnail path is taken only for content types beginning with "image"
                    // when both width and height were given.
                    if (contentType != null && contentType.StartsWith("image") && lk_RequestData.Height != 0 && lk_RequestData.Width != 0)
                    {
                        // Any exception in this block is caught by the empty catch below, and the
                        // request then continues as a normal file response with the file's own
                        // content type.
                        try
                        {
                            ak_Response.ClearContent();
                            ak_Response.ContentType = "image/jpeg";

                            long length = 0;
                            try
                            {
                                // The JPEG is encoded into memory first so its exact length is
                                // known for the resource guard and the Content-Length header
                                // before any bytes go out.
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    using (System.Drawing.Image thumb = fs.GetThumbnail(ls_Path, lk_RequestData.Width, lk_RequestData.Height))
                                    {
                                        thumb.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    }
                                    length = stream.Length;

                                    CallResourceGuard(ak_Context, length, ResourceAccessType.Read);
                                    ak_Response.AppendHeader("Content-Length", length.ToString(NumberFormatInfo.InvariantInfo));
                                    // GetBuffer can be longer than the data written, so only
                                    // stream.Length bytes are sent.
                                    ak_Response.OutputStream.Write(stream.GetBuffer(), 0, (int)stream.Length);
                                    ak_Response.OutputStream.Flush();
                                }
                            }
                            finally
                            {
                                // Runs even if encoding or writing fails, reporting whatever
                                // length was reached (zero if the failure came before the length
                                // was known).
                                UpdateResourceGuard(ak_Context, 0, length, 0, 0);
                            }

                            return;
                        }
                        catch { }
                    }

                    // Starts from the main file length; a named stream replaces it with that
                    // stream's own length.
                    long lu_ContentLength = item.Length;

                    // Request for named stream?
                    if (!string.IsNullOrEmpty(lk_RequestData.RequestedStreamName))
                    {
                        // The name is appended to the path after a colon, so any character the
                        // platform disallows in file names is refused with 400.
                        if (!IsValidStreamName(lk_RequestData.RequestedStreamName))
                            throw CreateHttpException(HttpStatusCode.BadRequest);

                        // The stream is opened here only to read its length and is closed at once;
                        // WriteStreamFromAlternateFileStream opens it again to send it.
                        using (Stream lk_NamedStream = fs.OpenRead(ls_Path + ":" + lk_RequestData.RequestedStreamName))
                        {
                            lu_ContentLength = lk_NamedStream.Length;
                        }
                    }

                    // Check range
                    if (lk_RequestData.FromBytes != 0 && lk_RequestData.ToBytes == 0)
                        lk_RequestData.ToBytes = (uint)(lu_ContentLength - 1);
                    // An open-ended range such as "500-" has just been given an end of length - 1,
                    // so for a 1000-byte file it becomes 500-999 and counts as a range.
                    if (lk_RequestData.AcceptRanges)
                    {
                        // A start at or past the end gives 416; an end past the end is clamped,
                        // e.g. 500-5000 on 1000 bytes becomes 500-999.
                        if (lk_RequestData.FromBytes >= lu_ContentLength)
                            throw CreateHttpException(HttpStatusCode.RequestedRangeNotSatisfiable);
                        if (lk_RequestData.ToBytes >= lu_ContentLength)
                            lk_RequestData.ToBytes = (uint)(lu_ContentLength - 1);
                        // The bounds are inclusive, hence the + 1: 999 - 500 + 1 = 500 bytes.
                        lu_ContentLength = lk_RequestData.ToBytes - lk_RequestData.FromBytes + 1;
                    }

                    // Write the file
                    ak_Response.ContentType = contentType;

                    // With a download query flag, the URL-path-encoded file name is sent as an
                    // attachment Content-Disposition.
                    if (lk_RequestData.Download)
                        ak_Response.AppendHeader("Content-Disposition", "attachment; filename=\"" +
                                                                        HttpUtility.UrlPathEncode(item.Name) + "\"");

                    ak_Response.AppendHeader("Content-Length",
                                             lu_ContentLength.ToString(NumberFormatInfo.InvariantInfo));
                    // Date carries the file's creation time and Last-Modified its last write time,
                    // both in RFC 1123 format ("r").
                    ak_Response.AppendHeader("Date",
                                             item.CreationTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    ak_Response.AppendHeader("Last-Modified",
                                             item.LastWriteTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    ak_Response.AppendHeader("Accept-Ranges", "bytes");
                    if (lk_RequestData.AcceptRanges)
                    {
                        // The total after the slash is item.Length, the main file's length, e.g.
                        // "bytes 500-999/1000".
                        ak_Response.AppendHeader("Content-Range",
                                                "bytes " + lk_RequestData.FromBytes.ToString(NumberFormatInfo.InvariantInfo) + "-" +
                                                lk_RequestData.ToBytes.ToString(NumberFormatInfo.InvariantInfo) + "/" +
                                                item.Length.ToString(NumberFormatInfo.InvariantInfo));
                    }

                    // Write the HEAD portion only
                    if (lk_RequestData.HeaderOnly)
                    {
                        // HEAD answers with 204 after all headers are set, and no body is written.
                        ak_Response.StatusCode = 204;
                    }
                    // Write the content portion
                    else
                    {
                        // 206 is set only for ranged GETs; otherwise the response keeps its
                        // default status.
                        if (lk_RequestData.AcceptRanges)
                            ak_Response.StatusCode = 206;

                        // Request for alternate file stream?
                        if (!string.IsNullOrEmpty(lk_RequestData.RequestedStreamName))
                        {
                            // The whole named stream is sent by the copy loop in
                            // WriteStreamFromAlternateFileStream.
                            WriteStreamFromAlternateFileStream(ak_Context, ak_Response, fs, ls_Path, lk_RequestData.RequestedStreamName);
                        }
                        else
                        {
                            // Main data is sent from FromBytes for lu_ContentLength bytes, which
                            // covers the whole file when no range applies.
                            WriteStream(ak_Context, ak_Response, fs, lk_RequestData.FromBytes, ls_Path, lu_ContentLength);
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // Missing files or directories map to 404 and denied access to 403; other
                // exceptions pass through unchanged.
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
        }

        /// <summary>
        /// Uses the platform's invalid file name set, so "/" is refused everywhere and "\" and ":"
        /// are refused on Windows.
        /// </summary>
        private static bool IsValidStreamName(string as_StreamName)
        {
            return as_StreamName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Reports the expected byte count to the resource guard first, then has the response send
        /// that slice of the file directly from its physical path rather than copying it through a
        /// buffer here.
        /// </summary>
        protected virtual void WriteStream(
            HttpContext ak_Context, HttpResponse ak_Response, IFileSystem ak_FS, long al_Position, string as_Path, long al_ContentLength)
        {
            CallResourceGuard(ak_Context, al_ContentLength, ResourceAccessType.Read);
            Stream outputStream = ak_Response.OutputStream;
            try
            {
                string path = ak_FS.GetPhysicalPath(as_Path);
                ak_Response.TransmitFile(path, al_Position, al_ContentLength);
            }
            finally
            {
                // Runs even when TransmitFile throws, and records the full requested length, since
                // the number of bytes actually sent is not tracked here.
                UpdateResourceGuard(ak_Context, 0, al_ContentLength, 0, 0);
            }
        }

        /// <summary>
        /// Copies the whole named stream in 64 KiB chunks, flushing after each chunk so data goes
        /// out as it is read.
        /// </summary>
        protected virtual void WriteStreamFromAlternateFileStream(
            HttpContext ak_Context, HttpResponse ak_Response, IFileSystem ak_FS, 
            string as_Path, string as_AlternateFileStream)
        {
            // Open the alternate stream
            long lu_BytesRead = 0;
            Stream lk_OutputStream = ak_Response.OutputStream;
            try
            {
                using (Stream lk_AlternateStream = ak_FS.OpenRead(as_Path + ":" + as_AlternateFileStream))
                {
                    long lu_BytesToRead = lk_AlternateStream.Length;
                    // The guard sees the stream's total length up front, while the finally block
                    // reports only the bytes actually written.
                    CallResourceGuard(ak_Context, lu_BytesToRead, ResourceAccessType.Read);

                    lk_AlternateStream.Position = 0;
                    byte[] lu8s_Buffer = new byte[65536];
                    long lu_BytesLeftToRead = lu_BytesToRead;
                    while (lu_BytesLeftToRead > 0)
                    {
                        int li_BytesRead = lk_AlternateStream.Read(lu8s_Buffer, 0, Math.Min(lu8s_Buffer.Length, (int)lu_BytesLeftToRead));
                        // A read returning zero ends the loop early, for instance if the stream
                        // yields fewer bytes than its Length reported.
                        if (li_BytesRead <= 0)
                            break;

                        lk_OutputStream.Write(lu8s_Buffer, 0, li_BytesRead);
                        lu_BytesRead += li_BytesRead;
                        lk_OutputStream.Flush();

                        lu_BytesLeftToRead -= li_BytesRead;
                    }
                }
            }
            finally
            {
                UpdateResourceGuard(ak_Context, 0, lu_BytesRead, 0, 0);
            }
        }

        /// <summary>
        /// Refreshes the creation and last access times, then replaces any buffered content with a
        /// minimal HTML page showing the item, its creation and modification times in server local
        /// time, and its attributes; the guard is called with zero bytes because no file data is
        /// sent.
        /// </summary>
        protected virtual void WriteGETDirectoryResponse(HttpContext ak_Context, HttpResponse ak_Response, IFileSystem ak_FS, k_FileInfo ak_FileInfo)
        {
            CallResourceGuard(ak_Context, 0, ResourceAccessType.Read);
            ak_FS.Refresh(ak_FileInfo, new r_FileProperties(
                e_FilePropertyMask.CreationTime |
                e_FilePropertyMask.LastAccessTime));

            ak_Response.ClearContent();
            ak_Response.ContentType = "text/html";
            ak_Response.Write("<HTML>\r\n" +
                              "<BODY>\r\n" +
                              "\t<SPAN style='padding: 5px'>Directory info for '" + ak_FileInfo + "'</SPAN></BR>\r\n" +
                              "\t<SPAN style='padding: 5px'>Created: " + ak_FileInfo.CreationTimeUtc.ToLocalTime() + "</SPAN></BR>\r\n" +
                              "\t<SPAN style='padding: 5px'>Modified: " + ak_FileInfo.LastWriteTimeUtc.ToLocalTime() + "</SPAN></BR>\r\n" +
                              "\t<SPAN style='padding: 5px'>Attributes: " + ak_FileInfo.Attributes + "</SPAN></BR>\r\n" +
                              "</BODY>\r\n" +
                              "</HTML>");
        }

        #endregion
    }
}
