/*
 * Streams WebDAV PUT bodies and form-POSTed files into files on the file system obtained from the
 * request context, then answers with a status code. There are two paths. When the upload module is
 * handling the request, its events drive the work: ReceivedRequest records state and checks the
 * resource guard, Started vets the name and locks and opens the target stream, and Finished
 * applies attributes, updates the guard and deletes the file on failure. Otherwise ReadRequest
 * collects the streams itself, and UploadStream calls the same Started and Finished handlers by
 * hand. Both paths share progress through the upload state provider, and the event path only runs
 * after EnableSmartUpload has attached the handlers.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using System.Net;
using System.ComponentModel;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.AccessControl;

using Dralevio.Common;
using Dralevio.Common.FileSystem;
using Dralevio.Common.Threading;
using Dralevio.Web.WebDAV.Lock;
using Dralevio.Web.FileUpload;

namespace Dralevio.Web.WebDAV.Handlers
{
	public class k_PUTHandler : k_HandlerBase
	{
		/// <summary>
		/// Kept so that DisableSmartUpload can detach from the same module instance it subscribed
		/// to.
		/// </summary>
		private k_UploadModule moUploaderModule;

		#region ctor

		public k_PUTHandler()
			: base()
		{
		}

		public k_PUTHandler(IResourceGuard resourceGuard, IFileSystemSource fsSource, string virtualRoot)
			: base(resourceGuard, fsSource, virtualRoot)
		{			
		}

		#endregion

		#region smart upload

		public void EnableSmartUpload()
		{
			// Detaching first means repeated calls never attach the handlers twice.
			DisableSmartUpload();

			if (HttpContext.Current == null)
				throw new InvalidOperationException("SmartUpload: HttpContext.Current is null");

			if (HttpContext.Current.ApplicationInstance.Modules["UploadModule"] == null)
				throw new InvalidOperationException("SmartUpload: UploadModule is null");

			// If the module registered under this name is not a k_UploadModule, the cast yields
			// null and no handlers are attached, without any error.
			moUploaderModule = HttpContext.Current.ApplicationInstance.Modules["UploadModule"] as k_UploadModule;

			if (moUploaderModule != null)
			{
				moUploaderModule.UploadReceivedRequest += UploadModule_UploadModuleReceivedRequest;
				moUploaderModule.UploadStarted += UploadModule_UploadStarted;
				moUploaderModule.UploadFinished += UploadModule_UploadFinished;
			}
		}

		public void DisableSmartUpload()
		{
			if (moUploaderModule == null)
				return;

			moUploaderModule.UploadFinished -= UploadModule_UploadFinished;
			moUploaderModule.UploadStarted -= UploadModule_UploadStarted;
			moUploaderModule.UploadReceivedRequest -= UploadModule_UploadModuleReceivedRequest;
		}

		private void UploadModule_UploadModuleReceivedRequest(HttpContext context, long contentLength, string contentType)
		{
			string path = context.Request.Path;

			// State is recorded with position 0 and the announced length before the virtual root
			// check, so it exists even for a request rejected below.
			GetUploadStateProvider(context).Set(new k_UploadStateInfo(path, 0, contentLength));			

			if (path.StartsWith(ms_VirtualRoot, StringComparison.OrdinalIgnoreCase) == false)
				throw new HttpException(400, "Virtual path doesn't start with " + ms_VirtualRoot);

			// The guard sees the declared length before any byte is written.
			CallResourceGuard(context, contentLength, ResourceAccessType.Write);
		}

		private void UploadModule_UploadStarted(k_UploadStateInfo uploadStateInfo)
		{
			HttpContext context = HttpContext.Current;

			GetUploadStateProvider(context).Set(uploadStateInfo);

			IFileSystem fs = GetFileSystem(context);

			if (fs == null)
				throw CreateUnauthorizedRequestException();

			// A leaf name starting with a dot, such as ".config", is refused with 403.
			if (Path.GetFileName(uploadStateInfo.Uri).StartsWith("."))
				throw CreateHttpException(HttpStatusCode.Forbidden);

			k_LockPool lockPool = EnsureLockPool(context);
			var lockTokens = ReadLockTokens(context.Request, "If", fs);

			string path = HRefToPath(ms_VirtualRoot, uploadStateInfo.Uri, fs);

			// 423 Locked is returned when IsResourceLockedForMe reports true for this path and the
			// tokens from the If header.
			if (IsResourceLockedForMe(lockPool, path, lockTokens))
				throw CreateHttpException((HttpStatusCode)423);

			// With no If-None-Match header the file is opened with FileMode.Create and
			// overwritten. With the header, CreateNew fails on an existing file, and that failure
			// surfaces as an IOException or native error 80, giving 412.
			bool createNew = context.Request.Headers["If-None-Match"] == null;

			try
			{
				uploadStateInfo.OutputStream = fs.Open(path, createNew ? FileMode.Create : FileMode.CreateNew, FileAccess.Write, FileShare.Read);
			}
			catch (DirectoryNotFoundException ex)
			{
				CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.Conflict);
			}
			catch (UnauthorizedAccessException ex)
			{
				CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.Forbidden);
			}
			catch (IOException ex)
			{
				CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.PreconditionFailed);
			}
			catch (Win32Exception ex)
			{
				// Native error codes not matched below are rethrown unchanged.
				CreateEventLogErrorEntry(ex);

				// ERROR_SHARING_VIOLATION
				if (ex.NativeErrorCode == 32)
					throw CreateHttpException(HttpStatusCode.Conflict);

				// ERROR_ACCESS_DENIED
				if (ex.NativeErrorCode == 5)
					throw CreateHttpException(HttpStatusCode.Forbidden);

				// ERROR_PATH_NOT_FOUND
				if (ex.NativeErrorCode == 3)
					throw CreateHttpException(HttpStatusCode.PreconditionFailed);

				// ERROR_FILE_EXISTS
				if (ex.NativeErrorCode == 80)
					throw CreateHttpException(HttpStatusCode.PreconditionFailed);

				throw;
			}
		}

		private void UploadModule_UploadFinished(k_UploadStateInfo uploadStateInfo)
		{
			HttpContext context = HttpContext.Current;

			GetUploadStateProvider(context).Set(uploadStateInfo);

			// A non-null stream shows that Started got as far as opening the target file.
			bool fileSaved = uploadStateInfo.OutputStream != null;
			IFileSystem fs = null;

			if (fileSaved)
			{
				uploadStateInfo.Dispose();

				try
				{
					fs = GetFileSystem(context);
					string path = HRefToPath(ms_VirtualRoot, uploadStateInfo.Uri, fs);
					FileAttributes attrs = fs.GetAttributes(fs.GetDirectoryName(path));

					// Hidden is copied from the parent directory only when the header or query
					// parameter is exactly "true". Any failure here is swallowed, so attributes
					// never fail an upload.
					if (context.Request.Headers[InheritHiddenHeader] == "true" || context.Request.QueryString[InheritHiddenQueryParam] == "true")
						if ((attrs & FileAttributes.Hidden) != 0)
							fs.SetAttributes(path, fs.GetAttributes(path) | FileAttributes.Hidden);
				}
				catch
				{
				}
			}

			// Example: with 5000 bytes counted, success calls (5000, 0, 5000, 0) and failure calls
			// (5000, 0, 0, 0). Nothing is reported when no bytes were counted.
			if (uploadStateInfo.Position != 0)
			{
				UpdateResourceGuard(
					context,
					(long)uploadStateInfo.Position,
					0,
					uploadStateInfo.IsFailed ? 0 : (long)uploadStateInfo.Position,
					0
					);
			}

			if (uploadStateInfo.IsFailed)
			{
				// A partly written file is deleted on failure, and errors from the delete are
				// ignored.
				if (fileSaved)
				{
					try
					{
						string path = HRefToPath(ms_VirtualRoot, uploadStateInfo.Uri, fs);

						fs.DeleteFile(path);
					}
					catch
					{
					}

				}

				// The failure response is written first, then the stored exception is rethrown to
				// end the request.
				FailResponse(context, context.Response, uploadStateInfo.LastException);
				throw uploadStateInfo.LastException;
			}
		}

		/// <summary>
		/// Lets the non-module path reuse the module event handlers, so naming, locking, guard and
		/// cleanup rules are identical on both paths.
		/// </summary>
		private void UploadStream(HttpContext context, Stream inputStream, string uri, IFileSystem fs)
		{
			k_UploadStateInfo uploadStateInfo;

			uploadStateInfo = new k_UploadStateInfo(uri, 0, inputStream.Length);

			try
			{
				UploadModule_UploadStarted(uploadStateInfo);

				byte[] buffer = new byte[16384];				

				// Copying stops when the state reports completion or the input yields no more
				// bytes, in chunks of at most 16384 bytes.
				while (!uploadStateInfo.IsCompleted)
				{
					int read = inputStream.Read(buffer, 0, buffer.Length);

					if (read <= 0)
						break;

					uploadStateInfo.OutputStream.Write(buffer, 0, read);

					uploadStateInfo.MakeProgressFromStream(false);
				}
			}
			catch (Exception ex)
			{
				// Exceptions, including HTTP errors thrown by Started, are stored as a failure
				// rather than propagated. Finished then rethrows them after cleanup.
				uploadStateInfo.Fail(ex);
			}

			UploadModule_UploadFinished(uploadStateInfo);
		}

		#endregion

		protected override object ReadRequest(HttpContext context, HttpRequest request)
		{
			// When the module is processing this request, the body was already consumed by its
			// events, so only the response data is built.
			if (!k_UploadModule.IsProcessingReguest(context))
			{
				try
				{
					IFileSystem fs = GetFileSystem(context);

					if (fs == null)
						throw CreateUnauthorizedRequestException();

					// Trims the path to its directory. For example, "/dav/docs/a.txt" has its last
					// '/' at index 9 and becomes "/dav/docs/".
					string dir = request.Path;
					int lastIndex = dir.LastIndexOf('/');

					if (lastIndex != dir.Length - 1)
						dir = dir.Substring(0, lastIndex + 1);

					HttpFileCollection files = request.Files;

					CallResourceGuard(context, request.ContentLength, ResourceAccessType.Write);

					Stream[] inputStreams;
					string[] fileNames;

					// Posted form files take precedence over the raw body, and each is saved under
					// its client file name, without the client's path, in the request directory.
					if (files.Count > 0)
					{
						fileNames = new string[request.Files.Count];
						inputStreams = new Stream[request.Files.Count];

						for (int i = 0; i != inputStreams.Length; i++)
						{
							fileNames[i] = Path.GetFileName(request.Files[i].FileName);
							inputStreams[i] = request.Files[i].InputStream;

							if (fileNames[i].StartsWith("."))
								throw CreateHttpException(HttpStatusCode.Forbidden);
						}
					}
					else if (request.InputStream != null)
					{
						// A raw body is saved under the last segment of the request path.
						fileNames = new string[] { request.Path.Substring(lastIndex + 1) };
						inputStreams = new Stream[] { request.InputStream };
					}
					else
						throw CreateBadRequestException();				

					for (int i = 0; i != inputStreams.Length; i++)
					{
						Stream inputStream = inputStreams[i];

						try
						{
							UploadStream(context, inputStream, dir + fileNames[i], fs);
						}
						finally
						{
							// Each stream is disposed even when its upload throws, but the streams
							// after it are not uploaded.
							if (inputStream != null)
								inputStream.Dispose();
						}
					}
				}
				catch (UnauthorizedAccessException ex)
				{
					CreateEventLogErrorEntry(ex);
					throw CreateHttpException(HttpStatusCode.Forbidden);
				}
				catch (IOException ex)
				{
					CreateEventLogErrorEntry(ex);
					// IOExceptions reaching this point become 507.
					throw CreateHttpException((HttpStatusCode)507);
				}
			}

			// The target is always marked as not existing here, so a PUT answers 201.
			return new r_RequestData
			{
				ms_HRef = GetUrlFromRequest(request).GetLeftPart(UriPartial.Path),
				mb_TargetExists = false,
				mb_IsPost = request.HttpMethod == "POST"
			};
		}

		/// <summary>
		/// Carries the result of ReadRequest to WriteResponse.
		/// </summary>
		struct r_RequestData
		{
			public string ms_HRef;
			public bool mb_TargetExists;
			public bool mb_IsPost;
		}

		protected override void WriteResponse(object requestData, HttpContext context, HttpResponse response)
		{
			r_RequestData lr_RequestData = (r_RequestData)requestData;

			if (!lr_RequestData.mb_TargetExists && !lr_RequestData.mb_IsPost)
				response.StatusCode = 201;
			else
				response.StatusCode = 200;

			// POST gets a multistatus body with a single response for the request URL and status
			// 200.
			if (lr_RequestData.mb_IsPost)
			{
				using (XmlWriter writer = CreateResponseWriter(response))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement(DAVPRE, "multistatus", DAVNS);
					writer.WriteStartElement(DAVPRE, "response", DAVNS);
					writer.WriteElementString(DAVPRE, "href", DAVNS, lr_RequestData.ms_HRef);
					writer.WriteElementString(DAVPRE, "status", DAVNS, "HTTP/1.1 200 OK");
					writer.WriteEndElement();
					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Flush();
				}
			}
		}
	}
}
