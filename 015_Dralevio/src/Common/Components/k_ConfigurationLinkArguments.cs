using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Specifies a particular configuration.
    /// </summary>
    [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
    public class k_ConfigurationLinkArguments : IXmlSerializable
    {
        /// <summary>
        /// A constant for the value of the name of the default configuration.
        /// </summary>
        public const String DefaultConfigurationName = "Default";
        #region Constructors
        /// <summary>
        /// The parameterless constructor serves XML deserialization and defaults to the default
        /// configuration name; Path stays null.
        /// </summary>
        public k_ConfigurationLinkArguments()
        {
            Name = DefaultConfigurationName;
        }
        public k_ConfigurationLinkArguments(String as_Name, String as_Path)
        {
            Name = as_Name;
            Path = as_Path;
        }
        #endregion
        #region Properties
        public String Name { get; set; }
        public String Path { get; set; }
        #endregion
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Only attributes are read, and unknown attributes are ignored. The reader is advanced
        /// past the element.
        /// </summary>
        public void ReadXml(XmlReader ak_Reader)
        {
            while (ak_Reader.MoveToNextAttribute())
            {
                switch (ak_Reader.Name)
                {
                    case "ConfigurationName":
                        Name = ak_Reader.Value;
                        break;
                    case "ConfigurationPath":
                        Path = ak_Reader.Value;
                        break;
                }
            }
            ak_Reader.MoveToElement();
            ak_Reader.Skip();
        }

        public void WriteXml(XmlWriter ak_Writer)
        {
            // Null properties are omitted rather than written as empty attributes, so a round trip
            // keeps null as null.
            if (Name != null) ak_Writer.WriteAttributeString("ConfigurationName", Name);
            if (Path != null) ak_Writer.WriteAttributeString("ConfigurationPath", Path);
        }

        #endregion
    }
}
