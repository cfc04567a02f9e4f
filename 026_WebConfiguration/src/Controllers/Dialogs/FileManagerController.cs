using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Mvc;


using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;
using Microsoft.CSharp;

namespace Web.Configuration.Controllers.Dialogs
{
    public class FileManagerController : DralevioController
    {
        #region Actions

        /// <summary>
        /// Shows the edit visible url dialog.
        /// </summary>
        /// <param name="actionType">Type of the action, either "add" or "edit". On edit, the item will be interpreted as a string.</param>
        /// <param name="selectedIndex">The selected index.</param>
        /// <returns>The edit visible url partial view.</returns>
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var scope = this.GetCurrentConfigModel();
            string url = "";

            try
            {
                // Edit item.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    url = scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url[selectedIndex];
                }

                // Add item.
                else 
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { }

            this.ViewBag.actionType = actionType;
            this.ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditFileManagerUrlDialog, url);
        }

        /// <summary>
        /// Action add, edit or delete string.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="selectedIndex">The selected index.</param>
        /// <param name="formCollection">The form collection.</param>
        /// <returns>
        /// HTML while reflecting changes to the list.
        /// </returns>
        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex, FormCollection formCollection)
        {
            var visiblePaths = default(List<string>);
            var scope = this.GetCurrentConfigModel();

            try
            {
                if (scope.Configuration.garmevanconfiguration.filemanager.visiblepaths == null)
                {
                    scope.Configuration.garmevanconfiguration.filemanager.visiblepaths = new VisiblePathsData();
                }

                visiblePaths = new List<string>(scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url);
            }

            catch (NullReferenceException) { }

            if (visiblePaths != null)
            {
                switch (actionType)
                {
                    // Add new visible path.
                    case "add":
                    default:
                        visiblePaths.Add(formCollection["Path"]);
                        scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url = visiblePaths.ToArray();
                        break;

                    // Edit visible path.
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url.Length)
                        {
                            visiblePaths[selectedIndex] = formCollection["Path"];
                            scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url = visiblePaths.ToArray();
                            break;
                        }
                        else
                        {
                            goto case "add";
                        }

                    // Delete visible path.
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url.Length)
                        {
                            visiblePaths.RemoveAt(selectedIndex);
                            scope.Configuration.garmevanconfiguration.filemanager.visiblepaths.url = visiblePaths.ToArray();
                        }
                        break;
                }
            }

            var model = visiblePaths != null ? visiblePaths.ToArray() : new string[0];

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._VisiblePathList + ".cshtml", model);
        }

        #endregion

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "FileManager";

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public FileManagerController()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        protected FileManagerController(T4MVC.Dummy d)
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            var callInfo = result.GetT4MVCResult();
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult Dialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult Action()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.Action);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public FileManagerController Actions
        {
            get { return MVC.FileManager; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ViewNames Views
        {
            get { return s_views; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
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

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public class ViewNames
        {
        }

        #endregion
    }
}
