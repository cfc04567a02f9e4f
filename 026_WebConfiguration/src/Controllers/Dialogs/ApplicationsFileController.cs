/*
 * Edits the programs list of the current configuration through pairs of dialog requests: Dialog
 * prepares an entry and Action applies an add, edit or delete. The entry being edited travels
 * between requests in TempData under CurrentProgramItem. The indirect-program and run-as actions
 * change that same object, so their edits reach the list when Action adds it. Those four helpers
 * write the entry back after reading it, because MVC drops a TempData value once it has been read
 * in a request. ChangeAppOrder reorders the list by ProgID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
    public partial class ApplicationsFileController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            FileData item = new FileData();

            // A missing configuration chain throws NullReferenceException, which leaves item as a
            // fresh FileData.
            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    item = model.Configuration.garmevanconfiguration.programs.file[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { }

            ViewBag.actionType = actionType;

            // For an edit this is the array element itself, not a copy.
            TempData["CurrentProgramItem"] = item;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditApplicationDialog, item);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            List<FileData> list = null;
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();

            try
            {
                if (model.Configuration.garmevanconfiguration.programs.file == null)
                {
                    model.Configuration.garmevanconfiguration.programs.file = new FileData[0];
                }

                list = new List<FileData>(model.Configuration.garmevanconfiguration.programs.file);
            }
            catch (NullReferenceException) { }

            // list stays null only when the configuration chain is null; the view then gets an
            // empty array.
            if (list != null)
            {
                // An out-of-range edit becomes an add: with three files, selectedIndex 3 adds a
                // new entry instead.
                if (actionType == "edit" && (selectedIndex < 0 || selectedIndex >= model.Configuration.garmevanconfiguration.programs.file.Length))
                {
                    actionType = "add";
                }

                switch (actionType)
                {
                    case "edit":
                        // list holds the same FileData objects as the array, so binding here
                        // changes the entry in place.
                        FileData newFile = list[selectedIndex];
                        TryUpdateModel(newFile);
                        // When run-as is disabled, the user name, password and domain are cleared
                        // so no stale credentials stay in the configuration.
                        if (!newFile.runas.enabled)
                        {
                            newFile.runas.username = newFile.runas.passwordstring = newFile.runas.domainname = "";
                        }
                        model.Configuration.garmevanconfiguration.programs.file = list.ToArray();
                        break;
                    case "delete":
                        // An out-of-range delete changes nothing.
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.programs.file.Length)
                        {
                            list.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.programs.file = list.ToArray();
                        }
                        break;
                    // Any action other than edit or delete adds an entry. The TempData entry
                    // carries changes from the indirect-program and run-as dialogs, and it is
                    // added only when binding succeeds.
                    default:
                        FileData file = (TempData["CurrentProgramItem"] as FileData) ?? new FileData();
                        if (TryUpdateModel(file))
                        {
                            list.Add(file);
                            model.Configuration.garmevanconfiguration.programs.file = list.ToArray();
                        }
                        break;
                }
            }
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ApplicationsList + ".cshtml", (list ?? new List<FileData>()).ToArray());
        }


        [HttpPost]
        public virtual ActionResult IndirectProgramDialog(string actionType, int selectedIndex)
        {

            // Writing the value back keeps it for the following IndirectProgramAction request.
            FileData file = TempData["CurrentProgramItem"] as FileData;
            TempData["CurrentProgramItem"] = file;
            var additionalExe = "";

            try
            {
                // If there is no entry or no additionalexe array, the caught exception leaves the
                // path empty.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    additionalExe = file.additionalexe[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { }


            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs.InsertEdit._IndirectProgram, additionalExe);
        }

        [HttpPost]
        public virtual ActionResult IndirectProgramAction(string actionType, int selectedIndex, FormCollection formCollection)
        {
            FileData file = (TempData["CurrentProgramItem"] as FileData) ?? new FileData();
            TempData["CurrentProgramItem"] = file;
            List<string> list = null;

            try
            {
                if (file.additionalexe == null)
                {
                    file.additionalexe = new string[0];
                }

                list = new List<string>(file.additionalexe);
            }
            catch (NullReferenceException) { }

            if (list != null)
            {
                if (actionType == "edit" && (selectedIndex < 0 || selectedIndex >= file.additionalexe.Length))
                {
                    actionType = "add";
                }

                switch (actionType)
                {
                    case "edit":
                        // Edit writes the posted Path straight into the existing array; add and
                        // delete rebuild the array from the list copy.
                        file.additionalexe[selectedIndex] = formCollection["Path"];
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < file.additionalexe.Length)
                        {
                            list.RemoveAt(selectedIndex);
                            file.additionalexe = list.ToArray();
                        }
                        break;
                    default:
                        list.Add(formCollection["Path"]);
                        file.additionalexe = list.ToArray();

                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._IndirectProgramsList + ".cshtml", file.additionalexe);
        }

        [HttpPost]
        public virtual JsonResult ChangeAppOrder(string appOrder)
        {
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            // appOrder is a comma-separated list of ProgIDs. Each ID maps to the first file with
            // that ProgID, or to null when none matches.
            var progIds = appOrder.Split(',');

            var oldData = model.Configuration.garmevanconfiguration.programs.file;
            var newData = Array.ConvertAll(progIds, (string progId) =>
            {
                return oldData.FirstOrDefault(file => file.ProgID == progId);
            });

            // The new order is kept only if it names as many files as before and every ID matched.
            // With files A, B and C, "C,A,B" reorders them, while "C,A" or "C,A,X" leaves the list
            // as it was.
            if (newData.Length == oldData.Length && newData.All(file => file != null))
                model.Configuration.garmevanconfiguration.programs.file = newData;

            // A null result reaches the client as an empty response.
            return null;
        }


        [HttpPost]
        public virtual ActionResult RunAsDialog()
        {
            FileData item = TempData["CurrentProgramItem"] as FileData;
            TempData["CurrentProgramItem"] = item;

            // The dialog edits only the run-as part of the current entry.
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._RunAs, item.runas);
        }

        [HttpPost]
        public virtual ActionResult ChangeRunAs()
        {
            FileData item = TempData["CurrentProgramItem"] as FileData;
            TempData["CurrentProgramItem"] = item;

            // Binds the posted run-as fields onto the entry held in TempData; an add in Action
            // then stores the entry with these values.
            TryUpdateModel(item.runas);

            return new EmptyResult();
        }
    }
}
