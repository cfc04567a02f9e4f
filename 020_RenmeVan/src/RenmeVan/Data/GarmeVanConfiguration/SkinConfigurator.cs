using System.ComponentModel.DataAnnotations;
using System.Xml;
using Dralevio.Client.Configuration.GarmeVan;
using System.Web.Mvc;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SkinConfigurator
    {        
        public GarmeVanConfig GarmeVanConfig { get; set; }

        public CustomConfigObject SkinConfig { get; set; }

        public BrowserSkinInfo.LanguageOption[] Languages { get; set; }

        public bool LanguageSelectable { get; set; }

        /// <summary>
        /// AllowHtml lets MVC model binding accept XML markup for this property.
        /// </summary>
        [AllowHtml]
        public string RawXml
        {
            get
            {
                return this.SkinConfig.ToXmlNode("config", new XmlDocument()).OuterXml;
            }
            set
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(value);
                    SkinConfig.ImportFromXml(doc.DocumentElement);
                }
                catch
                {}
            }
        }
    }
}
