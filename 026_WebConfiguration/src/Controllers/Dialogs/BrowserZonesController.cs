/*
 * Edits the site skin's browser zones and each zone's URL list inside the configuration model
 * returned by GetCurrentConfigModel, answering with partial views or JSON. Dialog and UrlDialog
 * choose the item an insert/edit dialog shows; Action and UrlAction apply add, edit or delete,
 * write a new array back into the model and render the refreshed list. The URL actions address
 * their zone through selectedParentIndex, the same index Load uses to render that zone's URLs.
 * SetSkin and GetBrowserZones write and read zone skin names as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.CSharp;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
    public partial class BrowserZonesController : DralevioController
    {
        #region Action methods

        #region Zones
        [HttpPost]
        public virtual ActionResult Dialog(string actionType, int selectedIndex)
        {
            var currentConfiguration = this.GetCurrentConfigModel();
            var item = new BrowserZoneData();
            try
            {
                // Any actionType other than "add" with a non-negative index loads the stored zone;
                // a negative index switches to add mode, so ("edit", -1) becomes "add" with an
                // empty zone.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    item = currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedIndex];  
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            { }
            // The view receives the final mode and index, including the forced "add".
            this.ViewBag.actionType = actionType;
            this.ViewBag.selectedIndex = selectedIndex;
            return this.PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditBrowserZone, item);
        }

        [HttpPost]
        public virtual ActionResult Action(string actionType, int selectedIndex, FormCollection formCollection)
        {
            List<BrowserZoneData> currentZoneList = null;
            var currentConfiguration = this.GetCurrentConfigModel();
            try
            {
                // Copying into a List lets add and delete resize it; the result is written back as
                // a new array only after a change. If any link above the zone array is null, the
                // list stays null and no action runs; a null zone array starts an empty list.
                currentZoneList = new List<BrowserZoneData>(currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone ?? new BrowserZoneData[0]);
            }
            catch (NullReferenceException)
            { }

            if (currentZoneList != null)
            {
                // Each case writes a fresh array into the model only after changing the list; no
                // write happens when nothing changed.
                switch (actionType)
                {
                    case "add":
                        BrowserZoneData newZone = new BrowserZoneData();
                        // TryUpdateModel binds the posted values onto the new zone; if binding
                        // fails, nothing is added and the unchanged list is rendered.
                        if (TryUpdateModel(newZone))
                        {
                            currentZoneList.Add(newZone);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone = currentZoneList.ToArray();
                        }
                        break;
                    case "edit":
                        // The bound is checked against the stored array, whose length equals the
                        // list's; ("edit", 5) with 3 zones is out of range and appends a new zone
                        // instead.
                        if (selectedIndex >= 0 && selectedIndex < currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone.Length)
                        {
                            // The list holds the same zone objects as the stored array, so binding
                            // changes the stored zone directly; the result is ignored and the
                            // array is rewritten either way.
                            this.TryUpdateModel(currentZoneList[selectedIndex]);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone = currentZoneList.ToArray();
                            break;
                        }
                        goto case "add";
                    case "delete":
                        // A delete with an out-of-range index leaves the zones as they are.
                        if (selectedIndex >= 0 && selectedIndex < currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone.Length)
                        {
                            currentZoneList.RemoveAt(selectedIndex);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone = currentZoneList.ToArray();
                        }
                        break;
                    // An unknown actionType is handled as an add.
                    default:
                        goto case "add";
                }
            }

            // When the zone list could not be read, an empty array is rendered so the list view
            // still gets a model.
            return this.PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._BrowserZonesList + ".cshtml", currentZoneList != null ? currentZoneList.ToArray() : new BrowserZoneData[0]);
        }

        [HttpPost]
        public virtual ActionResult Load(int selectedIndex)
        {
            ScopeDataModel<GarmeVanConfiguration> currentConfiguration = this.GetCurrentConfigModel();

            // Starts as an empty array so that a missing link in the chain renders an empty URL
            // list.
            var urlList = new PlainUrlData[0];
            try
            {
                urlList = currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedIndex].url;
            }
            catch (NullReferenceException)
            {}

            // The index of the zone whose URLs are shown is handed to the view alongside the list.
            this.ViewBag.loadedIndex = selectedIndex;

            return this.PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._BrowserUrlList + ".cshtml", urlList);
        }


        #endregion

        #region Urls
        [HttpPost]
        public virtual ActionResult UrlDialog(string actionType, int selectedIndex, int selectedParentIndex)
        {
            var currentConfiguration = this.GetCurrentConfigModel();
            // Unlike Dialog, add mode passes null to the dialog view rather than an empty object.
            PlainUrlData item = null;
            try
            {
                // Same rule as Dialog: a negative selectedIndex or actionType "add" forces add
                // mode, while selectedParentIndex picks the zone.
                if (actionType != "add" && selectedIndex >= 0)
                {
                    item = currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }
            }
            catch (NullReferenceException)
            { }
            this.ViewBag.actionType = actionType;
            this.ViewBag.selectedIndex = selectedIndex;
            this.ViewBag.selectedParentIndex = selectedParentIndex;
            return this.PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditScriptUrlDialog, item);
        }

        [HttpPost]
        public virtual ActionResult UrlAction(string actionType, int selectedIndex, int selectedParentIndex)
        {
            List<PlainUrlData> currentLocationList = null;
            var currentConfiguration = this.GetCurrentConfigModel();
            try
            {
                // selectedParentIndex must be valid; a null url array starts an empty list so
                // the first URL can be added.
                currentLocationList = new List<PlainUrlData>(currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url ?? new PlainUrlData[0]);
            }
            catch (NullReferenceException)
            { }

            if (currentLocationList != null)
            {
                // Mirrors Action, but every write replaces the url array of the zone at
                // selectedParentIndex.
                switch (actionType)
                {
                    case "add":
                        PlainUrlData newZone = new PlainUrlData();
                        // The new URL is bound from the posted values; a failed bind adds nothing.
                        if (TryUpdateModel(newZone))
                        {
                            currentLocationList.Add(newZone);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url = currentLocationList.ToArray();
                        }
                        break;
                    case "edit":
                        // Out-of-range edits fall through to add, e.g. ("edit", 4) on a zone with
                        // 2 URLs appends a third.
                        if (selectedIndex >= 0 && selectedIndex < currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url.Length)
                        {
                            this.TryUpdateModel(currentLocationList[selectedIndex]);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url = currentLocationList.ToArray();
                            break;
                        }
                        goto case "add";
                    case "delete":
                        // An out-of-range delete changes nothing.
                        if (selectedIndex >= 0 && selectedIndex < currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url.Length)
                        {
                            currentLocationList.RemoveAt(selectedIndex);
                            currentConfiguration.Configuration.garmevanconfiguration.siteskin.zone[selectedParentIndex].url = currentLocationList.ToArray();
                        }
                        break;
                    // Unknown action types add a URL.
                    default:
                        goto case "add";
                }
            }

            return this.PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._BrowserUrlList + ".cshtml", currentLocationList != null ? currentLocationList.ToArray() : new PlainUrlData[0]);
        }


        #endregion

        [HttpPost]
        public virtual JsonResult SetSkin(string newSkin, int selectedParentIndex)
        {
            GarmeVanConfig configuration = this.GetCurrentConfigModel().Configuration.garmevanconfiguration;
            // Replaces the skin name of the chosen zone in place; the index is not range-checked
            // and no other field changes.
            configuration.siteskin.zone[selectedParentIndex].skinname = newSkin;

            // The response echoes the new skin name with a reload flag set to true.
            return this.Json(new
            {
                skin = newSkin,
                reload = true
            }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public virtual JsonResult GetBrowserZones()
        {
            List<string> zoneNames = new List<string>();
            GarmeVanConfig configuration = this.GetCurrentConfigModel().Configuration.garmevanconfiguration;
            // Names are collected in zone order, so position i in the JSON list matches zone index
            // i used by the other actions; null and duplicate names are kept as they are.
            for (int i = 0; i < configuration.siteskin.zone.Length; i++)
            {
                zoneNames.Add(configuration.siteskin.zone[i].skinname);
            }

            return this.Json(new
            {
                zoneList=zoneNames.ToArray(),
                reload = true
            }, JsonRequestBehavior.AllowGet);
        }

        #endregion

    }



  
}
