using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Mvc;

namespace Web.Configuration.Controllers
{
    public partial class SiteRemoteController
    {
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "SiteRemote";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public SiteRemoteController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected SiteRemoteController(T4MVC.Dummy d)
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
        public ActionResult HeatmapDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.HeatmapDialog);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult HeatmapAction()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.HeatmapAction);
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
        public SiteRemoteController Actions { get { return MVC.SiteRemote; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames { get { return s_actions; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views { get { return s_views; } }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string GetSRStatus = "GetSRStatus";
            public readonly string HeatmapDialog = "HeatmapDialog";
            public readonly string HeatmapAction = "HeatmapAction";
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
    }
}
