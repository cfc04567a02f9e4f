// Stand-in for Microsoft's XML diff library (Microsoft.XmlDiffPatch), which no registry serves:
// the members 020's ConfigurationData calls. Compare tells whether two nodes are equal under the
// options; it writes no diffgram (its one caller discards it).
using System;
using System.Linq;
using System.Xml;

namespace Microsoft.XmlDiffPatch
{
    [Flags]
    public enum XmlDiffOptions
    {
        None = 0,
        IgnoreChildOrder = 1,
        IgnoreComments = 2,
        IgnoreWhitespace = 4
    }

    public class XmlDiff
    {
        private readonly XmlDiffOptions me_Options;

        public XmlDiff(XmlDiffOptions options)
        {
            me_Options = options;
        }

        public bool Compare(XmlNode sourceNode, XmlNode changedNode, XmlWriter diffgramWriter)
        {
            return Canonical(sourceNode) == Canonical(changedNode);
        }

        private string Canonical(XmlNode ak_Node)
        {
            if (ak_Node == null)
                return string.Empty;
            // A processing instruction falls through to the element case, so its data is never
            // compared. The library compares instructions unless told to ignore them.
            switch (ak_Node.NodeType)
            {
                case XmlNodeType.Comment:
                    return (me_Options & XmlDiffOptions.IgnoreComments) != 0 ? null : "<!--" + ak_Node.Value + "-->";
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                    return (me_Options & XmlDiffOptions.IgnoreWhitespace) != 0 ? null : ak_Node.Value;
                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                    return (me_Options & XmlDiffOptions.IgnoreWhitespace) != 0 ? ak_Node.Value.Trim() : ak_Node.Value;
            }
            var lk_Attributes = ak_Node.Attributes == null ? new string[0]
                : ak_Node.Attributes.Cast<XmlAttribute>().Select(a => "{" + a.NamespaceURI + "}" + a.LocalName + "=" + a.Value).OrderBy(s => s, StringComparer.Ordinal).ToArray();
            var lk_Children = ak_Node.ChildNodes.Cast<XmlNode>().Select(Canonical).Where(s => s != null).ToArray();
            if ((me_Options & XmlDiffOptions.IgnoreChildOrder) != 0)
                lk_Children = lk_Children.OrderBy(s => s, StringComparer.Ordinal).ToArray();
            return "<{" + ak_Node.NamespaceURI + "}" + ak_Node.LocalName + " " + string.Join(" ", lk_Attributes) + ">" + string.Concat(lk_Children) + "</>";
        }
    }
}
