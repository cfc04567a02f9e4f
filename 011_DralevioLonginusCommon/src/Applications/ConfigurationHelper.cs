/*
 * Applies a diff XML document to a target XML document. Each element child of the diff root
 * carries an XPath into the target and either removes every match, appends an empty node of the
 * same name, or overwrites the first match with a Value attribute or with the diff element's own
 * children. When the target root has a namespace, each path gets a prefix on its name steps. A
 * path that matches nothing is built step by step from the document node. The path-based overload
 * loads both files, merges them and writes the result back over the target file, indented with
 * tabs.
 */
using System;
using System.Linq;
using System.Xml;

namespace Dralevio.Longinus.Common.Applications
{
	public static class ConfigurationHelper
	{
		public static void Merge(string outputDocPath, string diffDocPath)
		{
			var outputDoc = new XmlDocument();
			outputDoc.XmlResolver = null;
			outputDoc.Load(outputDocPath);
			var diffDoc = new XmlDocument();
			diffDoc.XmlResolver = null;
			diffDoc.Load(diffDocPath);
			Merge(outputDoc, diffDoc);
			var settings = new XmlWriterSettings {Indent = true, IndentChars = "\t"};
			using (var writer = XmlWriter.Create(outputDocPath, settings))
			{
				outputDoc.Save(writer);
			}
		}

		public static void Merge(XmlDocument outputDoc, XmlDocument diffDoc)
		{
			XmlElement outputRootElement = outputDoc.DocumentElement;
			var prefix = outputRootElement.Prefix;
			var ns = outputRootElement.NamespaceURI;

			var nsMan = new XmlNamespaceManager(outputDoc.NameTable);
			// Unprefixed XPath 1.0 names match only elements in no namespace, so a root in a
			// default namespace gets the prefix "n" bound to it. The assignment also changes
			// prefix for MakeNameSpaces and AddNodeFromXPath; with no namespace, prefix stays
			// empty and paths are used as written.
			if ( prefix.Length==0 && ns.Length>0 )
				nsMan.AddNamespace( prefix="n", ns );
			else if ( prefix.Length>0 )
				nsMan.AddNamespace( prefix, ns );

			// Non-element children and elements named Original are skipped. Remove and Add have
			// their own handling; any other element name replaces content.
			foreach (XmlNode diffNode in diffDoc.DocumentElement.ChildNodes)
			{
				string xName = diffNode.Name;

				if ( diffNode.NodeType != XmlNodeType.Element || xName=="Original" )
					continue;

				string xPath;

				try
				{
					// A missing attribute makes the indexer return null and .Value throw, which is
					// reported here as bad data.
					xPath = diffNode.Attributes["XPath"].Value;
				}
				catch (NullReferenceException)
				{
					throw new System.IO.InvalidDataException("Missing 'xpath' attribute");
				}

				if (prefix.Length > 0)
					xPath = MakeNameSpaces(xPath, prefix);

				XmlNodeList outputNodes = outputDoc.SelectNodes(xPath, nsMan);

				if ( xName=="Remove" )
				{
					// Attributes are not children of their element, so they are removed through
					// the owner's attribute collection.
					foreach (XmlNode node in outputNodes)
					{
						if (node.NodeType == XmlNodeType.Attribute)
							((XmlAttribute)node).OwnerElement.Attributes.Remove((XmlAttribute)node);
						else
							node.ParentNode.RemoveChild(node);
					}

					continue;
				}

				// With no match, the whole path is created. With Add, an empty node is appended to
				// the first match's parent. Otherwise the first match is edited and any further
				// matches are left unchanged.
				var outputNode = outputNodes.Count == 0 ? 
					AddNodeFromXPath(outputDoc, xPath, prefix, ns, nsMan) :
					(xName=="Add")? CloneNode(outputNodes[0], xPath) : outputNodes[0];

				var valueAttrib = diffNode.Attributes["Value"];
				if (valueAttrib != null)
				{
					// An element's value lives in its first text child, and an empty element is
					// given one. An element with children but no text child raises an error.
					var valueNode = GetValueChildNode(outputNode);
					if (valueNode == null && outputNode.NodeType == XmlNodeType.Element && !outputNode.HasChildNodes)
						valueNode = outputNode.AppendChild(outputDoc.CreateTextNode(""));
					if (valueNode == null)
						throw new System.IO.InvalidDataException("Could not assign value '" + valueAttrib.Value + "' to node '" + xPath + "'");

					// Add appends to the existing text; on a freshly cloned node that text starts
					// empty.
					if ( xName!="Add" )
						valueNode.Value = valueAttrib.Value;
					else
						valueNode.Value += valueAttrib.Value;
				}
				else if ( diffNode.ChildNodes.Count > 0 )
				{
					if (xName != "Add")
					{
						foreach (XmlNode child in outputNode.ChildNodes.Cast<XmlNode>().ToList())
							outputNode.RemoveChild(child);
					}

					foreach (XmlNode child in diffNode.ChildNodes)
					{
						outputNode.AppendChild(outputDoc.ImportNode(child, true));
					}
				}
				
			}
		}

		/// <summary>
		/// Appends an empty node with the same type, name and namespace as the last child of the
		/// parent, not next to xmlNode. An attribute has no ParentNode, so the original attribute
		/// is returned and Add appends to its value.
		/// </summary>
		static XmlNode CloneNode(XmlNode xmlNode, string xPath)
		{
			XmlNode newNode = xmlNode.OwnerDocument.CreateNode( xmlNode.NodeType, xmlNode.Name, xmlNode.NamespaceURI );
			XmlNode parent = xmlNode.ParentNode;
			if ( parent==null )
				return xmlNode;
			return parent.AppendChild( newNode );
		}

		static readonly System.Text.RegularExpressions.Regex AttributePredicate = new System.Text.RegularExpressions.Regex(@"\[@([\w.-]+)\s*=\s*(['""])(.*?)\2\]$");

		static readonly char[] XPathExpSeps = new[] { '[', ']', '{', '}', '(', ')' };

		static string MakeNameSpaces(string value, string prefix)
		{
			if (prefix.Length == 0)
				return value;

			prefix += ':';
			var result = new System.Text.StringBuilder(value.Length * 3 / 2);
			var pathSeps = new[] { '/', '[' };

			int position = 0;
			for (int next = value.IndexOfAny(pathSeps, position); next != -1; next = value.IndexOfAny(pathSeps, position))
			{
				if (NeedsPrefix(value, position))
					result.Append(prefix);

				result.Append(value, position, next - position + 1);
				position = next + 1;
			}

			if (position != value.Length)
			{
				if (NeedsPrefix(value, position))
					result.Append(prefix);

				result.Append(value, position, value.Length - position);
			}

			return result.ToString();
		}

		/// <summary>
		/// True only for a name starting with a letter or '_' whose run of name characters is not
		/// followed by '(', so text() stays bare. Position 0 is never prefixed.
		/// </summary>
		static bool NeedsPrefix(string value, int position)
		{
			if (position == 0 || !(char.IsLetter(value[position]) || value[position] == '_'))
				return false;

			int end = position;
			while (end < value.Length && (char.IsLetterOrDigit(value[end]) || value[end] == '_' || value[end] == '-' || value[end] == '.'))
				end++;

			return end == value.Length || value[end] != '(';
		}

		static XmlNode GetValueChildNode(XmlNode outputNode)
		{
			if (outputNode.NodeType == XmlNodeType.Attribute ||
			    outputNode.NodeType == XmlNodeType.Text)
				return outputNode;

			return outputNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Text);
		}

		static void AddNodeValue(XmlNode outputNode, string value)
		{
			if (outputNode.NodeType == XmlNodeType.Attribute ||
			    outputNode.NodeType == XmlNodeType.Text)
				outputNode.Value += value;
			else if (outputNode.NodeType == XmlNodeType.Element)
			{
				XmlNode result = outputNode.ChildNodes.Cast<XmlNode>().FirstOrDefault(node => node.NodeType == XmlNodeType.Text);
				if (result != null)
					result.Value += value;
			}
		}

		/// <summary>
		/// Walks the path from the document, reusing or creating one element per step; an attribute
		/// step ends the walk. Steps are split only on '/'; a step with a predicate reuses only a
		/// child that matches it, and a new element takes a predicate [@name='value'] as attribute.
		/// </summary>
		static XmlNode AddNodeFromXPath(XmlDocument outputDoc, string xPath, string prefix, string ns, XmlNamespaceManager nsMan)
		{
			string[] nodes = xPath.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
			XmlNode node = outputDoc;

			foreach (string xNodePath in nodes)
			{
				if (xNodePath[0] == '@')
				{
					XmlAttribute attr = node.Attributes.Append(outputDoc.CreateAttribute(xNodePath.Substring(1)));
					node = attr;
					break;
				}

				// Cuts the prefix and colon added by MakeNameSpaces, then any predicate:
				// n:add[@key='x'] gives add.
				string localName = prefix.Length>0 ? xNodePath.Substring(prefix.Length + 1) : xNodePath;
				int predicateStart = localName.IndexOf('[');
				if (predicateStart >= 0)
					localName = localName.Substring(0, predicateStart);

				// A step with a predicate is evaluated below node, so only a child matching it is
				// reused. Without one, the first element with that local name is taken, whatever
				// its namespace.
				XmlNode xChild = predicateStart >= 0 ? node.SelectSingleNode(xNodePath, nsMan) :
					node.ChildNodes.Cast<XmlNode>().FirstOrDefault(child => child.NodeType == XmlNodeType.Element && child.LocalName == localName);

				if (xChild == null)
				{
					xChild = node.AppendChild( outputDoc.CreateElement(node.GetPrefixOfNamespace(ns),localName,ns) );
					var predicate = AttributePredicate.Match(xNodePath);
					if (predicateStart >= 0 && predicate.Success)
						((XmlElement)xChild).SetAttribute(predicate.Groups[1].Value, predicate.Groups[3].Value);
				}

				node = xChild;
			}

			return node;
		}
	}
}
