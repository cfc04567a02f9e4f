/*
 * Keeps the list of directories held in the current configuration's download-manager
 * delete-directories section. Dialog reads the entry at the chosen index and renders the
 * insert/edit/delete dialog for it. Action then applies the posted add, edit or delete to a copy
 * of that list and writes the copy back as a new array. Both methods get the configuration model
 * from GetCurrentConfigModel, so the change is made on that shared model, and the updated list is
 * re-rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Dralevio.Common;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
    public partial class DeleteFolderController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            // The model is fetched before the try so the view is still rendered when part of the
            // configuration chain is null.
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            string currentPath = "";
            try
            {
                // A negative index or an "add" request has no entry to load, so the dialog opens
                // empty in add mode.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    currentPath = model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            {

            }
            // The view gets the possibly rewritten action and the original index so they can be
            // posted back to Action.
            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditDeleteFolderDialog, currentPath);
        }


        [HttpPost]
        public virtual ActionResult Action(String actionType, int selectedIndex, FormCollection formCollection)
        {
            List<String> list = null;
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            try
            {
                // Copying into a list allows entries to be inserted or removed before the list is
                // turned back into an array.
                list = new List<string>(model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir);
            }
            catch (NullReferenceException)
            {
                // A missing delete-directories section is replaced with a new one, and the copy is
                // taken again from that new object.
                model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories = new DeleteDirectoriesData();
                list = new List<string>(model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir);
            }

            if (list != null)
            {
                switch (actionType)
                {
                    case "add":
                    // Any unrecognised actionType is handled as an add.
                    default:
                        list.Add(formCollection["Path"]);
                        model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir = list.ToArray();
                        break;
                    case "edit":
                        // The bounds check against dir.Length also fits the list, because the list
                        // was copied from that array. For example, editing index 5 of a two-entry
                        // list appends the path, giving three entries.
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir.Length)
                        {
                            list[selectedIndex] = formCollection["Path"];
                            model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir = list.ToArray();
                        }
                        else
                        {
                            list.Add(formCollection["Path"]);
                            model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir = list.ToArray();
                        }
                        break;
                    case "delete":
                        // An out-of-range delete leaves the configuration unchanged but still
                        // re-renders the list.
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir.Length)
                        {
                            list.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.downloadmanager.deletedirectories.dir = list.ToArray();
                        }
                        break;
                }
            }
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._DownloadDeleteFolderList + ".cshtml", list.ToArray());
        }
    }
}
