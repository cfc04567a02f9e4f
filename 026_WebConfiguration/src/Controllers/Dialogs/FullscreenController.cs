using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;


namespace Web.Configuration.Controllers.Dialogs
{
    

	public class FullscreenController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var config = GetCurrentConfigModel();
            PlainUrlData url = null;
            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    url = config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { /*  no config-data therefore let the new allowed download url be null */ }

            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;
            
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditDownloadAllowedUrlDlg, url);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            List<PlainUrlData> urlList=null;
            var config = GetCurrentConfigModel();
            try
            {
                if (config.Configuration.garmevanconfiguration.browserbar.browserbarurls == null)
                {
                     config.Configuration.garmevanconfiguration.browserbar.browserbarurls = new UrlListData();
                }
                urlList = new List<PlainUrlData>(config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url);
            }
            catch (NullReferenceException) { /* if no config-data, urlList cannot be added with values later and is going to be null */ }

            if (urlList != null)
            {
                switch (actionType)
                {
                    case "add":
                    default:
					    PlainUrlData url;
                        url = new PlainUrlData();
                        if (TryUpdateModel(url))
                        {
                            urlList.Add(url);
                            config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url = urlList.ToArray();
                        }
						break;

                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url.Length)
                        {
                            TryUpdateModel(urlList[selectedIndex]);
                            config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url = urlList.ToArray();
                            break;
                        }
                        goto case "add";

                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url.Length)
                        {
							urlList.RemoveAt(selectedIndex);
                            config.Configuration.garmevanconfiguration.browserbar.browserbarurls.url = urlList.ToArray();
                        }
						break;
                }
            }
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._FullscreenUrlList + ".cshtml", urlList != null ? urlList.ToArray() : new PlainUrlData[0]);
        }

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Fullscreen";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public FullscreenController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected FullscreenController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            IT4MVCActionResult callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult Dialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult Action()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public FullscreenController Actions { get { return MVC.Fullscreen; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames { get { return s_actions; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views { get { return s_views; } }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string Dialog = "Dialog";
            public readonly string Action = "Action";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames
        {
        }
	}
}
