using Dollar=System.String;

namespace Web.Configuration.Controllers
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_SurfAreaController : SurfAreaController
    {
        public T4MVC_SurfAreaController() : base(T4MVC.Dummy.Instance) { }
        public override System.Web.Mvc.ActionResult ResetDefault()
        {
            T4MVC_ActionResult result = new T4MVC_ActionResult(Area, Name, ActionNames.ResetDefault);
            return result;
        }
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
        public override System.Web.Mvc.ActionResult DialogList(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.DialogList);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult ActionList(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ActionList);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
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
            T4MVC_ActionResult result = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
            return result;
        }
        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml()
        {
            T4MVC_ActionResult result = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
            return result;
        }
    }
}
