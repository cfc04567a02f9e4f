using System.Collections;
using System.Collections.Generic;
using MSXML2;
using PluginBaseLib;

namespace Dralevio.Longinus.ConfigEditor.Xml
{
	/// <summary>
	/// Helpers for MSXML documents.
	/// </summary>
	public static class MsXmlExtension
	{
		public static IXMLDOMDocument CreateDocument()
		{
			return new DOMDocumentClass { resolveExternals = false };
		}

		/// <summary>
		/// The root element of the XML text.
		/// </summary>
		public static IXMLDOMElement LoadXml(this string xml)
		{
			var doc = (DOMDocumentClass)CreateDocument();
			if (!doc.loadXML(xml))
				throw new System.Xml.XmlException("Invalid XML");
			return doc.documentElement;
		}

		/// <summary>
		/// Appends a new element to the node (a document or an element).
		/// </summary>
		public static IXMLDOMElement AddChildElement(this IXMLDOMNode parent, string name)
		{
			IXMLDOMDocument doc = parent.ownerDocument ?? (IXMLDOMDocument)parent;
			IXMLDOMElement element = doc.createElement(name);
			parent.appendChild(element);
			return element;
		}
	}

	/// <summary>
	/// The child nodes of a node, in order.
	/// </summary>
	public class MsXmlChildNodesEnumerable : IEnumerable<IXMLDOMNode>
	{
		private readonly IXMLDOMNode _parent;

		public MsXmlChildNodesEnumerable(IXMLDOMNode parent)
		{
			_parent = parent;
		}

		public IEnumerator<IXMLDOMNode> GetEnumerator()
		{
			for (IXMLDOMNode node = _parent.firstChild; node != null; node = node.nextSibling)
				yield return node;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// A plug-in's element of the kiosk configuration: &lt;plugin name="..." enabled="..."&gt;.
	/// </summary>
	public static class PluginBaseLibExtension
	{
		public const string PluginRootName = "plugin";

		public static void LoadXml(IPluginBase plugin, IXMLDOMElement pluginElement)
		{
			object enabled = pluginElement.getAttribute("enabled");
			if (enabled != null)
				plugin.Enabled = System.Xml.XmlConvert.ToBoolean((string)enabled);
		}

		public static IXMLDOMElement SaveXml(IPluginBase plugin, IXMLDOMNode parent)
		{
			IXMLDOMElement pluginElement = parent.AddChildElement(PluginRootName);
			pluginElement.setAttribute("name", plugin.Name);
			pluginElement.setAttribute("enabled", System.Xml.XmlConvert.ToString(plugin.Enabled));
			return pluginElement;
		}
	}
}
