#pragma warning disable 1591
using T4MVC;

namespace Web.Configuration.Controllers
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_MaintenanceDayController: Web.Configuration.Controllers.MaintenanceDayController
    {
        public T4MVC_MaintenanceDayController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_OnlineController: Web.Configuration.Controllers.OnlineController
    {
        public T4MVC_OnlineController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.JsonResult Search(string SearchString)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.Search);
            callInfo.RouteValueDictionary.Add("SearchString", (object)SearchString);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult SearchOnline(string SearchString)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SearchOnline);
            callInfo.RouteValueDictionary.Add("SearchString", (object)SearchString);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetCurrentVersion()
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetCurrentVersion);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetVersion()
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetVersion);
            return callInfo;
        }
    }

}

namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_PatternController: Web.Configuration.Controllers.Dialogs.PatternController
    {
        public T4MVC_PatternController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

namespace Web.Configuration.Controllers
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_PaymentDeviceController: Web.Configuration.Controllers.PaymentDeviceController
    {
        public T4MVC_PaymentDeviceController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.JsonResult SetDeviceXML(string clsid, string xml)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetDeviceXML);
            callInfo.RouteValueDictionary.Add("clsid", (object)clsid);
            callInfo.RouteValueDictionary.Add("xml", (object)xml);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetDevices()
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetDevices);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetActiveDevices()
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetActiveDevices);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

namespace Web.Configuration.Controllers.Dialogs
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_PaymentDevicesController: Web.Configuration.Controllers.Dialogs.PaymentDevicesController
    {
        public T4MVC_PaymentDevicesController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult ZoneRatesDialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ZoneRatesDialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult ZoneRatesAction(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ZoneRatesAction);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SearchPatternUrlDialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SearchPatternUrlDialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SearchPatternUrlAction(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SearchPatternUrlAction);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TimeZoneDataDialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TimeZoneDataDialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TimeZoneDataAction(string actionType, int selectedIndex, System.Web.Mvc.FormCollection formCollection)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TimeZoneDataAction);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            callInfo.RouteValueDictionary.Add("formCollection", (object)formCollection);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetDayStatus()
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetDayStatus);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetPriceData(int Id)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetPriceData);
            callInfo.RouteValueDictionary.Add("Id", (object)Id);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_PrinterController: Web.Configuration.Controllers.Dialogs.PrinterController
    {
        public T4MVC_PrinterController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_ScreenSaverController: Web.Configuration.Controllers.Dialogs.ScreenSaverController
    {
        public T4MVC_ScreenSaverController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.JsonResult SetScreenSaverXML(string xml, int monitor)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetScreenSaverXML);
            callInfo.RouteValueDictionary.Add("xml", (object)xml);
            callInfo.RouteValueDictionary.Add("monitor", (object)monitor);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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

namespace Web.Configuration.Controllers
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_ScriptTestController: Web.Configuration.Controllers.ScriptTestController
    {
        public T4MVC_ScriptTestController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Index()
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Index);
            return callInfo;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0"), System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class T4MVC_ScriptUrlController: Web.Configuration.Controllers.ScriptUrlController
    {
        public T4MVC_ScriptUrlController() : base(Dummy.Instance) { }

        public override System.Web.Mvc.ActionResult Dialog(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult Action(string actionType, int selectedIndex)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.Action);
            callInfo.RouteValueDictionary.Add("actionType", (object)actionType);
            callInfo.RouteValueDictionary.Add("selectedIndex", (object)selectedIndex);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
            callInfo.RouteValueDictionary.Add("filePath", (object)filePath);
            callInfo.RouteValueDictionary.Add("key", (object)key);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
            callInfo.RouteValueDictionary.Add("license", (object)license);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
            callInfo.RouteValueDictionary.Add("LicenseType", (object)LicenseType);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
            callInfo.RouteValueDictionary.Add("changeLanguage", (object)changeLanguage);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
            callInfo.RouteValueDictionary.Add("currentPageId", (object)currentPageId);
            callInfo.RouteValueDictionary.Add("TryLoadPageId", (object)TryLoadPageId);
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
