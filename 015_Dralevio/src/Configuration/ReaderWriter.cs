using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Dralevio.Configuration.ReaderWriter
{
    public interface IConfigurationElementReader
    {
        void Open();
        /// <summary>
        /// The element at the path (see k_Configuration), or null.
        /// </summary>
        XmlElement ReadElement(String as_Path);
    }

    public interface IConfigurationElementWriter
    {
        void Write(IEnumerable<KeyValuePair<String, XmlElement>> ak_Elements);
    }

    /// <summary>
    /// Reads the elements of an XML document that is already loaded.
    /// </summary>
    public class k_XmlElementReader : IConfigurationElementReader
    {
        protected XmlDocument mk_Document;

        public k_XmlElementReader(XmlDocument ak_Document)
        {
            mk_Document = ak_Document;
        }

        public virtual void Open()
        {
        }

        public XmlElement ReadElement(String as_Path)
        {
            return mk_Document == null ? null : k_ConfigurationSource.SelectElement(mk_Document, as_Path, false);
        }
    }

    /// <summary>
    /// Reads the elements of the XML document at a file path or URI, loaded on Open.
    /// </summary>
    public class k_XmlUriConfigurationReader : k_XmlElementReader
    {
        private readonly String ms_Uri;

        public k_XmlUriConfigurationReader(String as_Uri) : base(null)
        {
            ms_Uri = as_Uri;
        }

        public override void Open()
        {
            var lk_Document = new XmlDocument();
            lk_Document.XmlResolver = null;
            lk_Document.Load(ms_Uri);
            mk_Document = lk_Document;
        }
    }

    /// <summary>
    /// Writes elements into an XML file, keeping the rest of its content.
    /// </summary>
    public class k_XmlFileConfigurationWriter : IConfigurationElementWriter
    {
        private readonly String ms_FilePath;

        public k_XmlFileConfigurationWriter(String as_FilePath)
        {
            ms_FilePath = as_FilePath;
        }

        public void Write(IEnumerable<KeyValuePair<String, XmlElement>> ak_Elements)
        {
            var lk_Document = new XmlDocument();
            lk_Document.XmlResolver = null;
            if (File.Exists(ms_FilePath))
                lk_Document.Load(ms_FilePath);
            k_ConfigurationSource.ReplaceElements(lk_Document, ak_Elements);
            lk_Document.Save(ms_FilePath);
        }
    }
}
