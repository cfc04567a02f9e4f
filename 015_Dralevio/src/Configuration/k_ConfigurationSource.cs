using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dralevio.Configuration.ReaderWriter;

namespace Dralevio.Configuration
{
    /// <summary>
    /// Reads configuration elements from its readers, the one of highest priority first, and
    /// writes them through its writer.
    /// </summary>
    public class k_ConfigurationSource
    {
        private class k_ReaderEntry
        {
            public IConfigurationElementReader mk_Reader;
            public Boolean mb_Required;
            public Int32 mi_Priority;
            public Boolean mb_Open;
        }

        private readonly List<k_ReaderEntry> mk_Readers = new List<k_ReaderEntry>();
        private IConfigurationElementWriter mk_Writer;

        public void AddReader(IConfigurationElementReader ak_Reader, Boolean ab_Required)
        {
            AddReader(ak_Reader, ab_Required, 0);
        }

        public void AddReader(IConfigurationElementReader ak_Reader, Boolean ab_Required, Int32 ai_Priority)
        {
            mk_Readers.Add(new k_ReaderEntry { mk_Reader = ak_Reader, mb_Required = ab_Required, mi_Priority = ai_Priority });
        }

        public void SetWriter(IConfigurationElementWriter ak_Writer)
        {
            mk_Writer = ak_Writer;
        }

        /// <summary>
        /// Opens the readers; a reader that is not required and fails to open is left out.
        /// </summary>
        public virtual void Open()
        {
            foreach (k_ReaderEntry lk_Entry in mk_Readers)
            {
                try
                {
                    lk_Entry.mk_Reader.Open();
                    lk_Entry.mb_Open = true;
                }
                catch
                {
                    lk_Entry.mb_Open = false;
                    if (lk_Entry.mb_Required)
                        throw;
                }
            }
        }

        public virtual XmlElement ReadElement(String as_Path)
        {
            foreach (k_ReaderEntry lk_Entry in mk_Readers.Where(ak_Entry => ak_Entry.mb_Open).OrderByDescending(ak_Entry => ak_Entry.mi_Priority))
            {
                XmlElement lk_Element = lk_Entry.mk_Reader.ReadElement(as_Path);
                if (lk_Element != null)
                    return lk_Element;
            }
            return null;
        }

        public virtual void Write(IEnumerable<KeyValuePair<String, XmlElement>> ak_Elements)
        {
            if (mk_Writer == null)
                throw new InvalidOperationException("The configuration source has no writer.");
            mk_Writer.Write(ak_Elements);
        }

        /// <summary>
        /// The element at the path below the document, or null; with ab_Create the missing
        /// elements of the path are added.
        /// </summary>
        public static XmlElement SelectElement(XmlDocument ak_Document, String as_Path, Boolean ab_Create)
        {
            XmlNode lk_Node = ak_Document;
            foreach (String ls_Name in as_Path.Split('/'))
            {
                XmlElement lk_Child = lk_Node.ChildNodes.OfType<XmlElement>().FirstOrDefault(ak_Element => ak_Element.LocalName == ls_Name);
                if (lk_Child == null)
                {
                    if (!ab_Create)
                        return null;
                    lk_Child = (XmlElement)lk_Node.AppendChild(ak_Document.CreateElement(ls_Name, lk_Node.NamespaceURI));
                }
                lk_Node = lk_Child;
            }
            return (XmlElement)lk_Node;
        }

        /// <summary>
        /// Puts the elements into the document at their paths, each in place of the one there.
        /// </summary>
        public static void ReplaceElements(XmlDocument ak_Document, IEnumerable<KeyValuePair<String, XmlElement>> ak_Elements)
        {
            foreach (KeyValuePair<String, XmlElement> lk_Element in ak_Elements)
            {
                XmlElement lk_Old = SelectElement(ak_Document, lk_Element.Key, true);
                lk_Old.ParentNode.ReplaceChild(ak_Document.ImportNode(lk_Element.Value, true), lk_Old);
            }
        }
    }
}
