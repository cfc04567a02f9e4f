/*
 * Shows a dialog for adding or editing one script URL in the current configuration's security
 * section, and applies add, edit or delete requests to that URL array. Both actions read the
 * configuration through GetCurrentConfigModel. Action copies the array into a list, changes the
 * list, and writes a new array back onto the same configuration object. It then renders the list
 * editor template with the result. If the configuration path is missing, the
 * NullReferenceException is caught and the view gets a null model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RenmeVan.Data.GarmeVanConfiguration;
using RenmeVan;

namespace Web.Configuration.Controllers
{
    public partial class ScriptUrlController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult Dialog(String actionType, Int32 selectedIndex)
        {
            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            PlainUrlData selectedUrl = null;

            try
            {
                // Only a non-add request with a non-negative index loads an existing entry. For
                // example, ("edit", 2) shows url[2], while ("edit", -1) becomes an add dialog with
                // a null model.
                if (((actionType != "add") && (selectedIndex >= 0)))
                {
                    selectedUrl = model.Configuration.garmevanconfiguration.security.scripturls.url[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            {
                //Konfiguration ist nicht da ...
            }
            // If the configuration path was missing, actionType keeps the caller's value here
            // rather than being forced to "add".
            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;


            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditScriptUrlDialog, selectedUrl);
        }


        [HttpPost]
        public virtual ActionResult Action(String actionType, Int32 selectedIndex)
        {
            List<PlainUrlData> urlList = null;

            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            try
            {
                // A list copy is needed because the array cannot grow or shrink. Its elements are
                // the same objects the array holds.
                urlList = new List<PlainUrlData>(model.Configuration.garmevanconfiguration.security.scripturls.url);
            }
            catch (NullReferenceException)
            {
                
            }

            if (urlList != null)
            {

                switch (actionType)
                {
                    case "add":
                    // Any unknown action type is handled as an add.
                    default:

                        //Add a new URL to the List
                        var newScriptUrl = new PlainUrlData();

                        if (TryUpdateModel(newScriptUrl))
                        {
                            urlList.Add(newScriptUrl);

                            //Save the new List

                            model.Configuration.garmevanconfiguration.security.scripturls.url = urlList.ToArray();
                        }

                        break;
                    case "edit":

                        //Edit the selected Index
                        if ((selectedIndex >= 0) && (selectedIndex < model.Configuration.garmevanconfiguration.security.scripturls.url.Length))
                        {
                            // Binds the posted form values onto the existing element in place. The
                            // reassignment below then stores the same entries as a new array.
                            TryUpdateModel(urlList[selectedIndex]);
                            //Save the List
                            model.Configuration.garmevanconfiguration.security.scripturls.url = urlList.ToArray();
                        }
                        else
                        {
                            // An out-of-range index, such as 5 with three entries, appends a new
                            // URL instead.
                            goto case "add";
                        }

                        break;

                    case "delete":

                        //Delete the selected Index
                        if ((selectedIndex >= 0) && (selectedIndex < model.Configuration.garmevanconfiguration.security.scripturls.url.Length))
                        {
                            // Removing shifts later entries down, so removing index 1 from [a,b,c]
                            // leaves [a,c]. An out-of-range index changes nothing.
                            urlList.RemoveAt(selectedIndex);
                            //Save the List
                            model.Configuration.garmevanconfiguration.security.scripturls.url = urlList.ToArray();
                        }

                        break;
                }
            }

            // The model is null when the configuration path was missing.
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ScriptUrlList + ".cshtml", urlList != null ? urlList.ToArray() : null);
        }

    }
}
