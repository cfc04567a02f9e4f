/*
 * Answers WebDAV PROPFIND requests in two phases: ReadRequest parses the body into an
 * r_RequestData value, and WriteResponse casts the object it receives back to that struct and
 * streams a 207 multistatus XML document. r_RequestData decides which properties each converter
 * contributes and collects the names that no converter resolves. WriteFileProperties writes one
 * response element per resource, handing each property to WriteProperty and each group of failed
 * names to WritePropertiesStatus. WriteChildProperties walks the descendants, passing the same
 * request data by ref. The standard and Win32 converters built in the constructor belong to the
 * handler, while custom converters go only into per-request copies of the list.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Net;
using System.Xml;
using Dralevio.Common.FileSystem;
using System.Web;
using System.Security.Principal;
using Dralevio.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dralevio.Web.WebDAV.Handlers
{
	public class k_PROPFINDHandler : k_HandlerBase
	{
		/// <summary>
		/// Formats IFormattable values such as numbers and dates with the invariant culture, so
		/// property text does not depend on the server locale; for example 1.5 stays "1.5" rather
		/// than "1,5". Other objects fall back to ToString.
		/// </summary>
		private static string ObjectToString(object ak_Value)
		{
			IFormattable lk_Formattable = (ak_Value as IFormattable);
			if (lk_Formattable != null)
				return lk_Formattable.ToString(null, CultureInfo.InvariantCulture);

			return ak_Value.ToString();
		}

		/// <summary>
		/// Kind of PROPFIND chosen by ReadRequest: named properties from a prop element, names only
		/// from propname, and everything from allprop, an empty body or a body without propfind.
		/// </summary>
		internal enum e_RequestType
		{
			None,
			NamedProperties,
			PropertyNames,
			AllProperties
		}

		/// <summary>
		/// Parse result for one request, passed by ref through the write methods for every resource
		/// in the response.
		/// </summary>
		private struct r_RequestData
		{
			/// <summary>
			/// Pairs one converter with the properties to write through it; the order of Properties
			/// is the order in which they appear in the response.
			/// </summary>
			internal class k_PropertyData
			{
				internal readonly IWebDAVPropertyConverter Converter;
				internal readonly IList<e_FileProperty> Properties;

				/// <summary>
				/// Used for allprop and propname: snapshots the converter's default properties into
				/// a new list.
				/// </summary>
				internal k_PropertyData(IWebDAVPropertyConverter ak_Converter)
					:this(ak_Converter, ak_Converter.DefaultProperties.ToList())
				{
				}

				internal k_PropertyData(IWebDAVPropertyConverter ak_Converter, IList<e_FileProperty> ak_Properties)
				{
					Converter = ak_Converter;
					Properties = ak_Properties;
				}
			}

			internal Uri mk_Uri;
			internal e_RequestType me_Type;
			internal e_RequestDepth me_Depth;
			/// <summary>
			/// One entry per converter; the named-properties constructor removes entries that end
			/// up with no properties.
			/// </summary>
			internal List<k_PropertyData> mk_PropertyDatas;
			/// <summary>
			/// Requested names that no converter resolved, reported with status 404; null for
			/// allprop and propname requests.
			/// </summary>
			internal List<string> mk_UnknownPropertyNames;
			/// <summary>
			/// Prefix and namespace URI pairs used to declare xmlns attributes in the response;
			/// null when there is no Win32 converter in an allprop or propname request.
			/// </summary>
			internal List<KeyValuePair<string, string>> mk_Namespaces;

			/// <summary>
			/// Builds allprop or propname data: the standard converter's defaults come first, and a
			/// Win32 converter, when passed, adds its defaults plus its single prefix declaration.
			/// </summary>
			internal r_RequestData(
				Uri ak_HRef,
				e_RequestType ae_Type,
				e_RequestDepth ae_Depth,
				k_StandardPropertyConverter ak_Converter,
				Win32PropertyConverter ak_MSConverter)
			{
				mk_Uri = ak_HRef;
				me_Type = ae_Type;
				me_Depth = ae_Depth;
				mk_PropertyDatas = new List<k_PropertyData>();

				if (ak_Converter != null)
					mk_PropertyDatas.Add(new k_PropertyData(ak_Converter));

				if (ak_MSConverter != null)
				{
					mk_PropertyDatas.Add(new k_PropertyData(ak_MSConverter));
					mk_Namespaces = new List<KeyValuePair<string, string>>(1) { new KeyValuePair<string, string>(ak_MSConverter.Prefix, ak_MSConverter.Namespace) };
				}
				else
					mk_Namespaces = null;

				mk_UnknownPropertyNames = null;
			}

			/// <summary>
			/// Builds named-property data by routing each qualified name to the first converter
			/// whose namespace matches the name's prefix and that can parse its local name.
			/// </summary>
			internal r_RequestData(
				Uri ak_Uri,
				e_RequestType ae_Type,
				e_RequestDepth ae_Depth,
				List<string> ak_PropertyNames,
				k_ListDictionary<string, string> ak_Namespaces,
				IEnumerable<IWebDAVPropertyConverter> ak_AllConverters)
			{
				mk_Uri = ak_Uri;
				me_Type = ae_Type;
				me_Depth = ae_Depth;

				mk_UnknownPropertyNames = new List<string>();
				mk_Namespaces = ak_Namespaces;
				mk_PropertyDatas = new List<k_PropertyData>();

				// Create PropertyDatas.
				foreach (IWebDAVPropertyConverter lk_Converter in ak_AllConverters)
					mk_PropertyDatas.Add(new k_PropertyData(lk_Converter, new List<e_FileProperty>()));

				// Figure out properties.
				foreach (string ls_PropertyName in ak_PropertyNames)
				{
					// Splits a qualified name: "D:getetag" gives prefix "D" and local name
					// "getetag", while "getetag" gives an empty prefix and the whole name.
					int li_Index = ls_PropertyName.IndexOf(':');
					string ls_ConverterLocalName = (li_Index != -1) ? ls_PropertyName.Substring(li_Index + 1) : ls_PropertyName;
					string ls_Prefix = (li_Index != -1) ? ls_PropertyName.Substring(0, li_Index) : string.Empty;

					string ls_NamespaceURI;
					// A name whose prefix has no entry in the namespace map is skipped and not
					// added to the unknown names.
					if (!ak_Namespaces.TryGetValue(ls_Prefix, out ls_NamespaceURI))
						continue;

					int li_DataIndex;
					// Scans converters in list order; the break leaves the index below Count, so
					// an index equal to Count means no converter took the name.
					for (li_DataIndex = 0; li_DataIndex != mk_PropertyDatas.Count; li_DataIndex++)
					{
						IWebDAVPropertyConverter lk_Converter = mk_PropertyDatas[li_DataIndex].Converter;

						// Namespace URIs are compared ordinally ignoring case.
						if (ls_NamespaceURI.Equals(lk_Converter.Namespace, StringComparison.OrdinalIgnoreCase) &&
							lk_Converter.TryParseProperty(ls_ConverterLocalName, out e_FileProperty le_Property))
						{
							mk_PropertyDatas[li_DataIndex].Properties.Add(le_Property);
							break;
						}
					}

					// Add unknown property.
					if (li_DataIndex == mk_PropertyDatas.Count)
						mk_UnknownPropertyNames.Add(ls_PropertyName);
				}

				// Remove converters with no properties.
				for (int i = 0; i < mk_PropertyDatas.Count; i++)
					if (!mk_PropertyDatas[i].Properties.Any())
						mk_PropertyDatas.RemoveAt(i--);
			}

			/// <summary>
			/// Flattens every converter's properties, in list order, into the set fetched from the
			/// file system; a property listed under two converters appears twice.
			/// </summary>
			internal IEnumerable<e_FileProperty> FileProperties
			{
				get
				{
					List<e_FileProperty> lk_Properties = new List<e_FileProperty>();

					foreach (k_PropertyData lk_Data in mk_PropertyDatas)
						lk_Properties.AddRange(lk_Data.Properties);

					return lk_Properties;
				}
			}

			internal string Prefix
			{
				get
				{
					return k_StandardPropertyConverter.Pre;
				}
			}
		}

		private readonly k_StandardPropertyConverter mk_Converter;
		private readonly Win32PropertyConverter mk_MSConverter;
		/// <summary>
		/// ReadRequest copies this list before adding a custom converter, so requests never add
		/// entries to it.
		/// </summary>
		public readonly List<IWebDAVPropertyConverter> Converters;

		/// <summary>
		/// No resource guard, the default file system source and an empty virtual root.
		/// </summary>
		public k_PROPFINDHandler()
			: this(null, k_SimpleFileSystemSource.Default, String.Empty)
		{

		}

		public k_PROPFINDHandler(IResourceGuard resourceGuard, IFileSystemSource ak_FSSource, string as_VirtualRoot)
			: base(resourceGuard, ak_FSSource, as_VirtualRoot)
		{
			mk_Converter = new k_StandardPropertyConverter(mk_FSSource);
			mk_MSConverter = new Win32PropertyConverter();
			Converters = new List<IWebDAVPropertyConverter>() { mk_Converter, mk_MSConverter };
		}

		/// <summary>
		/// Writes one property element inside prop. ETag and MimeType are skipped entirely for
		/// directories. Names that neither the converter nor the file info can supply are added to
		/// the caller's unknown list.
		/// </summary>
		private static void WriteProperty(
			XmlWriter ak_XmlWriter, 
			IWebDAVPropertyConverter ak_PropertyConverter, 
			e_FileProperty ae_Property, 
			e_RequestType ae_Type, 
			k_FileInfo ak_FileInfo,
			ref List<string> ak_UnknownPropertyNames)
		{
			// getetag for directories 
			if (ak_FileInfo.IsDirectory && (ae_Property == e_FileProperty.ETag || ae_Property == e_FileProperty.MimeType))
				return;

			// Element name for the property; it also forms the unknown-name entry.
			string ls_PropertyString = ak_PropertyConverter.ConvertPropertyToString(ae_Property);

			bool lb_Raw = false;
			// The converter gets the first chance to write the element; the last argument is true
			// for propname requests.
			if (ak_PropertyConverter.TryWriteProperty(ak_XmlWriter, ae_Property, ak_FileInfo, ae_Type == e_RequestType.PropertyNames))
				lb_Raw = true;
			else
			{
				object lk_Value;
				// Otherwise the value comes from the file info; for propname requests a null value
				// is passed, which writes an empty element.
				if (ak_FileInfo.TryGet(ae_Property, out lk_Value))
				{
					lb_Raw = true;
					ak_XmlWriter.WriteElementString(ak_PropertyConverter.Prefix, ls_PropertyString, ak_PropertyConverter.Namespace, (ae_Type != e_RequestType.PropertyNames) ? ObjectToString(lk_Value) : null);
				}
			}

			// Nothing was written, so the qualified name goes into a list created on first use;
			// for example prefix "D" and "getetag" give "D:getetag", and an empty prefix gives the
			// bare name.
			if (!lb_Raw)
			{
				if (ak_UnknownPropertyNames == null)
					ak_UnknownPropertyNames = new List<string>();

				string ls_Prefix = ak_PropertyConverter.Prefix;
				string ls_NSPropertyName = (string.IsNullOrEmpty(ls_Prefix) ? ls_PropertyString : ls_Prefix + ':' + ls_PropertyString);
				ak_UnknownPropertyNames.Add(ls_NSPropertyName);
			}
		}

		/// <summary>
		/// Writes one response element: href, a propstat with every property that was written and
		/// status 200, then separate 404 and 403 propstats when names failed.
		/// </summary>
		private void WriteFileProperties(
			XmlWriter ak_XmlWriter,
			k_FileInfo ak_FileInfo,
			string as_HRef,
			ref r_RequestData ar_RequestData,
			List<string> ak_ForbiddenPropertyNames)
		{
			// Collection hrefs end with a slash: "/docs" becomes "/docs/".
			if (ak_FileInfo.IsDirectory && as_HRef[as_HRef.Length - 1] != '/')
				as_HRef += '/';

			// Stays null unless a property of this resource fails to write, so nothing is
			// allocated in the common case.
			List<string> lk_UnknownPropertyNames = null;

			ak_XmlWriter.WriteStartElement("response", mk_Converter);
			ak_XmlWriter.WriteElementString("href", as_HRef, mk_Converter);

			ak_XmlWriter.WriteStartElement("propstat", mk_Converter);
			ak_XmlWriter.WriteStartElement("prop", mk_Converter);

			// Declares the request's prefix for each converter whose namespace is in the list;
			// FirstOrDefault yields a pair with a null key when there is no match, and no
			// attribute is written.
			if (ar_RequestData.mk_Namespaces != null)
				foreach (r_RequestData.k_PropertyData lk_Data in ar_RequestData.mk_PropertyDatas)
				{
					var ls_Pair = ar_RequestData.mk_Namespaces.FirstOrDefault(ar_Pair => ar_Pair.Value == lk_Data.Converter.Namespace);
					if (ls_Pair.Key != null)
						ak_XmlWriter.WriteAttributeString("xmlns", ls_Pair.Key, null, ls_Pair.Value);
				}

			foreach (r_RequestData.k_PropertyData lk_Data in ar_RequestData.mk_PropertyDatas)
				foreach (e_FileProperty le_Property in lk_Data.Properties)
					WriteProperty(ak_XmlWriter, lk_Data.Converter, le_Property, ar_RequestData.me_Type, ak_FileInfo, ref lk_UnknownPropertyNames);

			// Closes prop; the status line then completes the success propstat before any failure
			// groups.
			ak_XmlWriter.WriteEndElement();
			ak_XmlWriter.WriteElementString("status", GetStatusString(HttpStatusCode.OK), mk_Converter);

			ak_XmlWriter.WriteEndElement();

			// Write unknown and forbidden properties.
			if (lk_UnknownPropertyNames == null)
				lk_UnknownPropertyNames = ar_RequestData.mk_UnknownPropertyNames;
			else if (ar_RequestData.mk_UnknownPropertyNames != null && ar_RequestData.mk_UnknownPropertyNames.Count != 0)
				lk_UnknownPropertyNames.AddRange(ar_RequestData.mk_UnknownPropertyNames);

			// Per-resource failures come first, followed by request-level unknown names. When
			// nothing failed, the request list is used directly; it is only read, so the next
			// resource sees it unchanged.
			if (lk_UnknownPropertyNames != null && lk_UnknownPropertyNames.Count != 0)
				WritePropertiesStatus(ak_XmlWriter, 404, lk_UnknownPropertyNames, ar_RequestData.mk_Namespaces);

			if (ak_ForbiddenPropertyNames != null && ak_ForbiddenPropertyNames.Count != 0)
				WritePropertiesStatus(ak_XmlWriter, 403, ak_ForbiddenPropertyNames, ar_RequestData.mk_Namespaces);

			ak_XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes a propstat that lists the given names as empty elements under one status code.
		/// </summary>
		private void WritePropertiesStatus(
			XmlWriter ak_XmlWriter,
			int ai_StatusCode,
			List<string> ak_PropertyNames,
			List<KeyValuePair<string, string>> ak_Namespaces)
		{
			ak_XmlWriter.WriteStartElement("propstat", mk_Converter);
			ak_XmlWriter.WriteStartElement("prop", mk_Converter);

			if (ak_Namespaces != null && ak_Namespaces.Count != 0)
			{
				// LookupPrefix finds declarations already in scope from enclosing elements, so
				// only namespaces that are still missing are declared here.
				var lk_NotAssignedNamespaces = ak_Namespaces.Where(n => ak_XmlWriter.LookupPrefix(n.Value) == null);

				foreach (KeyValuePair<string, string> ls_Pair in lk_NotAssignedNamespaces)
					ak_XmlWriter.WriteAttributeString("xmlns", ls_Pair.Key, null, ls_Pair.Value);
			}

			// Names are emitted as raw text exactly as stored, e.g. <Z:foo />, which is why their
			// prefixes must already be declared above.
			foreach (string ls_PropertyName in ak_PropertyNames)
				ak_XmlWriter.WriteRaw("<" + ls_PropertyName + " />");

			ak_XmlWriter.WriteEndElement();
			ak_XmlWriter.WriteElementString("status", GetStatusString(ai_StatusCode), mk_Converter);
			ak_XmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Writes a response for each child of the given path, fetching the requested properties in
		/// one GetChildren call per directory.
		/// </summary>
		private void WriteChildProperties(
			IFileSystem ak_FS,
			XmlWriter ak_XmlWriter,
			string as_Host,
			string as_ParentPath,
			IEnumerable<e_FileProperty> ar_Properties,
			ref r_RequestData ar_RequestData)
		{
			foreach (k_FileInfo lk_ChildInfo in ak_FS.GetChildren(as_ParentPath, ar_Properties))
			{
				// Dot-prefixed names are left out, together with everything beneath them.
				if (lk_ChildInfo.Name.StartsWith(".")) 
					continue;

				string ls_ChildPath = ak_FS.GetFullPath(lk_ChildInfo);
				WriteFileProperties(ak_XmlWriter, lk_ChildInfo, PathToHRef(ms_VirtualRoot, ls_ChildPath, ak_FS), ref ar_RequestData, null);

				// Only Infinity depth recurses into subdirectories; any other depth stops after
				// the direct children.
				if (ar_RequestData.me_Depth == e_RequestDepth.Infinity && lk_ChildInfo.IsDirectory)
					WriteChildProperties(ak_FS, ak_XmlWriter, as_Host, ls_ChildPath, ar_Properties, ref ar_RequestData);
			}
		}

		/// <summary>
		/// Turns the request body into r_RequestData. Every valid path returns a new struct, while
		/// a malformed or unexpected body throws a bad request.
		/// </summary>
		protected override object ReadRequest(HttpContext ak_Context, HttpRequest ak_Request)
		{
			// The list-access check and the file system lookup run before the body is read;
			// without a file system the request is unauthorized.
			CallResourceGuard(ak_Context, 0L, ResourceAccessType.List);

			IFileSystem lk_FS = GetFileSystem(ak_Context);
			if (lk_FS == null)
				throw CreateUnauthorizedRequestException();

			e_RequestDepth le_Depth = ReadRequestDepth(ak_Request);

			// Empty document means allprop for all standard converters with default properties.
			if (ak_Request.ContentLength == 0)
				return new r_RequestData(GetUrlFromRequest(ak_Request), e_RequestType.AllProperties, le_Depth, mk_Converter, IsMSClient(ak_Request) ? mk_MSConverter : null);

			try
			{
				using (XmlReader lk_Reader = CreateRequestReader(ak_Request))
				{
					// propfind node is not strictly required in the standard. In reality, though...
					if (!lk_Reader.ReadToFollowing("propfind", mk_Converter.Namespace))
						return new r_RequestData(GetUrlFromRequest(ak_Request), e_RequestType.AllProperties, le_Depth, mk_Converter, IsMSClient(ak_Request) ? mk_MSConverter : null);

					// Retrieve all namespace definitions in case they are defined in the root element.
					k_ListDictionary<string, string> lk_Namespaces = new k_ListDictionary<string, string>();
					// Collects xmlns declarations on propfind. "xmlns:D" yields key "D" via
					// Substring(6), and a bare "xmlns" of length 5 yields the empty key through
					// Math.Min, so names without a prefix can still be resolved.
					while (lk_Reader.MoveToNextAttribute())
					{
						if (lk_Reader.Name.StartsWith("xmlns"))
							lk_Namespaces.Add(lk_Reader.Name.Substring(Math.Min(lk_Reader.Name.Length, 6)), lk_Reader.Value);
					}

					// Look at the contents children elements
					if (!lk_Reader.Read() || (lk_Reader.MoveToContent() != XmlNodeType.Element))
						throw CreateBadRequestException();

					// Any other first child element leaves the switch and ends in the bad request
					// below.
					switch (lk_Reader.LocalName)
					{
						case "allprop":
							return new r_RequestData(GetUrlFromRequest(ak_Request), e_RequestType.AllProperties, le_Depth, mk_Converter, IsMSClient(ak_Request) ? mk_MSConverter : null);

						case "propname":
						case "propnames":
							return new r_RequestData(GetUrlFromRequest(ak_Request), e_RequestType.PropertyNames, le_Depth, mk_Converter, IsMSClient(ak_Request) ? mk_MSConverter : null);

						case "prop":
							using (XmlReader lk_PropReader = lk_Reader.ReadSubtree())
							{
								// Retrieve namespace definitions in prop element.
								if (!lk_PropReader.Read())
									throw CreateBadRequestException();

								// Declarations on prop overwrite same-prefix entries taken from
								// propfind.
								while (lk_PropReader.MoveToNextAttribute())
								{
									if (lk_PropReader.Name.StartsWith("xmlns"))
										lk_Namespaces[lk_PropReader.Name.Substring(Math.Min(lk_PropReader.Name.Length, 6))] = lk_PropReader.Value;
								}

								if (lk_PropReader.MoveToContent() != XmlNodeType.Element)
									throw CreateBadRequestException();

								// Create a separate collection so as not to modify defaults.
								IEnumerable<IWebDAVPropertyConverter> lk_AllConverters = Converters;
								List<string> lk_PropertyNames = new List<string>();
								// Every element below prop, including nested ones, is recorded
								// under its qualified name. Its own prefix is mapped too, so a
								// namespace declared on the property element itself still
								// resolves.
								while (lk_PropReader.Read())
								{
									if (lk_PropReader.NodeType != XmlNodeType.Element)
										continue;

									// Log property.
									lk_PropertyNames.Add(lk_PropReader.Name);
									lk_Namespaces[lk_PropReader.Prefix] = lk_PropReader.NamespaceURI;

									// Get converter for property.
									if (!lk_AllConverters.Any(converter => converter.Namespace == lk_PropReader.NamespaceURI))
									{
										// No known converter covers this namespace, so the file
										// system source's custom converter cache is consulted for
										// one.
										CustomPropertyConverterCache lk_Cache = mk_FSSource.GetCustomConverters(ak_Context);
										CustomPropertyConverter lk_NewConverter;
										if (lk_Cache != null && lk_Cache.TryGetConverter(lk_PropReader.NamespaceURI, out lk_NewConverter))
										{
											// Copy on the first addition, so later additions in
											// this request reuse the copy and the shared
											// Converters list is never changed.
											if (Converters == lk_AllConverters)
												lk_AllConverters = new List<IWebDAVPropertyConverter>(Converters);

											((List<IWebDAVPropertyConverter>)lk_AllConverters).Add(lk_NewConverter);
										}
									}
								}

								return new r_RequestData(GetUrlFromRequest(ak_Request), e_RequestType.NamedProperties, le_Depth, lk_PropertyNames, lk_Namespaces, lk_AllConverters);
							}

					}
				}

				// Reached only when the first child is not allprop, propname, propnames or prop.
				throw CreateBadRequestException();
			}
			catch (XmlException)
			{
				// Malformed XML anywhere in the body becomes a bad request.
				throw CreateBadRequestException();
			}
		}

		/// <summary>
		/// Writes the multistatus document for the parsed request; a missing target maps to 404 and
		/// denied access maps to 403.
		/// </summary>
		protected override void WriteResponse(object ak_RequestData, HttpContext ak_Context, HttpResponse ak_Response)
		{
			IFileSystem lk_FS = GetFileSystem(ak_Context);
			if (lk_FS == null)
				throw CreateUnauthorizedRequestException();

			r_RequestData lk_RequestData = (r_RequestData)ak_RequestData;
			string ls_Host = lk_RequestData.mk_Uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.UriEscaped);
			// Maps the request path under the virtual root to a file system path.
			string ls_CurrentDirectory = HRefToPath(ms_VirtualRoot, lk_RequestData.mk_Uri.LocalPath, false, lk_FS);
			try
			{
				r_FileProperties lk_ForbiddenProperties = new r_FileProperties(e_FilePropertyMask.Name | e_FilePropertyMask.Size | e_FilePropertyMask.Created);

				// Name, Size and Created are always fetched along with the requested properties,
				// and Union drops duplicates; Name is needed for the dot check below.
				e_FileProperty[] le_PropertyNames = lk_RequestData.FileProperties.Union(lk_ForbiddenProperties).ToArray();
				k_FileInfo lk_CurrentDirectoryInfo = lk_FS.Get(ls_CurrentDirectory, le_PropertyNames);

				// Hide hidden resources.
				if (lk_CurrentDirectoryInfo.Name.StartsWith("."))
					throw CreateHttpException(HttpStatusCode.NotFound);

				// The status is set before the writer is created so that it precedes the body.
				ak_Response.StatusCode = k_HttpStatusCodeEx.MultiStatus;

				using (XmlWriter lk_Writer = CreateResponseWriter(ak_Response))
				{
					lk_Writer.WriteStartDocument();
					lk_Writer.WriteStartElement("multistatus", mk_Converter);

					// The target's href is the request's absolute path as received, while children
					// get PathToHRef.
					WriteFileProperties(lk_Writer, lk_CurrentDirectoryInfo, lk_RequestData.mk_Uri.AbsolutePath, ref lk_RequestData, null);

					// ObjectOnly depth lists just the target; any other depth also walks its
					// children.
					if (lk_RequestData.me_Depth != e_RequestDepth.ObjectOnly)
					{
						try
						{
							WriteChildProperties(lk_FS, lk_Writer, ls_Host, ls_CurrentDirectory, le_PropertyNames, ref lk_RequestData);
						}
						catch (Exception)
						{
						}
					}

					lk_Writer.WriteEndElement();
					lk_Writer.WriteEndDocument();
					lk_Writer.Flush();
				}
			}
			catch (FileNotFoundException)
			{
				// A missing file or directory, including one hit while writing, becomes 404.
				throw CreateHttpException(HttpStatusCode.NotFound);
			}
			catch (DirectoryNotFoundException)
			{
				throw CreateHttpException(HttpStatusCode.NotFound);
			}
			catch (UnauthorizedAccessException)
			{
				// Access denied by the file system becomes 403.
				throw CreateHttpException(HttpStatusCode.Forbidden);
			}
		}
	}
}
