/*
 * Intercepts PUT and POST requests with a multipart/form-data body, and only when
 * UploadStorageDirectory is set. It reads the raw body in chunks from the hosting worker request
 * and writes it into a k_FormStream. It then swaps in a k_UploadWorkerRequest built from that
 * stream's ContentMinusFiles, so later pipeline stages read that content instead of the original
 * body. The worker request is read and replaced through reflection on a private HttpRequest field.
 * The form stream is given the module instance, and the internal Fire methods raise the public
 * events for subscribers.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Security;

namespace Dralevio.Web.FileUpload {

	public class k_UploadModule : IHttpModule {
		private const string BOUNDARY_MARKER = "boundary=";
		private const string MULTIPART_MARKER = "multipart/form-data; boundary=";

		private string uploadStorageDirectory;
		public string UploadStorageDirectory {
			get {
				return uploadStorageDirectory;
			}
			set {
				uploadStorageDirectory = value;
			}
		}

		/// <summary>
		/// Shared by all module instances and resolved lazily by whichever of GetWorkerRequest or
		/// SetWorkerRequest runs first.
		/// </summary>
		private static FieldInfo mk_WorkerRequestFieldInfo;

		public k_UploadModule() {

		}

		#region IHttpModule Members

		public void Init(HttpApplication ak_Context) {
			ak_Context.BeginRequest += new EventHandler(Context_BeginRequest);
		}

		/// <summary>
		/// A new delegate for the same instance method compares equal to the one added in Init, so
		/// the -= removes that subscription; nothing is removed when there is no current context.
		/// </summary>
		public void Dispose() {
			var lk_Context = HttpContext.Current;
			if(lk_Context != null && lk_Context.ApplicationInstance != null) {
				lk_Context.ApplicationInstance.BeginRequest -= new EventHandler(Context_BeginRequest);
			}
		}

		private void Context_BeginRequest(object ak_Sender, EventArgs ak_EventArgs) {
			HttpApplication lk_HttpApplication = (HttpApplication)ak_Sender;
			HttpContext lk_Context = lk_HttpApplication.Context;
			var lk_Request = lk_Context.Request;

			// Requests that are not uploads, or arrive with no storage directory configured, leave
			// the pipeline untouched.
			if(string.IsNullOrEmpty(UploadStorageDirectory) || (lk_Request.HttpMethod != "PUT" && lk_Request.HttpMethod != "POST")) {
				return;
			}
			var lk_WorkerRequest = GetWorkerRequest(lk_Request);
			string lk_ContentType = lk_WorkerRequest.GetKnownRequestHeader(12);
			// The case-insensitive prefix check needs the exact text "multipart/form-data;
			// boundary=", so a different spacing or parameter order skips the module.
			if(lk_ContentType == null || !lk_ContentType.StartsWith(MULTIPART_MARKER, StringComparison.OrdinalIgnoreCase)) {
				return;
			}
			// This sits outside the try block, so a missing or non-numeric length header throws
			// from long.Parse instead of being reported as a failed upload.
			long lk_ContentLength = long.Parse(lk_WorkerRequest.GetKnownRequestHeader(11));
			if(lk_ContentLength <= 0) {
				return;
			}

			// Marks the context so IsProcessingReguest returns true for the rest of this request.
			lk_Context.Items.Add("BeginRequest", "true");
			try {
				// Flash doesn't pass cookies, so this workaround is necessary
				if(lk_Request.UserAgent != null && lk_Request.UserAgent.Contains("Flash")) {
					// Copies the forms-authentication cookie value from the query string into the
					// request cookies.
					var lk_UriQuery = new k_UriQuery(lk_Request.Url.Query);
					string ls_Cookie = lk_UriQuery[FormsAuthentication.FormsCookieName];
					if(!string.IsNullOrEmpty(ls_Cookie)) {
						lk_Request.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, ls_Cookie));
					}
				}

				if(UploadReceivedRequest != null) {
					UploadReceivedRequest(lk_Context, lk_ContentLength, lk_ContentType);
				}
			} catch(Exception lk_Exception) {
				k_UploadStateInfo lk_UploadStateInfo = new k_UploadStateInfo(lk_Request.Path, 0, lk_ContentLength);
				lk_UploadStateInfo.Fail(lk_Exception);
				FireUploadFinished(lk_UploadStateInfo);
				return;
			}

			// The boundary is the text after "boundary=" prefixed with "--", e.g.
			// "multipart/form-data; boundary=xyz" gives "--xyz".
			using(k_FormStream lk_FormStream = new k_FormStream(this, "--" + lk_ContentType.Substring(lk_ContentType.IndexOf(BOUNDARY_MARKER) + BOUNDARY_MARKER.Length), lk_Request.ContentEncoding, lk_ContentLength)) {
				var lk_RemainingContentLength = lk_ContentLength;

				byte[] lk_PreloadedEntityBody;
				// Bytes the server already preloaded go first and count against the declared
				// length, so the loop reads only the rest.
				if(lk_WorkerRequest.GetPreloadedEntityBodyLength() > 0) {
					if(lk_FormStream.CanWrite) {
						lk_PreloadedEntityBody = lk_WorkerRequest.GetPreloadedEntityBody();
						lk_FormStream.Write(lk_PreloadedEntityBody, 0, lk_PreloadedEntityBody.Length);
						lk_RemainingContentLength -= lk_PreloadedEntityBody.Length;
					}
				}

				// Reads use a 512 KB buffer that shrinks to the remaining count near the end, e.g.
				// 100000 bytes left gives a 100000-byte buffer, so no read asks past the declared
				// length.
				byte[] lk_Bytes = new byte[512 * 1024];
				while(lk_RemainingContentLength > 0) {
					if(!lk_FormStream.CanWrite || !lk_WorkerRequest.IsClientConnected()) {
						break;
					}
					// Yields the rest of the time slice to other ready threads between chunks.
					Thread.Sleep(0);
					if(lk_RemainingContentLength < lk_Bytes.Length) {
						lk_Bytes = new byte[(int)lk_RemainingContentLength];
					}
					var li_BytesRead = lk_WorkerRequest.ReadEntityBody(lk_Bytes, lk_Bytes.Length);
					if(li_BytesRead <= 0) {
						break;
					}
					lk_RemainingContentLength -= li_BytesRead;
					lk_FormStream.Write(lk_Bytes, 0, li_BytesRead);
				}
				// A disconnect, a non-writable stream or an early end of data leaves bytes unread;
				// the upload is failed with status 206 and the worker request is not replaced.
				if(lk_RemainingContentLength > 0) {
					lk_FormStream.FailCurrentUploadStatus(new HttpException(206, "Upload cancelled"));
					return;
				}

				// Later readers of the request body now get the form stream's ContentMinusFiles
				// through this replacement.
				SetWorkerRequest(lk_Request, new k_UploadWorkerRequest(lk_WorkerRequest, lk_FormStream.ContentMinusFiles));
			}
		}

		private static HttpWorkerRequest GetWorkerRequest(HttpRequest ak_Request) {
			try {
				if(mk_WorkerRequestFieldInfo == null) {
					// Tries the field name used on .NET first, then the one used on Mono.
					mk_WorkerRequestFieldInfo = ak_Request.GetType().GetField("_wr", BindingFlags.NonPublic | BindingFlags.Instance)
						?? ak_Request.GetType().GetField("worker_request", BindingFlags.NonPublic | BindingFlags.Instance); // Mono
				}
				return (HttpWorkerRequest)mk_WorkerRequestFieldInfo.GetValue(ak_Request);
			} catch(Exception ex) {
				throw ex;
			}
		}

		private static void SetWorkerRequest(HttpRequest ak_Request, HttpWorkerRequest ak_WorkerRequest) {
			if(mk_WorkerRequestFieldInfo == null) {
				mk_WorkerRequestFieldInfo = ak_Request.GetType().GetField("_wr", BindingFlags.NonPublic | BindingFlags.Instance)
						?? ak_Request.GetType().GetField("worker_request", BindingFlags.NonPublic | BindingFlags.Instance); // Mono
			}
			mk_WorkerRequestFieldInfo.SetValue(ak_Request, ak_WorkerRequest);
		}

		#endregion

		public event UploadEventHandler UploadStarted;
		public event UploadChunkEventHandler UploadProgress;
		public event UploadEventHandler UploadFinished;
		/// <summary>
		/// Raised inside the try block before any body bytes are read, so an exception from a
		/// handler aborts the upload.
		/// </summary>
		public event ContentReceivedEventHandler UploadReceivedRequest;

		internal void FireUploadStarted(k_UploadStateInfo ak_UploadStateInfo) {
			if(UploadStarted != null) {
				UploadStarted(ak_UploadStateInfo);
			}
		}

		internal void FireUploadProgress(k_UploadStateInfo ak_UploadStateInfo, byte[] ak_Bytes, int ai_Pos, int ai_Count) {
			if(UploadProgress != null) {
				UploadProgress(ak_UploadStateInfo, ak_Bytes, ai_Pos, ai_Count);
			}
		}

		internal void FireUploadFinished(k_UploadStateInfo ak_UploadStateInfo) {
			if(UploadFinished != null) {
				UploadFinished(ak_UploadStateInfo);
			}
		}

		/// <summary>
		/// True only after Context_BeginRequest has accepted the request as an upload and added its
		/// marker.
		/// </summary>
		internal static bool IsProcessingReguest(HttpContext ak_Context) {
			return ak_Context.Items.Contains("BeginRequest");
		}
	}
}
