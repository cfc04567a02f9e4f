namespace Web.Configuration.Controllers.Dialogs {
    [System.Diagnostics.DebuggerNonUserCode()]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_BrowserZonesController : Web.Configuration.Controllers.Dialogs.BrowserZonesController {
        public T4MVC_BrowserZonesController() : 
                base(T4MVC.Dummy.Instance) {
        }
        
        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            callInfo.RouteValueDictionary.Add("formCollection", formCollection);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult Load(int selectedIndex) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.Load);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult UrlDialog(string actionType, int selectedIndex, int selectedParentIndex) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.UrlDialog);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            callInfo.RouteValueDictionary.Add("selectedParentIndex", selectedParentIndex);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult UrlAction(string actionType, int selectedIndex, int selectedParentIndex) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.UrlAction);
            callInfo.RouteValueDictionary.Add("actionType", actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", selectedIndex);
            callInfo.RouteValueDictionary.Add("selectedParentIndex", selectedParentIndex);
            return callInfo;
        }
        
        public override System.Web.Mvc.JsonResult SetSkin(string newSkin, int selectedParentIndex) {
            T4MVC_JsonResult callInfo = new T4MVC_JsonResult(this.Area, this.Name, ActionNames.SetSkin);
            callInfo.RouteValueDictionary.Add("newSkin", newSkin);
            callInfo.RouteValueDictionary.Add("selectedParentIndex", selectedParentIndex);
            return callInfo;
        }
        
        public override System.Web.Mvc.JsonResult GetBrowserZones() {
            T4MVC_JsonResult callInfo = new T4MVC_JsonResult(this.Area, this.Name, ActionNames.GetBrowserZones);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", filePath);
            callInfo.RouteValueDictionary.Add("key", key);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", license);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", LicenseType);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult TryUpdateConfig(System.Nullable<int> changeLanguage) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", changeLanguage);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId) {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", TryLoadPageId);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult UpdateConfigFromDialog() {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.UpdateConfigFromDialog);
            return callInfo;
        }
        
        public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml() {
            T4MVC_ActionResult callInfo = new T4MVC_ActionResult(this.Area, this.Name, ActionNames.UpdateConfigFromDialogHtml);
            return callInfo;
        }
    }
}
