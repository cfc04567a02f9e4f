using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web.Mvc;

using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
    public class PatternController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var currentConfig = GetCurrentConfigModel();

            PatternData model = null;

            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    model = currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern[selectedIndex];
                }
                else
                {
                    actionType = "add";
                    model = new PatternData();
                }
            }
            catch(NullReferenceException)
            {
            }

            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditPatternDataDialog, model);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            List<PatternData> patternData = null;

            var currentConfig = GetCurrentConfigModel();
            try
            {
                patternData = new List<PatternData>(currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern ?? new PatternData[0]);
            }
            catch (NullReferenceException) { }

            if (patternData != null)
            {
                switch (actionType)
                {
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern.Length)
                        {
                            TryUpdateModel(patternData[selectedIndex]);

                            currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern = patternData.ToArray();
                        }
                        else
                        {
                            AddPattern(currentConfig, patternData);
                        }
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern.Length)
                        {
                            patternData.RemoveAt(selectedIndex);

                            currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern = patternData.ToArray();
                        }
                        break;
                    default:
                        AddPattern(currentConfig, patternData);
                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._SearchPatternList + ".cshtml", patternData != null ? patternData.ToArray() : new PatternData[0]);
        }

        private void AddPattern(ScopeDataModel<GarmeVanConfiguration> currentConfig, List<PatternData> patternData)
        {
            PatternData innerObj = new PatternData();
            if (TryUpdateModel(innerObj))
            {
                patternData.Add(innerObj);

                currentConfig.Configuration.garmevanconfiguration.sitecoach.pattern = patternData.ToArray();
            }
        }

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Pattern";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public PatternController() { }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected PatternController(T4MVC.Dummy d) { }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            var callInfo = result.GetT4MVCResult();
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult Dialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult Action()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public PatternController Actions { get { return MVC.Pattern; } }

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
