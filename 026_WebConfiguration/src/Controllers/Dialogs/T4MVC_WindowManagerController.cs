#pragma warning disable 1591

namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode()]
    public class T4MVC_WindowManagerController : Web.Configuration.Controllers.Dialogs.WindowManagerController
    {
        public T4MVC_WindowManagerController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult UpdateDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateDialog);
        }

        public override System.Web.Mvc.ActionResult Dialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
        }

        public override System.Web.Mvc.ActionResult ItemDialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ItemDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult ItemAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ItemAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex },{ "formCollection", formCollection } } };
        }

        public override System.Web.Mvc.ActionResult SubwindowDialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SubwindowDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult SubwindowAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SubwindowAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex },{ "formCollection", formCollection } } };
        }

        public override System.Web.Mvc.ActionResult LanguageAction(string actionType, int languageId)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.LanguageAction) { RouteValueDictionary = { { "actionType", actionType },{ "languageId", languageId } } };
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromWindowManager()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromWindowManager);
        }

        public override System.Web.Mvc.JsonResult UpdateBlockCritical(bool enabled)
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.UpdateBlockCritical) { RouteValueDictionary = { { "enabled", enabled } } };
        }

        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig) { RouteValueDictionary = { { "filePath", filePath },{ "key", key } } };
        }

        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig) { RouteValueDictionary = { { "license", license } } };
        }

        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense) { RouteValueDictionary = { { "LicenseType", LicenseType } } };
        }

        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig) { RouteValueDictionary = { { "changeLanguage", changeLanguage } } };
        }

        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig) { RouteValueDictionary = { { "currentPageId", currentPageId },{ "TryLoadPageId", TryLoadPageId } } };
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
        }

    }
}

#pragma warning restore 1591
