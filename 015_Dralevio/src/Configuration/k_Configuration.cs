using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Dralevio.Configuration
{
    /// <summary>
    /// Marks a class whose objects are configuration elements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigurationElementAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that is part of a configuration element.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ConfigurationPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that holds a list of elements with the given item name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ConfigurationListAttribute : Attribute
    {
        public ConfigurationListAttribute(String as_ItemName)
        {
            ItemName = as_ItemName;
        }

        public String ItemName { get; private set; }
    }

    /// <summary>
    /// Declares that the element at Path is read into the type named by TypeName.
    /// </summary>
    public struct r_ElementArguments
    {
        [XmlAttribute("Path")]
        public String ms_Path;
        [XmlAttribute("Type")]
        public String ms_TypeName;
    }

    /// <summary>
    /// Typed elements read from a configuration source. A path names the elements from the
    /// document's root down, separated by '/' (e.g. "configuration/Mail"); each element is read
    /// with XmlSerializer into its declared type, whatever the element's own name and namespace.
    /// </summary>
    public class k_Configuration
    {
        private readonly Dictionary<String, Type> mk_Declarations = new Dictionary<String, Type>();
        private readonly Dictionary<String, Object> mk_Elements = new Dictionary<String, Object>();

        public k_ConfigurationSource Source { get; set; }

        public void AddElementDeclaration(String as_Path, Type ak_Type)
        {
            lock (mk_Elements)
                mk_Declarations[as_Path] = ak_Type;
        }

        /// <summary>
        /// Opens the source and reads every declared element; a missing element reads as null.
        /// </summary>
        public void Read()
        {
            Source.Open();
            lock (mk_Elements)
            {
                mk_Elements.Clear();
                foreach (KeyValuePair<String, Type> lk_Declaration in mk_Declarations)
                    mk_Elements[lk_Declaration.Key] = ReadElement(lk_Declaration.Key, lk_Declaration.Value);
            }
        }

        public void Reload()
        {
            Read();
        }

        /// <summary>
        /// The element at the path, read now if the path was not declared before.
        /// </summary>
        public TElement GetElement<TElement>(String as_Path) where TElement : class
        {
            lock (mk_Elements)
            {
                Object lk_Element;
                if (!mk_Declarations.ContainsKey(as_Path))
                {
                    mk_Declarations[as_Path] = typeof(TElement);
                    mk_Elements[as_Path] = ReadElement(as_Path, typeof(TElement));
                }
                mk_Elements.TryGetValue(as_Path, out lk_Element);
                return lk_Element as TElement;
            }
        }

        /// <summary>
        /// Writes every element that was read, with the changes made to it, through the source.
        /// </summary>
        public void Write()
        {
            var lk_Written = new List<KeyValuePair<String, XmlElement>>();
            var lk_Namespaces = new XmlSerializerNamespaces();
            lk_Namespaces.Add("", "");
            lock (mk_Elements)
            {
                foreach (KeyValuePair<String, Object> lk_Element in mk_Elements)
                {
                    if (lk_Element.Value == null)
                        continue;
                    String[] lk_Names = lk_Element.Key.Split('/');
                    var lk_Serializer = new XmlSerializer(mk_Declarations[lk_Element.Key], new XmlRootAttribute(lk_Names[lk_Names.Length - 1]));
                    var lk_Document = new XmlDocument();
                    using (XmlWriter lk_Writer = lk_Document.CreateNavigator().AppendChild())
                        lk_Serializer.Serialize(lk_Writer, lk_Element.Value, lk_Namespaces);
                    lk_Written.Add(new KeyValuePair<String, XmlElement>(lk_Element.Key, lk_Document.DocumentElement));
                }
            }
            Source.Write(lk_Written);
        }

        private Object ReadElement(String as_Path, Type ak_Type)
        {
            XmlElement lk_Element = Source.ReadElement(as_Path);
            if (lk_Element == null)
                return null;
            var lk_Serializer = new XmlSerializer(ak_Type, new XmlRootAttribute(lk_Element.LocalName) { Namespace = lk_Element.NamespaceURI });
            using (var lk_Reader = new XmlNodeReader(lk_Element))
                return lk_Serializer.Deserialize(lk_Reader);
        }
    }
}
