using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Mvc;

namespace Web.Configuration.Controllers.Dialogs
{
    public partial class VoIPController
    {
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "VoIP";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public VoIPController() { }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected VoIPController(T4MVC.Dummy d) { }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result) {
            IT4MVCActionResult callInfo = result.GetT4MVCResult();
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult ZoneDialog() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneDialog);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult ZoneAction() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneAction);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult AddressDialog() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.AddressDialog);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult AddressAction() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.AddressAction);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SkypeAddressDialog() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SkypeAddressDialog);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SkypeAddressAction() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SkypeAddressAction);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult ServiceDialog() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ServiceDialog);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult ServiceAction() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ServiceAction);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public JsonResult ChangeServiceOrder() {
            return new T4MVC_JsonResult(Area, Name, ActionNames.ChangeServiceOrder);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig() {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public VoIPController Actions { get { return MVC.VoIP; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames { get { return s_actions; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views { get { return s_views; } }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass {
            public readonly string ZoneDialog = "ZoneDialog";
            public readonly string ZoneAction = "ZoneAction";
            public readonly string AddressDialog = "AddressDialog";
            public readonly string AddressAction = "AddressAction";
            public readonly string SkypeAddressDialog = "SkypeAddressDialog";
            public readonly string SkypeAddressAction = "SkypeAddressAction";
            public readonly string LoadZones = "LoadZones";
            public readonly string UnloadZones = "UnloadZones";
            public readonly string UpdateZoneData = "UpdateZoneData";
            public readonly string VersionNumbers = "VersionNumbers";
            public readonly string ServiceDialog = "ServiceDialog";
            public readonly string ServiceAction = "ServiceAction";
            public readonly string ChangeServiceOrder = "ChangeServiceOrder";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames {
        }
    }
}
