/*
 * Provides the shared request pipeline for WebDAV HTTP handlers. ProcessRequest calls the abstract
 * ReadRequest to parse the whole request into an object, sets up an uncached XML response, and
 * passes that object to the abstract WriteResponse. Any exception along the way becomes an HTML
 * error page built by FailResponse. Subclasses get the per-request file system and lock pool from
 * the IFileSystemSource given at construction. They translate between request hrefs and file
 * system paths with HRefToPath and PathToHRef, which strip or prepend the virtual root. Static
 * helpers parse the Depth and lock token headers, build HTTP exceptions and status lines, and
 * consult an optional resource guard.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;
using System.Xml;
using Dralevio.Common;
using Dralevio.Common.FileSystem;
using Dralevio.Web;
using Dralevio.Web.WebDAV;
using Dralevio.Web.FileUpload;
using Dralevio.Web.WebDAV.Lock;
using HttpContext = System.Web.HttpContext;
using HttpRequest = System.Web.HttpRequest;
using HttpResponse = System.Web.HttpResponse;
using XmlWriter = System.Xml.XmlWriter;
using XmlReader = System.Xml.XmlReader;

namespace Dralevio.Web.WebDAV.Handlers
{
    /// <summary>
    /// IsReusable returns true, so the fields set in a constructor are shared by every request one
    /// instance serves. Per-request data moves only through the object that ReadRequest returns.
    /// </summary>
    public abstract class k_HandlerBase : IHttpHandler, IRequiresSessionState
    {
        #region Constants

        protected const e_FileProperty ResourceType = e_FileProperty.ResourceType;

        protected const e_FileProperty SupportedLock = e_FileProperty.SupportedLock;

        protected const e_FileProperty LockDiscovery = e_FileProperty.LockDiscovery;

        protected const e_FileProperty ContentLanguage = e_FileProperty.ContentLanguage;

        #region e_DAVProperty
        internal enum e_DAVProperty
        {
            creationdate = 4,
            displayname = 0,
            getcontentlength = 6,
            getcontenttype = 9,
            getlastmodified = 3,
            getlastaccessed = 5,
            getcontentlanguage = 31,
            getetag = 32,
            lockdiscovery = 33,
            resourcetype = 34,
            source = 35,
            supportedlock = 36,
            ishidden = 37,
            isreadonly = 38,
            Max = 39,
        }
        #endregion

        #region e_MSDAVProperty
        internal enum e_MSDAVProperty
        {
            Win32FileAttributes = 2,
            Win32LastModifiedTime = 3,
            Win32CreationTime = 4,
            Win32LastAccessTime = 5,
            Max = 6,
        }
        #endregion

        public static readonly string ServerEngine = "DRALEVIO WebDAV Server Engine 1.0";

        public static readonly string ResponseContentType = "text/xml; charset=utf-8";

        public static readonly string ErrorResponseContentType = "text/html";

        /// <summary>
        /// The first argument false means no byte order mark is written, and the second argument
        /// true makes invalid characters throw instead of being replaced. This one instance sets
        /// both the response encoding and the XML writer's encoding.
        /// </summary>
        public static readonly Encoding ResponseContentEncoding = new UTF8Encoding(false, true);

        /// <summary>
        /// Namespace URI of WebDAV elements, which request parsing passes to the reader. DAVPRE and
        /// MSDAVPRE pair short prefixes with this namespace and with MSDAVNS.
        /// </summary>
        public static readonly string DAVNS = "DAV:";

        public static readonly string DAVPRE = "d";

        public static readonly string MSDAVNS = "urn:schemas-microsoft-com:";

        public static readonly string MSDAVPRE = "z";

        public static readonly string InheritHiddenHeader = "Inherit-Hidden";

        public static readonly string InheritHiddenQueryParam = "inherithidden";

        #region mk_RequestReaderSettings
        /// <summary>
        /// Fragment conformance accepts input without a single root or an XML declaration.
        /// CloseInput false keeps the request stream open when a reader from CreateRequestReader is
        /// disposed. Whitespace, comments and processing instructions are skipped, so callers see
        /// only elements and text.
        /// </summary>
        public static readonly XmlReaderSettings mk_RequestReaderSettings = new XmlReaderSettings()
        {
            CheckCharacters = false,
            CloseInput = false,
            IgnoreProcessingInstructions = true,
            IgnoreWhitespace = true,
            IgnoreComments = true,
            ConformanceLevel = ConformanceLevel.Fragment,
            ValidationType = ValidationType.None,
        };
        #endregion

        #region mk_ResponseWriterSettings
        /// <summary>
        /// CloseOutput false leaves the response stream open after a writer from
        /// CreateResponseWriter is disposed, so ProcessRequest can still end the response. Output
        /// is unindented UTF-8 without a byte order mark.
        /// </summary>
        public static readonly XmlWriterSettings mk_ResponseWriterSettings = new XmlWriterSettings()
        {
            CloseOutput = false,
            Encoding = ResponseContentEncoding,
            IndentChars = "\t",
            Indent = false,
        };
        #endregion

        #endregion

        #region Inner types

        #region e_RequestDepth
        /// <summary>
        /// The values match the WebDAV Depth header. Enum.Parse in ReadRequestDepth maps the header
        /// texts "0" and "1" to ObjectOnly and ObjectAndChildren by numeric value, and maps
        /// "infinity" to Infinity by a case-insensitive name match.
        /// </summary>
        public enum e_RequestDepth : byte
        {
            ObjectOnly = 0,
            ObjectAndChildren = 1,
            Infinity = 2,
        }
        #endregion

        #endregion
    
        #region Internal fields

        protected readonly IFileSystemSource mk_FSSource;

        /// <summary>
        /// Never null and never ends in a slash. HRefToPath cuts exactly this many characters from
        /// the front of each href, and PathToHRef prepends it.
        /// </summary>
        protected readonly string ms_VirtualRoot;

        /// <summary>
        /// Null when the parameterless constructor is used or null is passed. In that case
        /// CallResourceGuard and UpdateResourceGuard do nothing.
        /// </summary>
        private IResourceGuard resourceGuard;

        #endregion

        #region Events

        #region OnBeforeReadRequest
        /// <summary>
        /// Raised before ReadRequest. An exception from a subscriber is handled like any request
        /// failure.
        /// </summary>
        public event Action<k_HandlerBase, HttpContext, HttpRequest> OnBeforeReadRequest;
        #endregion

        #region OnAfterWriteResponse
        /// <summary>
        /// Raised after WriteResponse returns. If a subscriber throws, FailResponse clears what was
        /// written and sends an error page instead.
        /// </summary>
        public event Action<k_HandlerBase, HttpContext, HttpRequest, HttpResponse> OnAfterWriteResponse;
        #endregion

        #region OnFailResponse
        /// <summary>
        /// Raised inside the catch block after the error page is written, so an exception thrown by
        /// a subscriber escapes ProcessRequest.
        /// </summary>
        public event Action<k_HandlerBase, HttpContext, HttpRequest, Exception> OnFailResponse;
        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Static, so the setting applies to every handler in the application domain. When true,
        /// GetUrlFromRequest rebuilds the URL from the Host header.
        /// </summary>
        public static bool UseRequestHeadersForMetadataAddress { get; set; }

        /// <summary>
        /// Used by GetUrlFromRequest when the Host header names no port. The static constructor
        /// sets 80 here and 443 for the HTTPS port.
        /// </summary>
        public static short DefaultHttpPort { get; set; }

        public static short DefaultHttpsPort { get; set; }
        #endregion

        #region Constructors

        #region k_HandlerBase
        static k_HandlerBase()
        {
            UseRequestHeadersForMetadataAddress = false;
            DefaultHttpPort = 80;
            DefaultHttpsPort = 443;
        }

        /// <summary>
        /// A null virtual root becomes empty, and trailing slashes are trimmed: "/dav/" becomes
        /// "/dav" and "/" becomes "". This lets HRefToPath remove exactly the root and keep the
        /// href's leading slash.
        /// </summary>
        public k_HandlerBase(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot)
        {
            if (ak_FSSource == null) throw new ArgumentException("ak_FSSource");

            if (as_VirtualRoot == null)
            {
                as_VirtualRoot = string.Empty;
            }
            else if (as_VirtualRoot.Length > 0)
            {
                as_VirtualRoot = as_VirtualRoot.TrimEnd('/');
            }


            this.mk_FSSource = ak_FSSource;
            this.ms_VirtualRoot = as_VirtualRoot;
            this.resourceGuard = resourceGuard;
        }

        /// <summary>
        /// Uses the default file system source, an empty virtual root and no resource guard.
        /// </summary>
        public k_HandlerBase()
        {
            this.mk_FSSource = k_SimpleFileSystemSource.Default;
            this.ms_VirtualRoot = string.Empty;
        }
        #endregion

        #endregion

        #region Protected methods
        ///<summary>This call blocks until the resource is freed for writing.</summary>
        protected void CallResourceGuard(HttpContext context, long contentLength, ResourceAccessType accessType)
        {
            // Without a guard this returns at once.
            if(resourceGuard != null)
                resourceGuard.Check(context, contentLength, accessType);
        }

        /// <summary>
        /// Passes the four byte counts unchanged to the guard, if there is one.
        /// </summary>
        protected void UpdateResourceGuard(HttpContext context, long inBytes, long outBytes, long savedBytes, long deletedBytes)
        {
            if(resourceGuard != null)
                resourceGuard.UpdateCurrentValue(context, inBytes, outBytes, savedBytes, deletedBytes);
            
        }

        /// <summary>
        /// Callers treat a null result as a request without access and throw 401.
        /// </summary>
        protected virtual IFileSystem GetFileSystem(HttpContext ak_Context)
        {
            return mk_FSSource.GetFileSystem(ak_Context);
        }

        protected k_LockPool EnsureLockPool(HttpContext ak_Context)
        {
            return mk_FSSource.EnsureLockPool(ak_Context);
        }

        /// <summary>
        /// Keeps one upload state provider per session cookie value in the application cache.
        /// Requests without the cookie all share the key with an empty suffix. The entry has a
        /// five-minute sliding expiration, so it lives as long as it is read at least every five
        /// minutes.
        /// </summary>
        public static k_UploadStateProvider GetUploadStateProvider(HttpContext ak_Context)
        {
            HttpRequest lk_Request = ak_Context.Request;

            HttpCookie lk_SessionCookie = lk_Request.Cookies.Get("ASP.NET_SessionId");
            string ls_StateID = "UplodateStateProvider_" + ((lk_SessionCookie != null) ? lk_SessionCookie.Value : string.Empty);

            Cache lk_HttpCache = ak_Context.Cache;
            k_UploadStateProvider lk_UploadStateProvider =
                (k_UploadStateProvider)lk_HttpCache.Get(ls_StateID);
            if (lk_UploadStateProvider == null)
            {
                lk_HttpCache.Add(ls_StateID, lk_UploadStateProvider = new k_UploadStateProvider(),
                    null, Cache.NoAbsoluteExpiration, new TimeSpan(0, 5, 0), CacheItemPriority.Normal, null);
            }

            return lk_UploadStateProvider;
        }
        #endregion

        #region Public methods

        #region HRef / path conversions
        /// <summary>
        /// Example with root "/dav", decoding on and separator '\\': "/dav/a%20b+c.txt" decodes to
        /// "/dav/a b+c.txt", loses its first four characters to become "/a b+c.txt", and ends as
        /// "\\a b+c.txt". The href must begin with the virtual root, because its first root-length
        /// characters are cut off as they are. Substring throws when the href is shorter than the
        /// root.
        /// </summary>
        public static string HRefToPath(string as_VirtualRoot, string as_HRef, bool ab_Decode, IFileSystem ak_FS)
        {
            if (ab_Decode)
            {
                // UrlDecode turns '+' into a space. Escaping it first keeps a literal plus, which
                // matches PathToHRef writing '+' as %2B.
                as_HRef = as_HRef.Replace("+", "%2B");
                as_HRef = HttpUtility.UrlDecode(as_HRef);
            }

            // The slash is added before the root is cut, so "dav/x" with root "/dav" still yields
            // "/x".
            if (as_HRef.Length == 0 || as_HRef[0] != '/')
                as_HRef = '/' + as_HRef;

            if (as_VirtualRoot.Length > 0)
                as_HRef = as_HRef.Substring(as_VirtualRoot.Length);

            // An href equal to the root, such as "/dav", leaves an empty string and maps to the
            // file system root, a lone separator.
            if (as_HRef.Length == 0)
                return new string(ak_FS.DirectorySeparator, 1);

            return as_HRef.Replace('/', ak_FS.DirectorySeparator);
        }

        public static string HRefToPath(string as_VirtualRoot, string as_HRef, IFileSystem ak_FS)
        {
            return HRefToPath(as_VirtualRoot, as_HRef, true, ak_FS);
        }

        /// <summary>
        /// Reverse of HRefToPath. Example with root "/dav", separator '\\' and ab_Encode false:
        /// "a%b+c" becomes "a%25b+c", then "\\a%25b+c", "/a%25b+c", "/dav/a%25b+c" and finally
        /// "/dav/a%25b%2Bc". The percent and plus escaping happen even when encoding is off.
        /// </summary>
        public static string PathToHRef(string as_VirtualRoot, string as_Path, bool ab_Encode, IFileSystem ak_FS)
        {
            // Escaping percent signs first means a later UrlDecode restores them rather than
            // reading them as escape sequences.
            as_Path = as_Path.Replace("%", "%25");
            if (as_Path.Length == 0 || as_Path[0] != ak_FS.DirectorySeparator)
                as_Path = ak_FS.DirectorySeparator + as_Path;

            as_Path = as_Path.Replace(ak_FS.DirectorySeparator, '/');
            if (as_VirtualRoot.Length > 0)
                as_Path = as_VirtualRoot + as_Path;

            if (ab_Encode)
                as_Path = HttpUtility.UrlPathEncode(as_Path);

            as_Path = as_Path.Replace("+", "%2B");
            return as_Path;
        }

        public static string PathToHRef(string as_VirtualRoot, string as_Path, IFileSystem ak_FS)
        {
            return PathToHRef(as_VirtualRoot, as_Path, true, ak_FS);
        }

        /// <summary>
        /// The href is not URL-decoded here, so it must already be in decoded form. Throws 401 when
        /// no file system is available.
        /// </summary>
        public string HRefToPhysicalPath(HttpContext ak_Context, string as_HRef)
        {
            IFileSystem lk_FS = GetFileSystem(ak_Context);
            if (lk_FS == null) throw CreateUnauthorizedRequestException();

            return lk_FS.GetPhysicalPath(HRefToPath(ms_VirtualRoot, as_HRef, false, lk_FS));
        }
        #endregion
        #endregion

        #region Protected methods

        #region ReadLockTokens
        protected Dictionary<string, Guid> ReadLockTokens(HttpRequest ak_Request, string as_HeaderName, IFileSystem ak_FS)
        {
            Dictionary<string, Guid> lk_Tokens = new Dictionary<string, Guid>();
            string ls_LockToken = ak_Request.Headers[as_HeaderName];
            if (!string.IsNullOrEmpty(ls_LockToken))
            {
                // li_Start is the scan position. Each pass reads one bracketed item and the token
                // that follows it.
                for (int li_Start = 0; ; )
                {
                    int li_Idx = ls_LockToken.IndexOf("<opaquelocktoken:", li_Start);
                    if (li_Idx < 0)
                        break;

                    // The first '<' from the scan position opens either a resource URL (tagged
                    // form) or the token itself (untagged form).
                    li_Start = ls_LockToken.IndexOf('<', li_Start);
                    if (li_Start < 0)
                        break;

                    int li_End = ls_LockToken.IndexOf('>', li_Start);
                    if (li_End < 0)
                        break;

                    string ls_ResourceInfo = ls_LockToken.Substring(li_Start + 1, li_End - li_Start - 1);
                    // If no token follows the bracketed item, that item was itself the token,
                    // which is the untagged case.
                    int li_LockTokenStart = ls_LockToken.IndexOf("<opaquelocktoken:", li_End);

                    if (li_LockTokenStart < 0)
                    {
                        if (!ls_ResourceInfo.StartsWith("opaquelocktoken:"))
                            break;

                        // 16 is the length of "opaquelocktoken:", and the rest must be a GUID
                        // string.
                        Guid lk_ResourceLockID = new Guid(ls_ResourceInfo.Substring(16, ls_ResourceInfo.Length - 16));
                        lk_Tokens.Add(string.Empty, lk_ResourceLockID);
                        break;
                    }

                    // 17 skips "<opaquelocktoken:" including its '<', so the GUID runs up to the
                    // next '>'.
                    li_Start = li_LockTokenStart + 17;
                    li_End = ls_LockToken.IndexOf('>', li_Start);
                    if (li_End < 0)
                        break;

                    string ls_LockID = ls_LockToken.Substring(li_Start, li_End - li_Start);
                    Guid lk_LockID = new Guid(ls_LockID);

                    // The resource must be an absolute URL. Only its LocalPath is mapped, and Uri
                    // has already unescaped it, so decoding is turned off.
                    Uri lk_ResourceInfoHRef = new Uri(ls_ResourceInfo);
                    string ls_ResourcePath = HRefToPath(ms_VirtualRoot, lk_ResourceInfoHRef.LocalPath, false, ak_FS);
                    // Scanning resumes inside the token just read, so the next '<' found starts
                    // the following item.
                    lk_Tokens.Add(ls_ResourcePath, lk_LockID);
                }
            }

            return lk_Tokens;
        }
        #endregion

        #region IsResourceLockedForMe
        /// <summary>
        /// Takes the token given for the path, or else the untagged token stored under the empty
        /// key. TryGetValue leaves Guid.Empty when neither exists. Returns the negation of the
        /// pool's CanUseResource for that token.
        /// </summary>
        internal static bool IsResourceLockedForMe(k_LockPool ak_Pool, string as_Path, Dictionary<string, Guid> ak_Tokens)
        {
            Guid lk_ResourceLockToken = Guid.Empty;
            ak_Tokens.TryGetValue(as_Path, out lk_ResourceLockToken);
            if (lk_ResourceLockToken == Guid.Empty)
                ak_Tokens.TryGetValue(string.Empty, out lk_ResourceLockToken);

            return !ak_Pool.CanUseResource(as_Path, lk_ResourceLockToken, true);
        }
        #endregion

        #region FailResponse
        /// <summary>
        /// HttpExceptions keep their status code and message. Any other exception becomes 400 Bad
        /// Request, with the original as the inner exception. Clear discards output written before
        /// the failure, and the message is HTML-encoded before it goes into the page.
        /// </summary>
        protected virtual void FailResponse(HttpContext ak_Context, HttpResponse ak_Response, Exception ak_Ex)
        {
            ak_Response.Clear();
            ak_Response.ContentType = ErrorResponseContentType;

            HttpException lk_HTTPException = ak_Ex as HttpException;
            if (lk_HTTPException == null)
                lk_HTTPException = new HttpException(
                    ((int)HttpStatusCode.BadRequest),
                    HttpWorkerRequest.GetStatusDescription((int)HttpStatusCode.BadRequest),
                    ak_Ex);

            ak_Response.StatusCode = lk_HTTPException.GetHttpCode();
            ak_Response.StatusDescription = lk_HTTPException.Message;

            ak_Response.Output.Write(
                "<html>\r\n\t<title>{0} {1}</title>\r\n\t<body>\r\n\t\t<div style='color: red'>\r\n\t\t\t{2}\r\n\t\t</div>\r\n\t</body>\r\n</html>",
                ak_Response.StatusCode, HttpUtility.HtmlEncode(lk_HTTPException.Message), HttpUtility.HtmlEncode(lk_HTTPException.Message));
        }
        #endregion

        #region CreateRequestReader
        protected System.Xml.XmlReader CreateRequestReader(HttpRequest ak_Request)
        {
            return XmlReader.Create(ak_Request.InputStream, mk_RequestReaderSettings);
        }
        #endregion

        #region CreateResponseWriter
        protected System.Xml.XmlWriter CreateResponseWriter(HttpResponse ak_Response)
        {
            return XmlWriter.Create(ak_Response.OutputStream, mk_ResponseWriterSettings);
        }
        #endregion

        #endregion

        #region Public methods

        #region CreateHttpException
        /// <summary>
        /// The reason phrase comes from the standard HTTP table, for example 404 gives "Not Found".
        /// </summary>
        public static HttpException CreateHttpException(int ai_StatusCode)
        {
            return new HttpException(ai_StatusCode, HttpWorkerRequest.GetStatusDescription(ai_StatusCode));
        }
        #endregion

        #region CreateHttpException
        public static HttpException CreateHttpException(HttpStatusCode ae_StatusCode)
        {
            return CreateHttpException((int)ae_StatusCode);
        }
        #endregion

        #region CreateBadRequestException
        public static HttpException CreateBadRequestException()
        {
            return CreateHttpException(HttpStatusCode.BadRequest);
        }
        #endregion

        #region CreateUnauthorizedRequestException
        public static HttpException CreateUnauthorizedRequestException()
        {
            return CreateHttpException(HttpStatusCode.Unauthorized);
        }
        #endregion

        #region ReadRequestDepth
        /// <summary>
        /// Parses case-insensitively and accepts names or numbers such as "0" and "1". A missing,
        /// empty or unparsable value like "abc" returns ae_Default, because every parse error is
        /// swallowed.
        /// </summary>
        protected static e_RequestDepth ReadRequestDepth(HttpRequest ak_Request, e_RequestDepth ae_Default)
        {
            try
            {
                string ls_DepthValue = ak_Request.Headers["Depth"];
                if (!string.IsNullOrEmpty(ls_DepthValue))
                    return (e_RequestDepth)Enum.Parse(typeof(e_RequestDepth), ls_DepthValue, true);
            }
            catch
            { }

            return ae_Default;
        }
        /// <summary>
        /// Falls back to Infinity when the header is absent or invalid.
        /// </summary>
        internal static e_RequestDepth ReadRequestDepth(HttpRequest ak_Request)
        {
            return ReadRequestDepth(ak_Request, e_RequestDepth.Infinity);
        }
        #endregion

        #region GetStatusString
        internal static string GetStatusString(HttpStatusCode ae_StatusCode)
        {
            return GetStatusString((int)ae_StatusCode);
        }

        /// <summary>
        /// For example 404 gives "HTTP/1.1 404 Not Found". When the description is null or empty,
        /// only "HTTP/1.1" and the number are returned. The number is formatted with invariant
        /// culture.
        /// </summary>
        internal static string GetStatusString(int ai_StatusCode)
        {
            string ls_Status = "HTTP/1.1 " + ai_StatusCode.ToString(NumberFormatInfo.InvariantInfo);
            string ls_StatusDescription = HttpWorkerRequest.GetStatusDescription(ai_StatusCode);
            if (string.IsNullOrEmpty(ls_StatusDescription))
                return ls_Status;

            return ls_Status + ' ' + ls_StatusDescription;
        }
        #endregion

        #region IsMSClient
        /// <summary>
        /// True when the lowercased User-Agent contains "microsoft", or when its first "ms" is
        /// followed by a separator character, as in "x ms y". A missing User-Agent makes ToLower
        /// throw, and the catch turns that into false.
        /// </summary>
        internal static bool IsMSClient(HttpRequest ak_Request)
        {
            try
            {
                string ls_UserAgent = ak_Request.UserAgent.ToLower();
                if (ls_UserAgent.Contains("microsoft"))
                    return true;

                int li_Index = ls_UserAgent.IndexOf("ms");
                if (li_Index >= 0 && li_Index < (ls_UserAgent.Length - 1) && Char.IsSeparator(ls_UserAgent, li_Index + 1))
                    return true;
            }
            catch
            { }
            return false;
        }
        #endregion

        #region IsReusable
        /// <summary>
        /// ASP.NET may reuse one instance across requests, so subclasses must keep per-request
        /// state out of fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }
        #endregion

        #region ProcessRequest
        /// <summary>
        /// The request is read in full before any response header is set, so a parse failure never
        /// leaves a half-built XML response. An exception from the event handlers, ReadRequest or
        /// WriteResponse goes to FailResponse, and the response is ended on both paths.
        /// </summary>
        public void ProcessRequest(HttpContext ak_Context)
        {
            HttpRequest lk_Request = ak_Context.Request;
            HttpResponse lk_Response = ak_Context.Response;

            lk_Response.Clear();
            lk_Response.ClearContent();

            try
            {
                if (OnBeforeReadRequest != null)
                    OnBeforeReadRequest(this, ak_Context, lk_Request);

                // This object is passed unchanged to WriteResponse.
                object lk_RequestData = ReadRequest(ak_Context, lk_Request);

                lk_Response.ContentEncoding = ResponseContentEncoding;
                lk_Response.ContentType = ResponseContentType;

                //CachePolicy.SetNoStore(), set an HTTP cache control header to the Cache-Control: No-store value. Information is neither stored, nor cached.
                lk_Response.Cache.SetExpires(DateTime.UtcNow.AddMinutes(-1));
                lk_Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                lk_Response.Cache.SetNoStore();                

                WriteResponse(lk_RequestData, ak_Context, lk_Response);

                if (OnAfterWriteResponse != null)
                    OnAfterWriteResponse(this, ak_Context, lk_Request, lk_Response);
            }
            catch (Exception e)
            {
                // The full exception text goes to trace listeners, while the client sees only the
                // message.
                Trace.TraceError(e.ToString());
                lk_Response.ContentType = ErrorResponseContentType;
                FailResponse(ak_Context, lk_Response, e);

                if (OnFailResponse != null)
                    OnFailResponse(this, ak_Context, lk_Request, e);
            }

            lk_Response.End();
        }
        #endregion

        #region GetUrlFromRequest
        /// <summary>
        /// When the option is on and a Host header is present, the URL keeps its scheme and path
        /// but takes host and port from the header. "h:8080" gives host h and port 8080, and "h"
        /// over HTTPS gives DefaultHttpsPort. A non-numeric port makes int.Parse throw.
        /// </summary>
        protected static Uri GetUrlFromRequest(HttpRequest ak_Request)
        {
            if (UseRequestHeadersForMetadataAddress && !string.IsNullOrEmpty(ak_Request.Headers["Host"]))
            {
                string as_Host = ak_Request.Headers["Host"];
                UriBuilder builder = new UriBuilder(ak_Request.Url);
                string[] ls_UrlParts = as_Host.Split(':');
                builder.Host = ls_UrlParts[0];
                if (ls_UrlParts.Length > 1)
                    builder.Port = int.Parse(ls_UrlParts[1], NumberFormatInfo.InvariantInfo);
                else
                {
                    if(ak_Request.IsSecureConnection)
                        builder.Port = DefaultHttpsPort;
                    else
                        builder.Port = DefaultHttpPort;
                }
                return builder.Uri;
            }
            else
                return ak_Request.Url;
        }
        #endregion

        #region CreateEventLogErrorEntry
        public static void CreateEventLogErrorEntry(Exception exception)
        {
            CreateEventLogErrorEntry(exception.Message);
        }
        #endregion

        #region CreateEventLogErrorEntry
        /// <summary>
        /// Creates the event source on first use, with a log of the same name, then writes an error
        /// entry. Any failure, such as lacking rights to create the source, is swallowed, so this
        /// call does not throw.
        /// </summary>
        public static void CreateEventLogErrorEntry(string errorMessage)
        {
            try
            {
                if (!EventLog.SourceExists("Dralevio WebDAV"))
                    EventLog.CreateEventSource("Dralevio WebDAV", "Dralevio WebDAV");
                EventLog eventLog = new EventLog();
                eventLog.Source = "Dralevio WebDAV";
                eventLog.WriteEntry(errorMessage, EventLogEntryType.Error);
            }
            catch 
            { }
        }
        #endregion

        #endregion

        #region Abstract methods
        /// <summary>
        /// Must parse and check the whole request. An HttpException thrown here chooses the status
        /// code of the error page.
        /// </summary>
        protected abstract object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request);

        /// <summary>
        /// Gets the object returned by ReadRequest. Content type, encoding and no-cache headers are
        /// already set.
        /// </summary>
        protected abstract void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response);
        #endregion
    }
}
