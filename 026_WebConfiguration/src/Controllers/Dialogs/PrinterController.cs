namespace Web.Configuration.Controllers.Dialogs
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Web.Mvc;

    using RenmeVan;
    using RenmeVan.Data.GarmeVanConfiguration;

    public class PrinterController : DralevioController
    {
        #region Insert Edit Dialog

        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var currentConfigModel = this.GetCurrentConfigModel();

            PrinterData printerData = null;

            try
            {
                // Give the prefilled data into the view 
                if ((actionType != "add") && (selectedIndex >= 0))
                {
                    printerData = currentConfigModel.Configuration.garmevanconfiguration.printing.printers[selectedIndex];
                }
                else
                {
                    actionType = "add";

                    // protect against empty <printerlist></printerlist>
                    if (currentConfigModel.Configuration.garmevanconfiguration.printing.printerlist != null
                        && currentConfigModel.Configuration.garmevanconfiguration.printing.printerlist.printer != null)
                    {
                        this.ViewBag.ConfiguredPrinterList = currentConfigModel.Configuration.garmevanconfiguration.printing.printerlist.printer;
                    }
                    else
                    {
                        this.ViewBag.ConfiguredPrinterList = null;
                    }

                    printerData = new PrinterData();
                }
            }
            catch (System.NullReferenceException)
            {
            }

            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditPrinterDialog, printerData);
        }

        #endregion Insert Edit Dialog

        #region Action

        /// <summary>
        /// Update Printers from client in session.
        /// </summary>
        /// <param name="actionType">
        /// The action to execute.
        /// </param>
        /// <param name="selectedIndex">
        /// The selected index.
        /// </param>
        /// <returns>
        /// The <see cref="ActionResult"/> .
        /// </returns>
        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            List<PrinterData> printersData = null;
            ScopeDataModel<GarmeVanConfiguration> dataModel = this.GetCurrentConfigModel();

            try
            {
                printersData = new List<PrinterData>(dataModel.Configuration.garmevanconfiguration.printing.printers);
            }
            catch (System.NullReferenceException)
            {
            }

            if (printersData != null)
            {
                switch (actionType)
                {
                    case "add":
                    default:
                        var printerData = new PrinterData();

                        if (this.TryUpdateModel(printerData))
                        {
                            printersData.Add(printerData);
                            dataModel.Configuration.garmevanconfiguration.printing.printers = printersData.ToArray();
                        }

                        break;

                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < printersData.Count)
                        {
                            this.TryUpdateModel(printersData[selectedIndex]);
                            dataModel.Configuration.garmevanconfiguration.printing.printers = printersData.ToArray();
                            break;
                        }

                        goto case "add";

                    case "delete":
                        if (selectedIndex >= 1 && selectedIndex < printersData.Count)
                        {
                            printersData.RemoveAt(selectedIndex);
                            dataModel.Configuration.garmevanconfiguration.printing.printers = printersData.ToArray();
                        }

                        break;
                }
            }

            return PartialView(
                "~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._PrinterList + ".cshtml",
                (printersData ?? new List<PrinterData>()).ToArray());
        }

        #endregion Action

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Printer";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public PrinterController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected PrinterController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            var callInfo = result.GetT4MVCResult();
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
        public PrinterController Actions
        {
            get { return MVC.Printer; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views
        {
            get { return s_views; }
        }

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

        #endregion T4MVC
    }
}
