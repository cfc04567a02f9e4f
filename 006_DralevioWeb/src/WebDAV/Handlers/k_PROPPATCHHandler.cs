using System;
using System.Net;
using System.Web;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using Dralevio.Common;
using Dralevio.Common.FileSystem;
using Dralevio.Collections.Generic;
using Dralevio.Web.WebDAV.Lock;

namespace Dralevio.Web.WebDAV.Handlers
{
	/// <summary>
	/// Respond to the PROPPATCH method from the WebDAV http extension.
	/// </summary>
	public partial class k_PROPPATCHHandler : k_HandlerBase
	{
		/// <summary>
		/// Constructs a new instance of the k_PROPPATCHHandler class.
		/// </summary>
		public k_PROPPATCHHandler()
		{
			mk_Converter = new k_StandardPropertyConverter(this.mk_FSSource);

			Converters = new List<IWebDAVPropertyConverter>();
			Converters.Add(mk_Converter);
			Converters.Add(new Win32PropertyConverter());
		}

		/// <summary>
		/// Constructs a new instance of the k_PROPPATCHHandler class.
		/// </summary>
		/// <param name="ak_FSSource">An instance to an IFileSystemSource that will be requested for an IFileSystem, that will represent the root of the served file system.</param>
		/// <param name="as_VirtualRoot">A virtual path where the file system root will be mounted (e.g. "/webdav/"). Passing null will prevent the handler from mounting the file system root, so that it will represent the WWW root directory instead.</param>
		public k_PROPPATCHHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, String as_VirtualRoot)
			: base(resourceGuard, ak_FSSource, as_VirtualRoot)
		{
			mk_Converter = new k_StandardPropertyConverter(this.mk_FSSource);

			Converters = new List<IWebDAVPropertyConverter>();
			Converters.Add(mk_Converter);
			Converters.Add(new Win32PropertyConverter());
		}

		protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
		{
			// Ask the resource guard into whether the current client is eligible
			// for accessing to file data:
			CallResourceGuard(ak_Context, 0, ResourceAccessType.Write);

			// Check this early in the request.
			if (ak_Request.ContentLength == 0)
			{
				// An empty body cannot hold a propertyupdate document, so the request is rejected
				// before the file system and the XML parser are touched.
				throw k_HandlerBase.CreateBadRequestException();
			}

			// Check this early in the request.
			IFileSystem lk_FS = GetFileSystem(ak_Context);
			if (lk_FS == null)
			{
				throw k_HandlerBase.CreateUnauthorizedRequestException();
			}

			try
			{
				// Read and parse the "If" header, if it is present:
				Dictionary<String, Guid> lk_LockTokens = ReadLockTokens(ak_Request, "If", lk_FS);

				using (XmlReader lk_RequestReader = CreateRequestReader(ak_Request))
				{
					// Everything before the <propertyupdate> element is skipped; without it no
					// property is read and the request is rejected.
					if (!lk_RequestReader.ReadToFollowing("propertyupdate", DAVNS))
					{
						// This is not a valid propertyupdate XML request:
						throw CreateBadRequestException();
					}

					// Create lists to store the property values and the namespaces for properties:
					List<KeyValuePair<String, String>> lk_PropertyValues = new List<KeyValuePair<string, string>>();
					k_ListDictionary<String, String> lk_Namespaces = new k_ListDictionary<String, String>();

					// Start with the configured converters; a copy is made only when a custom converter is added.
					List<IWebDAVPropertyConverter> lk_Converters = Converters;

					while (lk_RequestReader.Read())
					{
						if (lk_RequestReader.NodeType == XmlNodeType.Element)
						{
							// We found <set> or <remove> node:
							Boolean lb_Set = false;
							String ls_Element = lk_RequestReader.LocalName.ToLower(CultureInfo.InvariantCulture);
							switch (ls_Element)
							{
								case "set":
								case "remove":
									lb_Set = ls_Element == "set";
									using (XmlReader lk_PropReader = lk_RequestReader.ReadSubtree())
									{
										// We found <prop> node:
										if (!lk_PropReader.ReadToFollowing("prop", DAVNS))
											// This is not a valid propertyupdate XML request:
											throw CreateBadRequestException();

										while (lk_PropReader.Read())
										{
											if (lk_PropReader.NodeType == XmlNodeType.Element)
											{
												// We found a namespace node:
												lk_PropertyValues.Add(new KeyValuePair<String, String>(
													lk_PropReader.Name,
													lb_Set ? lk_PropReader.ReadString() : null
												));
												// A prefix that appears again overwrites the earlier
												// mapping, so only the last namespace bound to a
												// prefix is used when the property names are matched
												// to converters.
												lk_Namespaces[lk_PropReader.Prefix] = lk_PropReader.NamespaceURI;

												// Ensure a converter for the specified custom property namespace
												if (lk_Converters.FirstOrDefault(converter => converter.Namespace == lk_PropReader.NamespaceURI) == null)
												{
													CustomPropertyConverterCache lk_CustomConverters = mk_FSSource.GetCustomConverters(ak_Context);
													if (lk_CustomConverters != null)
													{
														// Converters is shared by every request this handler
														// serves, so it is copied before the first custom
														// converter is added instead of being changed in
														// place; later additions in the same request go into
														// the copy.
														if (lk_Converters == Converters)
															lk_Converters = new List<IWebDAVPropertyConverter>(Converters);
														lk_Converters.Add(lk_CustomConverters.EnsureConverter(lk_PropReader.NamespaceURI));
													}
												}
											}
										}
									}

									// Continue goes back to the outer loop after the subtree
									// reader is disposed, which leaves the outer reader on the end
									// of <set> or <remove>.
									continue;

								// Any element after <propertyupdate> other than <set> or <remove>,
								// including a <prop> outside them, rejects the whole request with
								// 400.
								default:
									// This is not a valid propertyupdate XML request:
									throw CreateBadRequestException();
							}
						}
					}

					// Create a new request data object and return it because request is valid:
					return new r_RequestData(GetUrlFromRequest(ak_Request), ReadRequestDepth(ak_Request), lk_PropertyValues, lk_Namespaces, lk_Converters, lk_LockTokens);
				}
			}
			catch (XmlException)
			{
				// Malformed XML anywhere in the body becomes a 400 instead of surfacing as a
				// server error.
				throw k_HandlerBase.CreateBadRequestException();
			}
		}

		protected override void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
		{
			r_RequestData lk_RequestData = (r_RequestData)ak_RequestData;

			// Check this early in the request.
			IFileSystem lk_FS = GetFileSystem(ak_Context);
			if (lk_FS == null)
			{
				throw k_HandlerBase.CreateUnauthorizedRequestException();
			}

			k_LockPool lk_LockPool = this.EnsureLockPool(ak_Context);

			// Build base Uri consisting only for scheme and server sections (e.g. http://localhost:80/):
			String ls_Host = lk_RequestData.mk_Uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped);
			// Build target item path using the host Uri and url path:
			String ls_Path = HRefToPath(ms_VirtualRoot, lk_RequestData.mk_Uri.LocalPath, false, lk_FS);

			// Target item's read-only can be temporarily discarded ONLY in case of multi-host directories.
			// To see if this is such a case, we'll need information about the parent to the target item:
			String ls_ParentPath = lk_FS.GetDirectoryName(ls_Path);
			k_FileInfo lk_ParentInfo;
			// The parent is read first because its read-only state decides whether any change
			// under it is allowed; a missing parent answers 409, not 404.
			if (!lk_FS.TryGet(ls_ParentPath, new r_FileProperties(FilePropertyMasks.Name | FilePropertyMasks.Attributes | FilePropertyMasks.DateTime), out lk_ParentInfo))
			{
				// If parent to the item doesn't exist, then this item cannot exist either:
				throw CreateHttpException(HttpStatusCode.Conflict);
			}

			// Any requested change to the read-only property is enough to pass the read-only
			// checks on both the parent and the item, whether the request sets or removes it.
			Boolean lb_DirectoryReadOnlyForcedDisabled = lk_RequestData.FileProperties.Contains(e_FileProperty.ReadOnly);

			// If parent directory is read-only, and we don't want to remove its read-only attribute, then deny access:
			if (lk_ParentInfo.IsReadOnly && !lb_DirectoryReadOnlyForcedDisabled)
			{
				throw CreateHttpException(HttpStatusCode.Forbidden);
			}

			try
			{
				// Get initial item information:
				k_FileInfo lk_FileInfo = lk_FS.Get(ls_Path, new r_FileProperties(FilePropertyMasks.Name | FilePropertyMasks.Attributes | FilePropertyMasks.DateTime));

				// Check the new read-only state:
				if (lk_FileInfo.IsReadOnly && !lb_DirectoryReadOnlyForcedDisabled)
				{
					// If the item is read-only, and we don't want to remove its read-only attribute, then deny access:
					throw CreateHttpException(HttpStatusCode.Forbidden);
				}

				// Set the Multi-Status status code:
				ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;

				// Create an XML output stream:
				using (XmlWriter lk_Writer = CreateResponseWriter(ak_Response))
				{
					// Start XML Response:
					lk_Writer.WriteStartDocument();
					lk_Writer.WriteStartElement(DAVPRE, "multistatus", DAVNS);

					// Process the item:
					WriteFileProperties(lk_FS, lk_LockPool, lk_Writer, lk_FileInfo, lk_RequestData.mk_Uri.AbsolutePath, ref lk_RequestData);

					// Children are listed only for directories and only when Depth is not 0;
					// Infinity recurses through WriteChildProperties.
					if (lk_RequestData.me_Depth != e_RequestDepth.ObjectOnly && lk_FileInfo.IsDirectory)
					{
						try
						{
							// Child items in directories like '/usr/bin'  can be inaccessible even with sufficient access rights, because
							// they are symbolic links to somewhere else (e.g. '/usr/bin/X11' links to '/etc/X11', but the anonymous has
							// no right to read there).
							// Because of this the 'WriteChildProperties' call is wrapped in try-catch block: we want to list all other items
							// too (in the end, it is not that unusual to share directories with these kind of links).
							WriteChildProperties(lk_FS, lk_LockPool, lk_Writer, ms_VirtualRoot, ls_Host, ls_Path, ref lk_RequestData);
						}
						catch
						{
						}
					}

					// End XML response:
					lk_Writer.WriteEndElement();
					lk_Writer.WriteEndDocument();

					// Write the response data into the output stream:
					lk_Writer.Flush();
				}
			}
			catch (System.IO.FileNotFoundException ex)
			{
				// The exception is logged before it is mapped to an HTTP status, since the status
				// code alone loses the file system detail.
				k_HandlerBase.CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.NotFound);
			}
			catch (System.IO.DirectoryNotFoundException ex)
			{
				k_HandlerBase.CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.NotFound);
			}
			catch (UnauthorizedAccessException ex)
			{
				k_HandlerBase.CreateEventLogErrorEntry(ex);
				throw CreateHttpException(HttpStatusCode.Forbidden);
			}
		}

		/// <summary>
		/// Writes the statuses of the given properties as XML <propstat> item into the given 
		/// <see cref="XmlWriter"/> markup writer.
		/// </summary>
		/// <param name="ak_XmlWriter">The target XmlWriter where the output XML will be written.</param>
		/// <param name="ai_StatusCode">The status code which will be written for the given properties.</param>
		/// <param name="ak_PropertyNames">The names of the properties.</param>
		static void WritePropertiesStatus(XmlWriter ak_XmlWriter, Int32 ai_StatusCode, IEnumerable<String> ak_PropertyNames, IEnumerable<KeyValuePair<String, String>> ak_CustomPropertyNamespaces)
		{
			// <propstat>
			ak_XmlWriter.WriteStartElement(DAVPRE, "propstat", DAVNS);

			// <prop>
			ak_XmlWriter.WriteStartElement(DAVPRE, "prop", DAVNS);

			if (ak_CustomPropertyNamespaces != null)
			{
				foreach (KeyValuePair<String, String> kvp in ak_CustomPropertyNamespaces)
				{
					ak_XmlWriter.WriteAttributeString("xmlns", kvp.Key, null, kvp.Value);
				}
			}

			// There is no XmlWriter method to write element with any xmlns:NN,
			// therefore it is needed to write raw XML via WriteRaw:
			foreach (String ls_PropertyName in ak_PropertyNames)
			{
				if (String.IsNullOrEmpty(ls_PropertyName))
					continue;
				// EncodeName escapes characters that are not valid in an XML name, so the raw
				// write cannot break the element syntax; the prefix before ':' must be declared by
				// the xmlns attributes written earlier on <prop>.
				ak_XmlWriter.WriteRaw("<" + XmlConvert.EncodeName(ls_PropertyName) + " />");
			}

			// </prop>
			ak_XmlWriter.WriteEndElement();

			// <status>
			ak_XmlWriter.WriteElementString(DAVPRE, "status", DAVNS, GetStatusString(ai_StatusCode));

			// </propstat>
			ak_XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Write the properties of the given file system item to the XML-encoded opened <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="ak_FS">The file system where the file to write resides in.</param>
		/// <param name="ak_XmlWriter">The target XmlWriter where the output XML will be written.</param>
		/// <param name="ak_FileInfo">The file information related to the item which properties are being consumed.</param>
		/// <param name="as_HRef">The string URL path representation of the item which properties are being consumed.</param>
		static void WriteFileProperties(IFileSystem ak_FS, k_LockPool ak_LockPool, XmlWriter ak_XmlWriter, k_FileInfo ak_FileInfo, String as_HRef, ref r_RequestData ar_RequestData)
		{
			// Make a directory HRef representation from the given uri, if item is a directory:
			if (ak_FileInfo.IsDirectory)
			{
				// Directory hrefs always end with '/', e.g. "/webdav/docs" becomes
				// "/webdav/docs/".
				as_HRef = as_HRef.EnsureEnds(System.IO.Path.AltDirectorySeparatorChar);
			}

			// Construct lists for choosing which properties fail into each status code:
			List<String> lk_FailedDependencyStatus = null; // Method failed due to failure of some previous method.
			List<String> lk_ForbiddenStatus = null; // Access denied, forbidden.

			// Start handling the 'response' element:
			ak_XmlWriter.WriteStartElement(DAVPRE, "response", DAVNS);

			// Construct and write the link to the file found and its HRef representation:
			ak_XmlWriter.WriteElementString(DAVPRE, "href", DAVNS, as_HRef);

			// To be able to write properties, file MUST have write access:
			if (ak_FileInfo.IsReadOnly && !ar_RequestData.FileProperties.Contains(e_FileProperty.ReadOnly))
			{
				WritePropertiesStatus(ak_XmlWriter, (Int32)HttpStatusCode.Forbidden, ar_RequestData.AllProperties, ar_RequestData.mk_Namespaces);
			}
			else if (IsResourceLockedForMe(ak_LockPool, ak_FS.GetFullPath(ak_FileInfo), ar_RequestData.mk_LockTokens))
			{
				// Do not write any properties for items that are locked by other(s) (423 Locked):
				WritePropertiesStatus(ak_XmlWriter, 423, ar_RequestData.AllProperties, ar_RequestData.mk_Namespaces);
			}
			else
			{
				// Start this 'propstat' element, since it is a member of the 'propstat' bladder element:
				ak_XmlWriter.WriteStartElement(DAVPRE, "propstat", DAVNS);

				// Start this 'prop' element, since it is a member of the 'propstat' element:
				ak_XmlWriter.WriteStartElement(DAVPRE, "prop", DAVNS);

				// NOTE: There is no XmlWriter method to write element with any xmlns:NN, therefore it is needed to write raw XML via WriteRaw:
				foreach (r_RequestData.k_PropertyData lk_PropertyData in ar_RequestData.mk_PropertyDatas)
				{
					// Declare xmlns for all known properties used in this response item:
					IWebDAVPropertyConverter lk_Converter = lk_PropertyData.Converter;
					// Use the pure namespace to specify prefix:
					KeyValuePair<String, String> kvpNamespace = ar_RequestData.mk_Namespaces.FirstOrDefault(ar_Pair => ar_Pair.Value == lk_Converter.Namespace);
					// A namespace is declared only when the request bound a prefix to it; the
					// converter's own prefix wins over the client's.
					if (kvpNamespace.Key != null)
					{
						ak_XmlWriter.WriteAttributeString("xmlns", lk_Converter.Prefix ?? kvpNamespace.Key, null, lk_Converter.Namespace);
					}
				}

				// Write properties, according to the properties in ar_RequestData, which the client really wants to be written:
				foreach (r_RequestData.k_PropertyData lk_PropertyData in ar_RequestData.mk_PropertyDatas)
				{
					foreach (KeyValuePair<e_FileProperty, String> kvpProperty in lk_PropertyData.Properties)
					{
						// WriteProperty puts each failing property into the failed-dependency or
						// forbidden list; these lists are created on first use and may stay null.
						WriteProperty(ak_FS, ak_XmlWriter, lk_PropertyData.Converter, kvpProperty.Key, kvpProperty.Value, ak_FileInfo, ref lk_FailedDependencyStatus, ref lk_ForbiddenStatus);
					}
				}

				// Close this 'prop' element:
				ak_XmlWriter.WriteEndElement();

				// Create the element for success state:
				ak_XmlWriter.WriteElementString(DAVPRE, "status", DAVNS, GetStatusString(HttpStatusCode.OK));

				// Close the previous, still-open 'propstat' element with the result of the last function
				ak_XmlWriter.WriteEndElement();

				// Create (a) new 'propstat' elements (assuming there are some failed properties),
				// categorised by the same status result:

				if (lk_FailedDependencyStatus != null && lk_FailedDependencyStatus.Count > 0)
					WritePropertiesStatus(ak_XmlWriter, (Int32)HttpStatusCode.Conflict, lk_FailedDependencyStatus, ar_RequestData.mk_Namespaces);

				if (lk_ForbiddenStatus != null && lk_ForbiddenStatus.Count > 0)
					WritePropertiesStatus(ak_XmlWriter, (Int32)HttpStatusCode.Forbidden, lk_ForbiddenStatus, ar_RequestData.mk_Namespaces);
			}

			// Unknown properties are reported for every item, even when the item itself was
			// forbidden or locked.
			if (ar_RequestData.mk_UnknownPropertyNames != null && ar_RequestData.mk_UnknownPropertyNames.Count > 0)
				WritePropertiesStatus(ak_XmlWriter, (Int32)HttpStatusCode.NotImplemented, ar_RequestData.mk_UnknownPropertyNames, ar_RequestData.mk_Namespaces);

			// End handling the 'response' element:
			ak_XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Write a collection of properties for the members located in the given folder into the given output XML writer object.
		/// </summary>
		/// <param name="ak_FS">The file system where the parent folder resides in.</param>
		/// <param name="ak_XmlWriter">The XmlWriter which is used for writing XML.</param>
		/// <param name="as_VirtualRoot">The virtual root next to the host portion; it is removed from all item HRefs.</param>
		/// <param name="as_ParentPath">The parent folder file system path, where writing properties for the members located therein takes place.</param>
		/// <param name="as_Host">The host portion of the Uri, such as 'http://host.example/' (http part is not necessary).</param>
		static void WriteChildProperties(IFileSystem ak_FS, k_LockPool ak_LockPool, XmlWriter ak_XmlWriter, String as_VirtualRoot, String as_Host, String as_ParentPath, ref r_RequestData ar_RequestData)
		{
			// Get information about available resources in the specified parent folder, including all properties:
			foreach (k_FileInfo lk_ChildInfo in ak_FS.GetChildren(as_ParentPath, new r_FileProperties(FilePropertyMasks.Name | FilePropertyMasks.Attributes | FilePropertyMasks.DateTime)))
			{
				// Ignore hidden items:
				if (!lk_ChildInfo.Name.StartsWith("."))
				{
					String ls_Path = ak_FS.GetFullPath(lk_ChildInfo);
					// The child href is built from its full path and the virtual root; as_Host is
					// passed down but not used here.
					WriteFileProperties(ak_FS, ak_LockPool, ak_XmlWriter, lk_ChildInfo, PathToHRef(as_VirtualRoot, ls_Path, ak_FS), ref ar_RequestData);

					if (ar_RequestData.me_Depth == e_RequestDepth.Infinity && lk_ChildInfo.IsDirectory) // Recursively call itself if 'Depth' header is set to value 'infinity':
					{
						WriteChildProperties(ak_FS, ak_LockPool, ak_XmlWriter, as_VirtualRoot, as_Host, ls_Path, ref ar_RequestData);
					}
				}
			}
		}

		static void SetProperty(e_FileProperty ae_Property, String as_Value, IWebDAVPropertyConverter ak_Converter, k_FileInfo ak_FileInfo)
		{
			// Read-only properties, and removal (a null value) of a property the converter cannot
			// remove, are refused with 409 before any change is attempted.
			if (ak_Converter.IsReadonly(ae_Property) || (as_Value == null && !ak_Converter.IsRemovable(ae_Property)))
			{
				throw CreateHttpException(HttpStatusCode.Conflict);
			}

			if (!ak_Converter.TrySetProperty(ak_FileInfo, ae_Property, as_Value))
			{
				throw CreateHttpException(HttpStatusCode.Conflict);
			}
		}

		delegate void StringToFileProperty(String as_Value, k_FileInfo ak_FileInfo);

		/// <summary>
		/// Matches the StringToFileProperty shape so it can stand for a property that can never be
		/// set; it always answers 409.
		/// </summary>
		static void StringToError(String as_Value, k_FileInfo ak_FileInfo)
		{
			throw CreateHttpException(HttpStatusCode.Conflict);
		}

		private readonly k_StandardPropertyConverter mk_Converter;

		public readonly List<IWebDAVPropertyConverter> Converters;

		#region Nested Types

		/// <summary>
		/// A single-read-only-property structure, which holds all necessary data to complete the request.
		/// </summary>
		private struct r_RequestData
		{
			internal r_RequestData(Uri ak_Uri, e_RequestDepth ae_Depth, IEnumerable<KeyValuePair<String, String>> ak_Properties, IDictionary<String, String> ak_Namespaces, IEnumerable<IWebDAVPropertyConverter> ak_Converters, Dictionary<String, Guid> ak_LockTokens)
			{
				this.mk_Uri = ak_Uri;
				this.me_Depth = ae_Depth;

				// Property payload contains not only allowed ones, but also NotImplemented ones (null initialized):
				this.mk_UnknownPropertyNames = new List<String>(); // keep unknown properties so we can reply with an error code later
				this.mk_PropertyNames = new List<String>();

				this.mk_Namespaces = ak_Namespaces;
				this.mk_LockTokens = ak_LockTokens;

				// Property groups, mapped into API calls, each call holding single status code with failed properties:
				this.mk_PropertyDatas = new List<k_PropertyData>(ak_Converters.Count());
				foreach (IWebDAVPropertyConverter lk_Converter in ak_Converters)
				{
					this.mk_PropertyDatas.Add(new k_PropertyData(lk_Converter, new List<KeyValuePair<e_FileProperty, String>>()));
				}

				List<String> lk_UnknownPropertyNames = null;

				foreach (KeyValuePair<String, String> property in ak_Properties)
				{
					String fullpropertyName = property.Key;
					// "D:getlastmodified" splits into the prefix "D" and the name
					// "getlastmodified"; a name with no ':' has the empty prefix.
					Int32 pos = fullpropertyName.IndexOf(':');
					String lcaseProp = pos != -1 ? fullpropertyName.Substring(pos + 1) : fullpropertyName;
					String lcaseNamespace = pos != -1 ? fullpropertyName.Substring(0, pos) : String.Empty;

					String lcaseUri;

					// Properties whose prefix was never declared are dropped silently and are not
					// reported as unknown.
					if (ak_Namespaces.TryGetValue(lcaseNamespace, out lcaseUri))
					{
						k_PropertyData propertyData = mk_PropertyDatas.FirstOrDefault(propertydata => propertydata.Converter.Namespace == lcaseUri);
						if (propertyData == null) // Property with unknown namespace, to respond with "NotImplemented" error:
						{
							// The local variable only aliases the field; both name the same list.
							if (lk_UnknownPropertyNames == null)
								lk_UnknownPropertyNames = mk_UnknownPropertyNames;
							lk_UnknownPropertyNames.Add(fullpropertyName);
						}
						else try
						{
							// Adapt the prefix of the namespace if the namespace is already known.
							IWebDAVPropertyConverter lk_Converter = propertyData.Converter;
							// When the converter has a fixed prefix differing from the client's,
							// that prefix is also mapped to the URI so the response can declare
							// it.
							if (lk_Converter.Prefix != null && lk_Converter.Prefix != lcaseNamespace)
							{
								mk_Namespaces[lk_Converter.Prefix] = lcaseUri;
							}

							// A name the converter cannot parse throws and is skipped by the catch
							// below, so it gets no status in the response.
							e_FileProperty le_Property = lk_Converter.ParseProperty(lcaseProp);

							propertyData.Properties.Add(new KeyValuePair<e_FileProperty, String>(le_Property, property.Value));
							mk_PropertyNames.Add(fullpropertyName);
						}
						catch { /* Unknown properties are __always a waste of time__, so just leave it, and move on to next property */ }
					}
				}

				// Remove empty property datas.
				for (Int32 i = 0; i < this.mk_PropertyDatas.Count; i++)
				{
					if (this.mk_PropertyDatas[i].Properties.Count == 0)
						this.mk_PropertyDatas.RemoveAt(i--);
				}
			}

			/// <summary>
			/// The names of all requested known properties, as the client sent them.
			/// </summary>
			internal IEnumerable<String> AllProperties
			{
				// Yields each property's full name (prefix included), for both <set> and <remove>.
				get
				{
					foreach (String ls_PropertyName in mk_PropertyNames)
					{
						yield return ls_PropertyName;
					}
				}
			}

			/// <summary>
			/// The full names of the requested properties that a converter understood.
			/// </summary>
			internal readonly List<String> mk_PropertyNames;

			internal IEnumerable<e_FileProperty> FileProperties
			{
				get
				{
					// A new list is built on every read, so callers inside loops pay for the
					// enumeration each time.
					List<e_FileProperty> lk_Properties = new List<e_FileProperty>();

					foreach (k_PropertyData propertyData in mk_PropertyDatas)
					{
						lk_Properties.AddRange(propertyData.Properties.Select(ak_Prop => ak_Prop.Key));
					}

					return lk_Properties;
				}
			}

			/// <summary>
			/// The requested uri.
			/// </summary>
			internal readonly Uri mk_Uri;

			internal readonly e_RequestDepth me_Depth;

			internal readonly List<k_PropertyData> mk_PropertyDatas;

			/// <summary>
			/// The list of currently unknown properties. This list is used to reply to the request with an error code.
			/// </summary>
			internal readonly List<String> mk_UnknownPropertyNames;

			/// <summary>
			/// The list of namespaces, where key is a namespace prefix, and value is a namespace.
			/// </summary>
			internal readonly IDictionary<String, String> mk_Namespaces;

			/// <summary>
			/// The collection of lock tokens this request must know about in order to treat locked files as accessable (executable) resources.
			/// </summary>
			internal readonly Dictionary<String, Guid> mk_LockTokens;

			internal class k_PropertyData
			{
				internal IWebDAVPropertyConverter Converter;

				internal IList<KeyValuePair<e_FileProperty, String>> Properties;

				internal k_PropertyData(IWebDAVPropertyConverter ak_Converter, IList<KeyValuePair<e_FileProperty, String>> ak_Properties)
				{
					this.Converter = ak_Converter;
					this.Properties = ak_Properties;
				}
			}
		}
		#endregion
	}
}
