/*
 * Edits the two URL arrays of the current configuration model's surf area, url and urllist. Dialog
 * and DialogList build the insert or edit dialog, showing either a blank entry or the visible
 * entry at the posted index. Action and ActionList then apply add, edit or delete and write the
 * array back. The index counts only entries whose hidden flag is not true, so hidden entries are
 * set aside and appended after the visible ones on every write. ResetDefault discards the whole
 * surf area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers
{
    public partial class SurfAreaController : RenmeVan.DralevioController
    {
        [HttpPost]
        public virtual ActionResult ResetDefault()
        {
            var surfArea = GetCurrentConfigModel();
            // Replaces the surf area object, together with its url and urllist arrays, with a
            // newly constructed one. A null ActionResult is handled by MVC as an empty response.
            surfArea.Configuration.garmevanconfiguration.surfarea = new SurfareaData();
            return null;
        }

        #region Url

        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var surfArea = GetCurrentConfigModel();
            var url = new UrlData();
            // The blank entry used for adding is preset to the protocol "*". UrlData must create
            // SafeUrl in its constructor, because this line runs outside the try.
            url.SafeUrl.Protocol = "*";
            // If any object on the path to surfarea is null, the blank entry is shown and
            // actionType keeps its posted value.
            try
            {
                // selectedIndex counts visible entries only. For the stored entries [A, H(hidden),
                // B], index 1 selects B. A negative index, or the "add" mode, switches to add with
                // the blank entry.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    url = surfArea.Configuration.garmevanconfiguration.surfarea.url.Where(url_ => url_.hidden != true).ElementAt(selectedIndex);
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { }

            // Passes the mode and index to the dialog view along with the entry.
            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditSurfAreaUrlDialog, url);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex)
        {
            var allowedUrls = new List<UrlData>();
            var hiddenUrls = new List<UrlData>();
            var surfArea = GetCurrentConfigModel();
            try
            {
                // Splits the stored array into visible and hidden entries, keeping their order. A
                // null object on the path to surfarea leaves both lists empty.
                allowedUrls = new List<UrlData>(surfArea.Configuration.garmevanconfiguration.surfarea.url.Where(url => url.hidden != true));
                hiddenUrls = new List<UrlData>(surfArea.Configuration.garmevanconfiguration.surfarea.url.Where(url => url.hidden == true));
            }
            catch (NullReferenceException) { }

            if (allowedUrls != null)
            {
                // An edit whose index falls outside the visible entries becomes an add. With 2
                // visible entries, index 2 adds a new one.
                if (actionType == "edit" && (selectedIndex < 0 || selectedIndex >= allowedUrls.Count()))
                {
                    actionType = "add";
                }

                switch(actionType)
                {
                    case "add":
                    default:
                    {
                        var url = new UrlData();                        
                        // Posted form values are bound into the new entry, which is stored only if
                        // binding succeeds. It goes after the visible entries, and the hidden ones
                        // follow. Adding C to [A, H, B] stores [A, B, C, H].
                        if (TryUpdateModel(url))
                        {
                            allowedUrls.Add(url);
                            allowedUrls.AddRange(hiddenUrls);
                            surfArea.Configuration.garmevanconfiguration.surfarea.url = allowedUrls.ToArray();
                        }
                        break;
                    }
                    case "edit":
                    {
                        if (selectedIndex >= 0 && selectedIndex < (allowedUrls.Count()))
                        {
                            // Binds posted values into the existing entry in place. The array is
                            // rewritten whether or not binding succeeds.
                            TryUpdateModel(allowedUrls[selectedIndex]);
                            allowedUrls.AddRange(hiddenUrls);
                            surfArea.Configuration.garmevanconfiguration.surfarea.url = allowedUrls.ToArray();
                        }
                        break;
                    }
                    case "delete":
                    {
                        if (selectedIndex >= 0 && selectedIndex < (allowedUrls.Count()))
                        {
                            // Deleting index 0 from [A, H, B] stores [B, H]. Hidden entries can't
                            // be removed here because they are never indexed.
                            allowedUrls.RemoveAt(selectedIndex);
                            allowedUrls.AddRange(hiddenUrls);
                            surfArea.Configuration.garmevanconfiguration.surfarea.url = allowedUrls.ToArray();
                        }
                        break;
                    }                   
                }                
            }

            // allowedUrls now also holds the hidden entries, so they are filtered out again. Only
            // the visible list is rendered.
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._SurfAreaUrlList + ".cshtml", allowedUrls.Where(url => url.hidden != true).ToArray());
        }

        #endregion
        #region UrlList

        [HttpPost]
        public virtual ActionResult DialogList(string actionType, int selectedIndex)
        {
            var surfArea = GetCurrentConfigModel();
            var url = new UrlData();
            url.SafeUrl.Protocol = "http://";
            try
            {
                if (actionType != "add" && selectedIndex >= 0)
                {
                    url = surfArea.Configuration.garmevanconfiguration.surfarea.urllist.Where(url_ => url_.hidden != true).ElementAt(selectedIndex);
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException) { }

            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditSurfAreaUrlListDialog, url);
        }

        [HttpPost]
        public virtual ActionResult ActionList(string actionType, int selectedIndex)
        {
            var allowedUrls = new List<UrlData>();
            var hiddenUrls = new List<UrlData>();
            var surfArea = GetCurrentConfigModel();
            try
            {
                // Works like Action, with the same index rules and the same visible-then-hidden
                // write order, but on the urllist array.
                allowedUrls = new List<UrlData>(surfArea.Configuration.garmevanconfiguration.surfarea.urllist.Where(url => url.hidden != true));
                hiddenUrls = new List<UrlData>(surfArea.Configuration.garmevanconfiguration.surfarea.urllist.Where(url => url.hidden == true));
            }
            catch (NullReferenceException) { }

            if (allowedUrls != null)
            {
                if (actionType == "edit" && (selectedIndex < 0 || selectedIndex >= allowedUrls.Count()))
                {
                    actionType = "add";
                }

                switch (actionType)
                {
                    case "add":
                    default:
                        {
                            var url = new UrlData();
                            if (TryUpdateModel(url))
                            {
                                allowedUrls.Add(url);
                                allowedUrls.AddRange(hiddenUrls);
                                surfArea.Configuration.garmevanconfiguration.surfarea.urllist = allowedUrls.ToArray();
                            }
                            break;
                        }
                    case "edit":
                        {
                            if (selectedIndex >= 0 && selectedIndex < (allowedUrls.Count()))
                            {
                                TryUpdateModel(allowedUrls[selectedIndex]);
                                allowedUrls.AddRange(hiddenUrls);
                                surfArea.Configuration.garmevanconfiguration.surfarea.urllist = allowedUrls.ToArray();
                            }
                            break;
                        }
                    case "delete":
                        {
                            if (selectedIndex >= 0 && selectedIndex < (allowedUrls.Count()))
                            {
                                allowedUrls.RemoveAt(selectedIndex);
                                allowedUrls.AddRange(hiddenUrls);
                                surfArea.Configuration.garmevanconfiguration.surfarea.urllist = allowedUrls.ToArray();
                            }
                            break;
                        }
                }
            }

            // Renders the visible urllist entries with the list-of-lists editor template.
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._SurfAreaUrlListList + ".cshtml", allowedUrls.Where(url => url.hidden != true).ToArray());
        }

        #endregion
    }
}
