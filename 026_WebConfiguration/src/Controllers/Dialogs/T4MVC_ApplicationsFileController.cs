namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCode]
    public class T4MVC_ApplicationsFileController: Web.Configuration.Controllers.Dialogs.ApplicationsFileController
    {
        public T4MVC_ApplicationsFileController() : base(T4MVC.Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult IndirectProgramDialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.IndirectProgramDialog);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult IndirectProgramAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.IndirectProgramAction);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            callInfo.RouteValueDictionary.Add("formCollection", formCollection);
            return callInfo;
        }

        public override System.Web.Mvc.JsonResult ChangeAppOrder(string appOrder)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.ChangeAppOrder);
            callInfo.RouteValueDictionary.Add("appOrder", appOrder);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult RunAsDialog()
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.RunAsDialog);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult ChangeRunAs()
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ChangeRunAs);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", filePath);
            callInfo.RouteValueDictionary.Add("key", key);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", license);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", LicenseType);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", changeLanguage);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", TryLoadPageId);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialog()
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
            return callInfo;
        }

        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml()
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
            return callInfo;
        }

    }

}

#pragma warning restore 1591
