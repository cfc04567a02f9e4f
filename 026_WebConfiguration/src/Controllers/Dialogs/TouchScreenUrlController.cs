/*
 * Serves a dialog for adding, editing or deleting touchscreen URL entries, and applies the result
 * to the touchscreen url array of the model from GetCurrentConfigModel. Dialog picks the entry the
 * form shows: the one at selectedIndex for any action other than add, or else a fresh UrlData.
 * Action copies the array into a list, binds the posted form values with TryUpdateModel and writes
 * the list back as a new array. It then renders the list's partial view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.Win32;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;
using Dralevio.Common;
using System.Runtime.Serialization.Json;


// ReSharper disable once CheckNamespace
namespace Web.Configuration.Controllers.Dialogs
{
    public partial class TouchScreenUrlController : DralevioController
    {

        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var page = GetCurrentConfigModel();
            var url = new UrlData();

            // A new entry starts with protocol "*", and loading an existing entry below replaces
            // it.
            url.SafeUrl.Protocol = "*";

            try
            {
                // A negative index forces add mode. If the configuration path holds a null, the
                // default entry and the given action type are kept.
                if (actionType != "add" && selectedIndex >= 0)
                    url = page.Configuration.garmevanconfiguration.touchscreen.url[selectedIndex];
                else
                    actionType = "add";
            }
            catch (NullReferenceException) { }


            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditTouchScreenUrlDialog, url);
        }


        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            var urlList = new List<UrlData>();
            var page = GetCurrentConfigModel();

            try
            {
                // The copy lets entries be added or removed. If the configuration path or the
                // array is null, the list stays empty.
                urlList = new List<UrlData>(page.Configuration.garmevanconfiguration.touchscreen.url);
            }
            catch (NullReferenceException) { }
            catch (ArgumentNullException) { }


            if (urlList != null)
            {
                // an edit of an entry that does not exist adds a new one
                if (actionType == "edit" && !(selectedIndex >= 0 && selectedIndex < page.Configuration.garmevanconfiguration.touchscreen.url.Length))
                    actionType = "add";

                // Any unknown action type falls through to add.
                switch (actionType)
                {
                    default:
                    case "add":

                        var newUrl = new UrlData();

                        // The entry is added only when binding the posted values succeeds. For
                        // example, a valid add to 2 entries gives a 3-entry array.
                        if (TryUpdateModel(newUrl))
                        {
                            urlList.Add(newUrl);
                            page.Configuration.garmevanconfiguration.touchscreen.url = urlList.ToArray();
                        }

                        break;

                    case "edit":

                        // The posted values are bound straight onto the existing entry, whose
                        // index the check above kept in range.
                        TryUpdateModel(urlList[selectedIndex]);
                        page.Configuration.garmevanconfiguration.touchscreen.url = urlList.ToArray();

                        break;

                    case "delete":

                        // An index out of range leaves the array unchanged. Deleting index 1 of
                        // [a, b, c] gives [a, c].
                        if (selectedIndex >= 0 && selectedIndex < page.Configuration.garmevanconfiguration.touchscreen.url.Length)
                        {
                            urlList.RemoveAt(selectedIndex);
                            page.Configuration.garmevanconfiguration.touchscreen.url = urlList.ToArray();
                        }

                        break;
                }
            }

            // When no change was applied, the list rendered is the unchanged copy.
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._TouchScreenZonesList + ".cshtml", urlList.ToArray());
        }
    }
}
