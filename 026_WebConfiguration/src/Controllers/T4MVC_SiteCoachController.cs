namespace Web.Configuration.Controllers {
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_SiteCoachController : Web.Configuration.Controllers.SiteCoachController {
        public T4MVC_SiteCoachController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult EditUpdateUrl() {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.EditUpdateUrl);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateUrl() {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateUrl);
            return callInfo;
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
