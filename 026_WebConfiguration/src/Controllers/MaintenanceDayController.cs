using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;
using System.Collections.Generic;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;


namespace Web.Configuration.Controllers
{
    
	public class MaintenanceDayController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var config = GetCurrentConfigModel();
            ShutdownEntryData entry = new ShutdownEntryData();
            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    entry = config.Configuration.garmevanconfiguration.global.shutdownlist.data[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { /*  no config-data therefore keep the new empty entry */ }

            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;
            
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditMaintenanceDayDialog, entry);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
			List<ShutdownEntryData> list = new List<ShutdownEntryData>();
            var config = GetCurrentConfigModel();
            try
            {
                if (config.Configuration.garmevanconfiguration.global.shutdownlist == null)
                {
                     config.Configuration.garmevanconfiguration.global.shutdownlist = new ShutdownEntryDataList();
                }
                list = new List<ShutdownEntryData>(config.Configuration.garmevanconfiguration.global.shutdownlist.data);
            }
            catch (NullReferenceException) { list = null; /* if no config-data, the list stays empty */ }

            if (list != null)
            {
                switch (actionType)
                {
                    case "add":
                    default:
					    ShutdownEntryData entry;
                        entry = new ShutdownEntryData();
						if (TryUpdateModel(entry))
						{
                            list.Add(entry);
                            config.Configuration.garmevanconfiguration.global.shutdownlist.data = list.ToArray();
						}
						break;

                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < config.Configuration.garmevanconfiguration.global.shutdownlist.data.Length)
                        {
                        	TryUpdateModel(list[selectedIndex]);
                            config.Configuration.garmevanconfiguration.global.shutdownlist.data = list.ToArray();
                            break;
                        }
                        goto case "add";

                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < config.Configuration.garmevanconfiguration.global.shutdownlist.data.Length)
                        {
							list.RemoveAt(selectedIndex);
                            config.Configuration.garmevanconfiguration.global.shutdownlist.data = list.ToArray();
                        }
						break;
                }
            }
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._MaintenanceDayList + ".cshtml", list == null ? new ShutdownEntryData[0] : list.ToArray());
        }

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "MaintenanceDay";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public MaintenanceDayController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected MaintenanceDayController(T4MVC.Dummy d)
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
        public MaintenanceDayController Actions { get { return MVC.MaintenanceDay; } }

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
