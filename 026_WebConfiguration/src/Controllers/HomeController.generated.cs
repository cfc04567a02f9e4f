namespace Web.Configuration.Controllers {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class T4MVC_HomeController : Web.Configuration.Controllers.HomeController {
        public T4MVC_HomeController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Index() {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Index);
            return callInfo;
        }

        public override System.Web.Mvc.JsonResult GetUpdateVersion() {
            T4MVC_JsonResult callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetUpdateVersion);
            return callInfo;
        }

        public override System.Web.Mvc.JsonResult LoadConfiguration(byte[] xml) {
            return new T4MVC_JsonResult(Area, Name, ActionNames.LoadConfiguration) { RouteValueDictionary = { { "xml", xml } } };
        }

        public override System.Web.Mvc.ActionResult Index(RenmeVan.ScopeDataModel<RenmeVan.Data.GarmeVanConfiguration.GarmeVanConfiguration> model) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Index) { RouteValueDictionary = { { "model", model } } };
        }

        public override System.Web.Mvc.ActionResult GetContent(string currentPageId, string TryLoadPageId) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.GetContent) { RouteValueDictionary = { { "currentPageId", currentPageId }, { "TryLoadPageId", TryLoadPageId } } };
        }

        public override System.Web.Mvc.ActionResult GetPartialView(string viewId) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.GetPartialView) { RouteValueDictionary = { { "viewId", viewId } } };
        }

        public override System.Web.Mvc.JsonResult GetPageConfig() {
            T4MVC_JsonResult callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetPageConfig);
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
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml() {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
            return callInfo;
        }
    }
}
