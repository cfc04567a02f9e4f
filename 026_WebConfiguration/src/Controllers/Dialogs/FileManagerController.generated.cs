namespace Web.Configuration.Controllers.Dialogs {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class T4MVC_FileManagerController : Web.Configuration.Controllers.Dialogs.FileManagerController {
        public T4MVC_FileManagerController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection) {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action) { RouteValueDictionary = { { "actionType", actionType }, { "selectedIndex", selectedIndex }, { "formCollection", formCollection } } };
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
