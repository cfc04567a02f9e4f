/*
 * Extension overloads that write an element under a converter's prefix and namespace, so handler
 * code passes only the local name and the converter.
 */
using System.Xml;

namespace Dralevio.Web.WebDAV.Handlers
{
	public static class XmlWriterExt
	{
		public static void WriteStartElement(this XmlWriter writer, string localName, IWebDAVPropertyConverter converter)
		{
			writer.WriteStartElement(converter.Prefix, localName, converter.Namespace);
		}

		public static void WriteElementString(this XmlWriter writer, string localName, string value, IWebDAVPropertyConverter converter)
		{
			writer.WriteElementString(converter.Prefix, localName, converter.Namespace, value);
		}
	}
}
