using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Xml;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV.Handlers
{
	public partial class k_PROPPATCHHandler
	{
		/// <summary>
		/// Sets (or, for a null value, removes) one property of the item and saves it to the file
		/// system; the property is written empty into the open 'prop' element when that worked,
		/// else its name goes to the forbidden (403) or the failed (409) list.
		/// </summary>
		static void WriteProperty(IFileSystem ak_FS, XmlWriter ak_XmlWriter, IWebDAVPropertyConverter ak_Converter, e_FileProperty ae_Property,
			String as_Value, k_FileInfo ak_FileInfo, ref List<String> ak_FailedDependencyStatus, ref List<String> ak_ForbiddenStatus)
		{
			String ls_Name = ak_Converter.ConvertPropertyToString(ae_Property);
			try
			{
				SetProperty(ae_Property, as_Value, ak_Converter, ak_FileInfo);
				ak_FS.Save(ak_FileInfo, new[] { ae_Property });
				ak_XmlWriter.WriteElementString(ak_Converter.Prefix, ls_Name, ak_Converter.Namespace, null);
				return;
			}
			catch (Exception lk_Exception)
			{
				String ls_Prefix = ak_Converter.Prefix ?? ak_XmlWriter.LookupPrefix(ak_Converter.Namespace);
				String ls_QualifiedName = String.IsNullOrEmpty(ls_Prefix) ? ls_Name : ls_Prefix + ':' + ls_Name;
				HttpException lk_HttpException = lk_Exception as HttpException;
				if (lk_Exception is UnauthorizedAccessException || (lk_HttpException != null && lk_HttpException.GetHttpCode() == (Int32)HttpStatusCode.Forbidden))
					(ak_ForbiddenStatus ?? (ak_ForbiddenStatus = new List<String>())).Add(ls_QualifiedName);
				else
					(ak_FailedDependencyStatus ?? (ak_FailedDependencyStatus = new List<String>())).Add(ls_QualifiedName);
			}
		}
	}
}
