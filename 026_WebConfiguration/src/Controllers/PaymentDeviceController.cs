using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Dralevio.Common;
using RenmeVan;
using System.Configuration;
using RenmeVan.Data.GarmeVanConfiguration;
using System.Xml.XPath;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Web.Configuration.Controllers
{
    public class PaymentDeviceController : DralevioController
    {
        
        #region Pude
        
        [HttpPost]
        [ValidateInput(false)]
        public virtual JsonResult SetDeviceXML(string clsid, string xml)
        {
            XmlDocument finalxml = new XmlDocument();
            finalxml.LoadXml(String.Format("<root>{0}</root>", xml));

            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
            // The model adds the SiteCash plug-in (with its defaults) when it is first asked for;
            // a new device goes into its element.
            SiteCashPluginData sitecash = model.Configuration.garmevanconfiguration.sitecash;

            XmlNode configXml = model.Configuration.GetData();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(configXml.OwnerDocument.NameTable);
            nsmgr.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");

            XmlNode deviceXml = FindDeviceData(configXml, nsmgr, clsid);
            if (deviceXml != null)
            {
                XmlNode root = deviceXml.ParentNode;
                root.RemoveChild(deviceXml);
                root.InnerXml += xml;
            }
            else
            {
                XmlNode root2 = configXml.SelectSingleNode("//sk:plugin[@clsid='476d1841-6b58-424f-a9e5-f024f0384ab1']", nsmgr);
                root2.InnerXml += xml;
            }

            model.Configuration.SetData(configXml);

            TryUpdateModel(model);
            TempData.Remove("CurrentConfigModel");
            TempData["CurrentConfigModel"] = model;
            return Json(null);
        }

        /// <summary>
        /// Gets the device XML.
        /// </summary>
        /// <param name="clsid">The clsid.</param>
        [HttpGet]
        public virtual string GetDeviceXML(string clsid)
        {
            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            XmlNode configXml = model.Configuration.GetData();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(configXml.OwnerDocument.NameTable);
            nsmgr.AddNamespace("sk", "urn:schemas-garmevan-com:configuration");

            XmlNode deviceXml = FindDeviceData(configXml, nsmgr, clsid);
            if (deviceXml != null)
            {
                return deviceXml.OuterXml;
            }

            return String.Empty;
        }

        private static XmlNode FindDeviceData(XmlNode configXml, XmlNamespaceManager nsmgr, string clsid)
        {
            string wanted = clsid ?? String.Empty;
            foreach (XmlNode node in configXml.SelectNodes("//sk:device-data[@clsid]", nsmgr))
            {
                XmlAttribute attr = node.Attributes["clsid"];
                if (attr != null && attr.Value == wanted)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the devices.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public virtual JsonResult GetDevices()
        {
            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
            // MVC's serializer doesn't know Json.NET's objects: it gets their values as dictionaries.
            return Json(new JavaScriptSerializer().DeserializeObject(JsonConvert.SerializeObject(model.Configuration.garmevanconfiguration.sitecash.devicedata)), JsonRequestBehavior.DenyGet);
        }

        [HttpGet]
        [ValidateInput(false)]
        public virtual JsonResult GetActiveDevices() {
            var myList = new List<string>();

            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            foreach (JObject device in model.Configuration.garmevanconfiguration.sitecash.devicedata.Values)
            {
                // The attribute's text (JValue.ToString() of Json.NET 9 has no quotes).
                if ((string)device["@enabled"] == "true") {
                    myList.Add(device["@clsid"].ToString().Replace("\"",""));
                }
            }

            return Json(myList, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "PaymentDevice";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public PaymentDeviceController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected PaymentDeviceController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            IT4MVCActionResult callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public JsonResult SetDeviceXML()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.SetDeviceXML);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public PaymentDeviceController Actions
        {
            get { return MVC.PaymentDevice; }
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
            public readonly string SetDeviceXML = "SetDeviceXML";
            public readonly string GetDevices = "GetDevices";
            public readonly string GetActiveDevices = "GetActiveDevices";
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

        #endregion

    }
}
