#pragma warning disable 1591

namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode()]
    public class T4MVC_VideomailController : Web.Configuration.Controllers.Dialogs.VideomailController
    {
        public T4MVC_VideomailController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.JsonResult Reset()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.Reset);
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
