using Dollar=System.String;

namespace Web.Configuration.Controllers
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_SystemController : SystemController
    {
        public T4MVC_SystemController() : base(T4MVC.Dummy.Instance) { }
        public override System.Web.Mvc.JsonResult GetFormatData()
        {
            T4MVC_JsonResult result = new T4MVC_JsonResult(Area, Name, ActionNames.GetFormatData);
            return result;
        }
        public override System.Web.Mvc.JsonResult SetFormatData(bool isNew, string currency, int digits, int placement, int locale, string decimalseperator, string currencygroupseperator, string currencyseperator, string currencygroupsize, string listsep)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetFormatData);
            callInfo.RouteValueDictionary.Add("isNew", isNew);
            callInfo.RouteValueDictionary.Add("currency", currency);
            callInfo.RouteValueDictionary.Add("digits", digits);
            callInfo.RouteValueDictionary.Add("placement", placement);
            callInfo.RouteValueDictionary.Add("locale", locale);
            callInfo.RouteValueDictionary.Add("decimalseperator", decimalseperator);
            callInfo.RouteValueDictionary.Add("currencygroupseperator", currencygroupseperator);
            callInfo.RouteValueDictionary.Add("currencyseperator", currencyseperator);
            callInfo.RouteValueDictionary.Add("currencygroupsize", currencygroupsize);
            callInfo.RouteValueDictionary.Add("listsep", listsep);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetDefaultData()
        {
            T4MVC_JsonResult result = new T4MVC_JsonResult(Area, Name, ActionNames.GetDefaultData);
            return result;
        }
        public override System.Web.Mvc.JsonResult GetISOFromLCID(int LCID)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetISOFromLCID);
            callInfo.RouteValueDictionary.Add("LCID", LCID);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetHelpPath(int Id)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetHelpPath);
            callInfo.RouteValueDictionary.Add("Id", Id);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GarmeVanNoticeAction(System.Web.Mvc.FormCollection formCollection)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GarmeVanNoticeAction);
            callInfo.RouteValueDictionary.Add("formCollection", formCollection);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GarmeVanScreenNoticeAction(System.Web.Mvc.FormCollection formCollection)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GarmeVanScreenNoticeAction);
            callInfo.RouteValueDictionary.Add("formCollection", formCollection);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GarmeVanVersionHistoryAction(System.Web.Mvc.FormCollection formCollection)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GarmeVanVersionHistoryAction);
            callInfo.RouteValueDictionary.Add("formCollection", formCollection);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult TestLogon(string domain, string username, string password, string currentcomputer)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.TestLogon);
            callInfo.RouteValueDictionary.Add("domain", domain);
            callInfo.RouteValueDictionary.Add("username", username);
            callInfo.RouteValueDictionary.Add("password", password);
            callInfo.RouteValueDictionary.Add("currentcomputer", currentcomputer);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult IsPasswordEqualSecondary(string password)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.IsPasswordEqualSecondary);
            callInfo.RouteValueDictionary.Add("password", password);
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
