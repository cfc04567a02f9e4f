namespace Web.Configuration.Controllers {
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_SiteRemoteController : Web.Configuration.Controllers.SiteRemoteController {
        public T4MVC_SiteRemoteController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.JsonResult GetSRStatus() {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetSRStatus);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult HeatmapDialog(string actionType, int selectedIndex) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.HeatmapDialog) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult HeatmapAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.HeatmapAction) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex }, { "formCollection", formCollection } } };
        }

        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig) { RouteValueDictionary = { { "filePath", filePath }, { "key", key } } };
        }

        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig) { RouteValueDictionary = { { "license", license } } };
        }

        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense) { RouteValueDictionary = { { "LicenseType", LicenseType } } };
        }

        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig) { RouteValueDictionary = { { "changeLanguage", changeLanguage } } };
        }

        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig) { RouteValueDictionary = { { "currentPageId", currentPageId }, { "TryLoadPageId", TryLoadPageId } } };
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialog() {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml() {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
            return callInfo;
        }
    }
}
