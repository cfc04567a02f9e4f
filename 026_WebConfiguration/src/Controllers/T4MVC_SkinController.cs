using Dollar=System.String;

namespace Web.Configuration.Controllers
{
    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
    public class T4MVC_SkinController : SkinController
    {
        public T4MVC_SkinController() : base(T4MVC.Dummy.Instance) { }
        public override System.Web.Mvc.JsonResult BrowserSkins()
        {
            T4MVC_JsonResult result = new T4MVC_JsonResult(Area, Name, ActionNames.BrowserSkins);
            return result;
        }
        public override System.Web.Mvc.JsonResult SetSkin(string newSkin)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetSkin);
            callInfo.RouteValueDictionary.Add("newSkin", newSkin);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult SkinConfigDialog(string skinName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SkinConfigDialog);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CustomSkinConfig(string skinName, string configFilePath)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CustomSkinConfig);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            callInfo.RouteValueDictionary.Add("configFilePath", configFilePath);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult UpdateCustomSkinConfig(string skinName, string xmlData)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.UpdateCustomSkinConfig);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            callInfo.RouteValueDictionary.Add("xmlData", xmlData);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetCustomSkinConfig(string skinName)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetCustomSkinConfig);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfigFromSkin(string skinName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromSkin);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult SetStartpage(string newStartpage, string DefinitionFilePath)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetStartpage);
            callInfo.RouteValueDictionary.Add("newStartpage", newStartpage);
            callInfo.RouteValueDictionary.Add("DefinitionFilePath", DefinitionFilePath);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult StartpageConfigDialog(string startpageName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.StartpageConfigDialog);
            callInfo.RouteValueDictionary.Add("startpageName", startpageName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult CustomStartpageConfig(string startpageName, string configFilePath)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CustomStartpageConfig);
            callInfo.RouteValueDictionary.Add("startpageName", startpageName);
            callInfo.RouteValueDictionary.Add("configFilePath", configFilePath);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult UpdateCustomStartpageConfig(string startpageName, string xmlData)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.UpdateCustomStartpageConfig);
            callInfo.RouteValueDictionary.Add("startpageName", startpageName);
            callInfo.RouteValueDictionary.Add("xmlData", xmlData);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetCustomStartpageConfig(string startpageName)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetCustomStartpageConfig);
            callInfo.RouteValueDictionary.Add("startpageName", startpageName);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetSKXMLConfig(string path)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetSKXMLConfig);
            callInfo.RouteValueDictionary.Add("path", path);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult StartpageSkins()
        {
            T4MVC_JsonResult result = new T4MVC_JsonResult(Area, Name, ActionNames.StartpageSkins);
            return result;
        }
        public override System.Web.Mvc.ActionResult UpdateConfigFromStartpage(string startpageName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromStartpage);
            callInfo.RouteValueDictionary.Add("startpageName", startpageName);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult SetTouchScreenSkin(string NewSkin)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetTouchScreenSkin);
            callInfo.RouteValueDictionary.Add("NewSkin", NewSkin);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult GetSkin(string SkinName)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetSkin);
            callInfo.RouteValueDictionary.Add("SkinName", SkinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult TouchscreenConfigDialog(string skinName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TouchscreenConfigDialog);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult UpdateConfigFromTouchscreenSkin(string skinName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromTouchscreenSkin);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult ConvertTouchscreenColors(string skinName)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.ConvertTouchscreenColors);
            callInfo.RouteValueDictionary.Add("skinName", skinName);
            return callInfo;
        }
        public override System.Web.Mvc.ActionResult RefreshQuaraFenScreenresolution(int width, int height)
        {
            var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.RefreshQuaraFenScreenresolution);
            callInfo.RouteValueDictionary.Add("width", width);
            callInfo.RouteValueDictionary.Add("height", height);
            return callInfo;
        }
        public override System.Web.Mvc.JsonResult ImportIEFavorites(string filename, string favoritesPath)
        {
            var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.ImportIEFavorites);
            callInfo.RouteValueDictionary.Add("filename", filename);
            callInfo.RouteValueDictionary.Add("favoritesPath", favoritesPath);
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
