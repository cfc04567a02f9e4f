/*
 * Keeps the allowed-download URL entries in the current configuration's download-manager section.
 * Dialog loads the entry at the chosen index and renders the insert/edit dialog for it. Action
 * applies the posted add, edit or delete and re-renders the list. PlainUrlData values are filled
 * from the posted request by TryUpdateModel, not read from named form fields. Each change replaces
 * the stored url array with a new array built from a working list.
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
    public partial class DownloadAllowedController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            // Stays null for add requests, for negative indexes and when the configuration chain
            // is null, so the dialog then opens empty.
            PlainUrlData currentUrl = null;
            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    currentUrl = model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            {

            }
            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditDownloadAllowedUrlDlg, currentUrl);
        }


        [HttpPost]
        public virtual ActionResult Action(String actionType, int selectedIndex)
        {
            List<PlainUrlData> list = null;
            ScopeDataModel<GarmeVanConfiguration> model = this.GetCurrentConfigModel();
            try
            {
                // If any part of the configuration chain is null, list stays null: nothing is
                // changed and an empty array is rendered.
                list = new List<PlainUrlData>(model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url);
            }
            catch (NullReferenceException)
            {

            }

            if (list != null)
            {
                switch (actionType)
                {
                    case "add":
                    default:
                        PlainUrlData newUrl = new PlainUrlData();
                        // A new entry is added only when model binding reports success.
                        if (TryUpdateModel(newUrl))
                        {
                            list.Add(newUrl);
                            model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url = list.ToArray();
                        }
                        break;
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url.Length)
                        {
                            // Binding writes into the existing object, which the list and the
                            // stored array share; ToArray then rebuilds the array with the same
                            // references.
                            TryUpdateModel(list[selectedIndex]);
                            model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url = list.ToArray();
                        }
                        else
                        {
                            // An edit whose index is out of range is treated as an add. For
                            // example, index 4 on a three-entry list appends a fourth entry.
                            PlainUrlData addedUrl = new PlainUrlData();
                            if (TryUpdateModel(addedUrl))
                            {
                                list.Add(addedUrl);
                                model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url = list.ToArray();
                            }
                        }
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url.Length)
                        {
                            list.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.downloadmanager.downloadallowedurls.url = list.ToArray();
                        }
                        break;
                }
            }
            // The null check returns an empty array, so the view still gets a list when the
            // configuration section was missing.
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._DownloadAllowedUrlList + ".cshtml", list != null ? list.ToArray() : new PlainUrlData[0]);
        }
    }
}
