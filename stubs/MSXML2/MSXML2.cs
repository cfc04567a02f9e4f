// Stand-in for Microsoft's COM XML library MSXML2 (not available here): the DOM members that the
// parts call (001 cct900, 018 ConfigEditor, 020 RenmeVan, 025 SiteRemoteDll, 027 SiteCashPlugin),
// each one a thin wrapper over a System.Xml node.
using System;
using System.Collections;
using System.Xml;

namespace MSXML2
{
    public enum DOMNodeType
    {
        NODE_INVALID = 0, NODE_ELEMENT = 1, NODE_ATTRIBUTE = 2, NODE_TEXT = 3, NODE_CDATA_SECTION = 4,
        NODE_ENTITY_REFERENCE = 5, NODE_ENTITY = 6, NODE_PROCESSING_INSTRUCTION = 7, NODE_COMMENT = 8,
        NODE_DOCUMENT = 9, NODE_DOCUMENT_TYPE = 10, NODE_DOCUMENT_FRAGMENT = 11, NODE_NOTATION = 12
    }

    public interface IXMLDOMNode
    {
        string nodeName { get; }
        object nodeValue { get; set; }
        DOMNodeType nodeType { get; }
        IXMLDOMNode parentNode { get; }
        IXMLDOMNodeList childNodes { get; }
        IXMLDOMNode firstChild { get; }
        IXMLDOMNode nextSibling { get; }
        IXMLDOMNamedNodeMap attributes { get; }
        IXMLDOMDocument ownerDocument { get; }
        string namespaceURI { get; }
        object nodeTypedValue { get; set; }
        string text { get; set; }
        string xml { get; }
        IXMLDOMNode appendChild(IXMLDOMNode newChild);
        IXMLDOMNode removeChild(IXMLDOMNode childNode);
        IXMLDOMNode cloneNode(bool deep);
        IXMLDOMNodeList selectNodes(string queryString);
        IXMLDOMNode selectSingleNode(string queryString);
    }

    public interface IXMLDOMElement : IXMLDOMNode
    {
        string tagName { get; }
        object getAttribute(string name);
        void setAttribute(string name, object value);
    }

    public interface IXMLDOMNodeList : IEnumerable
    {
        IXMLDOMNode this[int index] { get; }
        int length { get; }
        IXMLDOMNode nextNode();
        void reset();
    }

    public interface IXMLDOMNamedNodeMap : IEnumerable
    {
        IXMLDOMNode this[int index] { get; }
        int length { get; }
        IXMLDOMNode getNamedItem(string name);
        IXMLDOMNode setNamedItem(IXMLDOMNode newItem);
    }

    public interface IXMLDOMDocument : IXMLDOMNode
    {
        IXMLDOMElement documentElement { get; }
        bool resolveExternals { get; set; }
        IXMLDOMElement createElement(string tagName);
        IXMLDOMNode createNode(object type, string name, string namespaceURI);
        bool load(object xmlSource);
        bool loadXML(string bstrXML);
        void save(object destination);
    }

    /// <summary>A node of any kind; elements and documents have their own classes.</summary>
    public class XMLDOMNode : IXMLDOMNode
    {
        internal readonly XmlNode mk_Node;

        internal XMLDOMNode(XmlNode ak_Node) { mk_Node = ak_Node; }

        internal static XMLDOMNode Wrap(XmlNode ak_Node)
        {
            if (ak_Node == null)
                return null;
            if (ak_Node is Document)
                return ((Document)ak_Node).Owner;
            if (ak_Node is XmlElement)
                return new XMLDOMElement((XmlElement)ak_Node);
            return new XMLDOMNode(ak_Node);
        }

        internal static XmlNode Unwrap(IXMLDOMNode ak_Node)
        {
            return ((XMLDOMNode)ak_Node).mk_Node;
        }

        public string nodeName { get { return mk_Node is XmlDocument ? "#document" : mk_Node.Name; } }
        public object nodeValue
        {
            get { return mk_Node.Value; }
            set { mk_Node.Value = Convert.ToString(value); }
        }
        public DOMNodeType nodeType { get { return (DOMNodeType)(int)mk_Node.NodeType; } }
        public IXMLDOMNode parentNode
        {
            get { return Wrap(mk_Node is XmlAttribute ? null : mk_Node.ParentNode); }
        }
        public IXMLDOMNodeList childNodes { get { return new XMLDOMNodeList(mk_Node.ChildNodes); } }
        public IXMLDOMNode firstChild { get { return Wrap(mk_Node.FirstChild); } }
        public IXMLDOMNode nextSibling { get { return Wrap(mk_Node.NextSibling); } }
        public IXMLDOMNamedNodeMap attributes
        {
            get { return mk_Node.Attributes == null ? null : new XMLDOMNamedNodeMap(mk_Node.Attributes); }
        }
        public IXMLDOMDocument ownerDocument
        {
            get { return (IXMLDOMDocument)Wrap(mk_Node.OwnerDocument); }
        }
        public string namespaceURI { get { return mk_Node.NamespaceURI; } }
        /// <summary>Nodes carry no data type here, so the typed value is the node's text.</summary>
        public object nodeTypedValue
        {
            get { return text; }
            set { text = Convert.ToString(value); }
        }
        public string text
        {
            get { return mk_Node.InnerText; }
            set { mk_Node.InnerText = value; }
        }
        public string xml { get { return mk_Node.OuterXml; } }

        /// <summary>A node of another document is imported first, as MSXML does.</summary>
        public IXMLDOMNode appendChild(IXMLDOMNode newChild)
        {
            XmlNode k_Child = Unwrap(newChild);
            XmlDocument k_Doc = mk_Node as XmlDocument ?? mk_Node.OwnerDocument;
            if (k_Child.OwnerDocument != k_Doc)
                k_Child = k_Doc.ImportNode(k_Child, true);
            return Wrap(mk_Node.AppendChild(k_Child));
        }
        public IXMLDOMNode removeChild(IXMLDOMNode childNode)
        {
            return Wrap(mk_Node.RemoveChild(Unwrap(childNode)));
        }
        public IXMLDOMNode cloneNode(bool deep) { return Wrap(mk_Node.CloneNode(deep)); }
        public IXMLDOMNodeList selectNodes(string queryString)
        {
            return new XMLDOMNodeList(mk_Node.SelectNodes(queryString));
        }
        public IXMLDOMNode selectSingleNode(string queryString)
        {
            return Wrap(mk_Node.SelectSingleNode(queryString));
        }
    }

    public class XMLDOMElement : XMLDOMNode, IXMLDOMElement
    {
        internal XMLDOMElement(XmlElement ak_Element) : base(ak_Element) { }

        XmlElement Element { get { return (XmlElement)mk_Node; } }
        public string tagName { get { return Element.Name; } }
        /// <summary>A missing attribute gives null.</summary>
        public object getAttribute(string name)
        {
            XmlAttribute k_Attr = Element.GetAttributeNode(name);
            return k_Attr == null ? null : k_Attr.Value;
        }
        public void setAttribute(string name, object value)
        {
            Element.SetAttribute(name, Convert.ToString(value));
        }
    }

    public class XMLDOMNodeList : IXMLDOMNodeList
    {
        readonly XmlNodeList mk_List;
        int mi_Next;

        internal XMLDOMNodeList(XmlNodeList ak_List) { mk_List = ak_List; }

        public IXMLDOMNode this[int index] { get { return XMLDOMNode.Wrap(mk_List[index]); } }
        public int length { get { return mk_List.Count; } }
        /// <summary>Gives null after the last node.</summary>
        public IXMLDOMNode nextNode()
        {
            return mi_Next < mk_List.Count ? XMLDOMNode.Wrap(mk_List[mi_Next++]) : null;
        }
        public void reset() { mi_Next = 0; }
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < mk_List.Count; i++)
                yield return XMLDOMNode.Wrap(mk_List[i]);
        }
    }

    public class XMLDOMNamedNodeMap : IXMLDOMNamedNodeMap
    {
        readonly XmlAttributeCollection mk_Map;

        internal XMLDOMNamedNodeMap(XmlAttributeCollection ak_Map) { mk_Map = ak_Map; }

        public IXMLDOMNode this[int index] { get { return XMLDOMNode.Wrap(mk_Map[index]); } }
        public int length { get { return mk_Map.Count; } }
        public IXMLDOMNode getNamedItem(string name) { return XMLDOMNode.Wrap(mk_Map[name]); }
        public IXMLDOMNode setNamedItem(IXMLDOMNode newItem)
        {
            return XMLDOMNode.Wrap(mk_Map.SetNamedItem(XMLDOMNode.Unwrap(newItem)));
        }
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < mk_Map.Count; i++)
                yield return XMLDOMNode.Wrap(mk_Map[i]);
        }
    }

    /// <summary>The System.Xml document behind a DOMDocument, pointing back at it.</summary>
    internal class Document : XmlDocument
    {
        internal DOMDocument Owner;
    }

    /// <summary>
    /// An XML document. DOMDocumentClass and DOMDocument30Class are the same document under the
    /// names the callers create.
    /// </summary>
    public class DOMDocument : XMLDOMNode, IXMLDOMDocument
    {
        public DOMDocument() : base(new Document())
        {
            Doc.Owner = this;
        }

        Document Doc { get { return (Document)mk_Node; } }

        public IXMLDOMElement documentElement { get { return (IXMLDOMElement)Wrap(Doc.DocumentElement); } }
        public bool resolveExternals
        {
            get { return mb_ResolveExternals; }
            set { mb_ResolveExternals = value; Doc.XmlResolver = value ? new XmlUrlResolver() : null; }
        }
        bool mb_ResolveExternals = true;

        public IXMLDOMElement createElement(string tagName)
        {
            return (IXMLDOMElement)Wrap(Doc.CreateElement(tagName));
        }

        /// <summary>
        /// type is a DOMNodeType; an attribute without a prefix is in no namespace, as XML has it.
        /// </summary>
        public IXMLDOMNode createNode(object type, string name, string namespaceURI)
        {
            string ns = namespaceURI ?? "";
            switch ((DOMNodeType)Convert.ToInt32(type))
            {
                case DOMNodeType.NODE_ELEMENT:
                    return Wrap(Doc.CreateElement(name, ns));
                case DOMNodeType.NODE_ATTRIBUTE:
                    return Wrap(name.IndexOf(':') < 0 ? Doc.CreateAttribute(name) : Doc.CreateAttribute(name, ns));
                case DOMNodeType.NODE_TEXT:
                    return Wrap(Doc.CreateTextNode(""));
                case DOMNodeType.NODE_CDATA_SECTION:
                    return Wrap(Doc.CreateCDataSection(""));
                case DOMNodeType.NODE_COMMENT:
                    return Wrap(Doc.CreateComment(""));
                default:
                    // MSXML's createNode also makes processing instructions, entity references and
                    // document fragments; this stub throws for them.
                    throw new NotSupportedException("createNode " + type);
            }
        }

        /// <summary>Loads a file or URL; false when it can't be read or parsed.</summary>
        public bool load(object xmlSource)
        {
            try
            {
                // Always reads synchronously. An MSXML document's async property defaults to true,
                // so there load can return before the document is read.
                Doc.Load(Convert.ToString(xmlSource));
                return true;
            }
            catch (Exception e) when (e is XmlException || e is System.IO.IOException || e is UnauthorizedAccessException || e is System.Net.WebException)
            {
                // A failed load leaves parseError as it was, while MSXML's load sets parseError
                // the same way loadXML does.
                return false;
            }
        }

        /// <summary>The last loadXML's parse error; its code is 0 after a good parse.</summary>
        public IXMLDOMParseError parseError { get { return mk_ParseError; } }
        XMLDOMParseError mk_ParseError = new XMLDOMParseError();

        /// <summary>Parses the text; false on a parse error, as MSXML does.</summary>
        public bool loadXML(string bstrXML)
        {
            mk_ParseError = new XMLDOMParseError();
            try
            {
                Doc.LoadXml(bstrXML);
                return true;
            }
            catch (XmlException e)
            {
                // This holds the .NET exception's HResult, not the parse error code MSXML reports
                // for the fault.
                mk_ParseError.errorCode = e.HResult;
                return false;
            }
        }

        public void save(object destination) { Doc.Save(Convert.ToString(destination)); }
    }

    public interface IXMLDOMParseError
    {
        int errorCode { get; }
    }

    class XMLDOMParseError : IXMLDOMParseError
    {
        public int errorCode { get; internal set; }
    }

    public class DOMDocumentClass : DOMDocument { }

    public class DOMDocument30Class : DOMDocument { }
}
