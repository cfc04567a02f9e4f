#pragma warning disable 1591

namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode()]
    public class T4MVC_VoIPController : Web.Configuration.Controllers.Dialogs.VoIPController
    {
        public T4MVC_VoIPController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult ZoneDialog(string actionType, int selectedCapIndex, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedCapIndex", selectedCapIndex },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult ZoneAction(string actionType, int selectedCapIndex, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedCapIndex", selectedCapIndex },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult AddressDialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.AddressDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult AddressAction(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.AddressAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult SkypeAddressDialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SkypeAddressDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult SkypeAddressAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SkypeAddressAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex },{ "formCollection", formCollection } } };
        }

        public override System.Web.Mvc.ActionResult LoadZones()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.LoadZones);
        }

        public override System.Web.Mvc.ActionResult UnloadZones()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UnloadZones);
        }

        public override System.Web.Mvc.ActionResult UpdateZoneData()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateZoneData);
        }

        public override System.Web.Mvc.JsonResult VersionNumbers()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.VersionNumbers);
        }

        public override System.Web.Mvc.ActionResult ServiceDialog(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ServiceDialog) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.ActionResult ServiceAction(string actionType, int selectedIndex)
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ServiceAction) { RouteValueDictionary = { { "actionType", actionType },{ "selectedIndex", selectedIndex } } };
        }

        public override System.Web.Mvc.JsonResult ChangeServiceOrder(string serviceOrder)
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.ChangeServiceOrder) { RouteValueDictionary = { { "serviceOrder", serviceOrder } } };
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
