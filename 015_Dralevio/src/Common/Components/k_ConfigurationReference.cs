/*
 * Holds either inline arguments or a reference to a named configuration, read from one XML
 * element, and resolves the reference lazily. ReadXml decides which form applies. Without a
 * ConfigurationName attribute, the element itself is deserialized as TArguments. With one, only
 * the name and path are kept, and GetArguments later fetches the element through a service locator
 * and caches it in the arguments field.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dralevio.Common.Components
{
    [XmlRoot("Arguments", Namespace = k_Constants.ConfigurationNamespace)]
    public class k_ConfigurationReference<TArguments> : IXmlSerializable
        where TArguments : class
    {
        #region Variables

        private TArguments mk_Arguments;
        private String ms_ConfigurationName;
        private String ms_ConfigurationPath;

        #endregion
        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader ak_Reader)
        {
            // GetAttribute does not move the reader, so the serializer below still starts at this
            // element.
            ms_ConfigurationName = ak_Reader.GetAttribute("ConfigurationName");
            if (String.IsNullOrEmpty(ms_ConfigurationName))
            {
                XmlSerializer lk_Serializer = new XmlSerializer(typeof(TArguments));
                mk_Arguments = (TArguments)lk_Serializer.Deserialize(ak_Reader);
            }
            else
            {
                ms_ConfigurationPath = ak_Reader.GetAttribute("ConfigurationPath");
                // Skip moves past the whole element, children included, because only its
                // attributes are used in this form.
                ak_Reader.Skip();
            }
        }

        public void WriteXml(XmlWriter ak_Writer)
        {
        }

        #endregion
        #region Methods
        public TArguments GetArguments(IServiceLocator ak_SvLocator)
        {
            // Inline arguments take precedence; the lookup result is cached, so later calls reuse
            // it unless the lookup returned null.
            if (mk_Arguments == null)
            {
                mk_Arguments = ak_SvLocator.GetConfigurationElement<TArguments>(ms_ConfigurationName, 
                    ms_ConfigurationPath);
            }
            return mk_Arguments;
        }
        #endregion
    }
}
