/*
 * Reads and replaces the screensaver-activators section in the XML of the current configuration.
 * SetDeviceXML parses a posted fragment and checks it with GetActivatorsElement. It then swaps the
 * fragment into the configuration data, rebinds the model, stores it in TempData and answers with
 * the activator list from GetDevices. GetDevicesXML returns the section's raw markup. Each action
 * takes the model from GetCurrentConfigModel and finds the section with the same namespaced XPath.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;
using System.Xml;

namespace Web.Configuration.Controllers
{
    public partial class ActivatorDeviceController : DralevioController
    {
        [HttpPost]
        [ValidateInput(false)]
        public virtual JsonResult SetDeviceXML(string clsid, string xml)
        {

            XmlDocument xDoc = new XmlDocument();
            // Wrapping the fragment in a root element lets it hold several top-level nodes without
            // a parse failure, so GetActivatorsElement can reject them itself. Malformed markup
            // still throws XmlException here.
            xDoc.LoadXml("<root>" + xml + "</root>");

            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            XmlNode newScreensaver = ((ConfigurationData)model.Configuration).GetData();
            XmlNamespaceManager xnm = new XmlNamespaceManager(newScreensaver.OwnerDocument.NameTable);
            xnm.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");

            XmlNode screensaverNode = newScreensaver.SelectSingleNode("//sk:screensaver-activators", xnm);

            XmlElement activatorsElement = GetActivatorsElement(xDoc.DocumentElement);

            if (screensaverNode != null && activatorsElement != null)
            {
                XmlNode parentNode = screensaverNode.ParentNode;
                // The replacement is appended after the parent's other children, so it lands last
                // rather than where the old element was. Setting InnerXml reparses all of the
                // parent's content.
                parentNode.RemoveChild(screensaverNode);
                parentNode.InnerXml += activatorsElement.OuterXml;
            }


            ((ConfigurationData)model.Configuration).SetData(newScreensaver);


            TryUpdateModel<ScopeDataModel<GarmeVanConfiguration>>(model);
            TempData.Remove("CurrentConfigModel");
            TempData["CurrentConfigModel"] = model;

            return this.GetDevices();
        }


        /// <summary>
        /// Returns the single screensaver-activators element under root, in the configuration
        /// namespace or in no namespace, or null. Whitespace and comments are skipped. A second
        /// element, another name or namespace, or any other node such as text gives null, so
        /// "&lt;screensaver-activators/&gt;x" yields null, and so does an empty fragment.
        /// </summary>
        private static XmlElement GetActivatorsElement(XmlElement root)
        {
            XmlElement found = null;
            foreach (XmlNode child in root.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    if (found != null || child.LocalName != "screensaver-activators"
                        || (child.NamespaceURI.Length > 0 && child.NamespaceURI != "urn:schemas-garmevan-com:configuration"))
                    {
                        return null;
                    }
                    found = (XmlElement)child;
                }
                else if (child.NodeType != XmlNodeType.Whitespace && child.NodeType != XmlNodeType.SignificantWhitespace && child.NodeType != XmlNodeType.Comment)
                {
                    return null;
                }
            }
            return found;
        }


        [HttpPost]
        public virtual string GetDevicesXML(string clsid)
        {
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();

            XmlNode newScreensaver = ((ConfigurationData)model.Configuration).GetData();

            XmlNamespaceManager xnm = new XmlNamespaceManager(newScreensaver.OwnerDocument.NameTable);
            xnm.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");
            XmlNode screensaverNode = newScreensaver.SelectSingleNode("//sk:screensaver-activators", xnm);

            return screensaverNode != null ? screensaverNode.OuterXml : string.Empty;
        }


        [HttpPost]
        [ValidateInput(false)]
        public virtual JsonResult GetDevices()
        {
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            return Json(model.Configuration.garmevanconfiguration.screensaveractivators.activator.Values, JsonRequestBehavior.AllowGet);

        }
    }
}
