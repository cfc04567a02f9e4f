namespace Web.Configuration.Controllers.Dialogs
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml;

    using RenmeVan;
    using RenmeVan.Data.GarmeVanConfiguration;
    using System.Web.Mvc;

    public class ScreenSaverController : DralevioController
    {
        [ValidateInput(false)]
        [HttpPost]
        public virtual JsonResult SetScreenSaverXML(string xml, int monitor)
        {
            var universalScreenSaver = new XmlDocument();
            universalScreenSaver.XmlResolver = null;
                             
            universalScreenSaver.LoadXml(string.Format("<root>{0}</root>", xml));

            var currentConfigModel = this.GetCurrentConfigModel();
            var configxml = currentConfigModel.Configuration.GetData();
            var nsmgr = new XmlNamespaceManager(configxml.OwnerDocument.NameTable);
            nsmgr.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");
                        
            XmlNode nodeScreenSaver = null;
            if (monitor == 1)
            {
                nodeScreenSaver = configxml.SelectSingleNode("//sk:screensaver", nsmgr);
            }
            else
            {
                nodeScreenSaver = configxml.SelectSingleNode("//sk:multimonitor", nsmgr);
            }

            // remove screensaver to write back the new one
            if (nodeScreenSaver != null && IsSingleSection(universalScreenSaver, nodeScreenSaver))
            {
                XmlNode p = nodeScreenSaver.ParentNode;

                // remove existing screensaver node
                p.RemoveChild(nodeScreenSaver);

                // write back new xml data
                p.InnerXml += xml;
            }

            currentConfigModel.Configuration.SetData(configxml);

            // store data in session!
            this.TryUpdateModel(currentConfigModel);

            // remove the stored config model to insert new current config
            TempData.Remove("CurrentConfigModel");
            TempData["CurrentConfigModel"] = currentConfigModel;
            
            // done, js/mootools - no response
            return this.Json(null);
        }

        private static bool IsSingleSection(XmlDocument fragment, XmlNode section)
        {
            XmlElement found = null;
            foreach (XmlNode child in fragment.DocumentElement.ChildNodes)
            {
                switch (child.NodeType)
                {
                    case XmlNodeType.Element:
                        if (found != null)
                        {
                            return false;
                        }

                        found = (XmlElement)child;
                        break;
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.Comment:
                        break;
                    default:
                        return false;
                }
            }

            return found != null
                && found.LocalName == section.LocalName
                && (found.NamespaceURI.Length == 0 || found.NamespaceURI == section.NamespaceURI);
        }

        [HttpGet]
        public virtual string GetScreenSaverXML(int monitor)
        {
            var currentConfigModel = this.GetCurrentConfigModel();
            var configxml = currentConfigModel.Configuration.GetData();

            var nsmgr = new XmlNamespaceManager(configxml.OwnerDocument.NameTable);
            nsmgr.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");
            
            XmlNode nodeScreenSaver = null;

            // 1 equals the screensaver value I the list on SetupWizard0.js
            // we're only working with the first monitor
            if (monitor == 1)
            {
                nodeScreenSaver = configxml.SelectSingleNode("//sk:screensaver", nsmgr);
            }

            // 3 equals the multiscreensaver value I the list on SetupWizard0.js
            else
            {
                nodeScreenSaver = configxml.SelectSingleNode("//sk:multimonitor", nsmgr);
            }

            if (nodeScreenSaver != null)
            {
                return nodeScreenSaver.OuterXml;
            }
            else
            {
                return string.Empty;
            }
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "ScreenSaver";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ScreenSaverController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected ScreenSaverController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            var callInfo = result.GetT4MVCResult();
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public JsonResult SetScreenSaverXML()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.SetScreenSaverXML);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ScreenSaverController Actions
        {
            get { return MVC.ScreenSaver; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views
        {
            get { return s_views; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();

        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string SetScreenSaverXML = "SetScreenSaverXML";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames
        {
        }

        #endregion T4MVC
    }
}
