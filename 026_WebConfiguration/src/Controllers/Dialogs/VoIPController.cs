/*
 * Serves the dialog and action pairs of a web configuration editor for phone zones, their address
 * lists and service entries, and each POST returns a partial view or JSON. Zone and service
 * actions change the current configuration model from GetCurrentConfigModel in place: they copy an
 * array into a list, edit the list and write a new array back. Address edits work on a zone's
 * address array held in TempData["VoIPZone"]. ZoneDialog puts the array there, the address and
 * Skype address actions rewrite it on each request, and ZoneAction finally copies it into the
 * zone. LoadZones, UnloadZones and UpdateZoneData merge default zone templates from per-currency
 * XML files, which are fetched from a remote repository when updating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Dralevio.Common;
using Dralevio.Client.Configuration.GarmeVan;
using System.Configuration;
using RenmeVan.Data.GarmeVanConfiguration;
using System.Xml;

using Newtonsoft.Json;
using RenmeVan;
using System.IO;
using System.Text.RegularExpressions;

namespace Web.Configuration.Controllers.Dialogs
{
	public partial class VoIPController : DralevioController
	{
        // Actions
        [HttpPost]
        public virtual ActionResult ZoneDialog(string actionType, int selectedCapIndex, int selectedIndex) {
            // Sorts the application-wide country list by name in place before the view renders,
            // and does so on every call.
            MvcApplication.Host.Countries.SortByName();

            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            ZoneData data = new ZoneData();
            // A null anywhere along the configuration path raises NullReferenceException, which is
            // swallowed so the dialog still opens with the empty ZoneData. An index outside the
            // zone arrays raises a different exception, which this handler does not catch.
            try {
                // A negative selectedIndex addresses the top-level zone at selectedCapIndex. Zero
                // or above addresses subzone selectedIndex inside that top-level zone.
                if (actionType != "add" && selectedCapIndex >= 0) {
                    if (selectedIndex < 0) data = siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex];
                    else data = siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone[selectedIndex];
                } else {
                    // Anything that is not an edit of an existing index becomes "add". When
                    // selectedIndex is negative, the new ZoneData takes the usagetype of the zone
                    // at selectedCapIndex.
                    actionType = "add";
                    if (selectedIndex < 0) data.usagetype = siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].usagetype;
                }
            } catch (NullReferenceException) { }

            ViewBag.actionType = actionType;
            ViewBag.selectedCapIndex = selectedCapIndex;
            ViewBag.selectedIndex = selectedIndex;

            // The zone's addresses are cloned into TempData so the address dialogs can change them
            // over several requests without touching the configuration until ZoneAction assigns
            // them back. For an add, this is the clone of the empty ZoneData's addresses.
            TempData["VoIPZone"] = data.GetAddressDataClone();
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditZoneData, data);
        }

        /// <summary>
        /// zonesList is a shallow copy of the top-level array, so its ZoneData objects are the same
        /// ones held in the configuration. Subzone arrays written back onto a parent therefore show
        /// up in the list rendered at the end.
        /// </summary>
        [HttpPost]
        public virtual ActionResult ZoneAction(string actionType, int selectedCapIndex, int selectedIndex) {
            List<ZoneData> zonesList = new List<ZoneData>();
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            List<ZoneData> subzonesList = new List<ZoneData>();
            // This is the address array as the last address action left it in TempData, or null if
            // TempData no longer holds it.
            AddressData[] origAddresses = TempData["VoIPZone"] as AddressData[];

            // If the path to the top-level zones has a null, zonesList stays the empty list and
            // the view receives an empty array.
            try {
                zonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone);
            } catch (NullReferenceException) { }

            if (zonesList != null) {
                switch (actionType) {
                    case "add":
                        ZoneData zone = new ZoneData();
                        // New entries are always subzones of zone selectedCapIndex. Failed model
                        // binding or a selectedCapIndex of -1 leaves the configuration unchanged.
                        if ((TryUpdateModel<ZoneData>(zone)) && selectedCapIndex != -1) {
                            // A parent without a subzone container gets an empty one, so the list
                            // copy below has an array to start from.
                            if (siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones == null) {
                                siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones = new ZonesData();
                                siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone = new ZoneData[0];
                            }

                            // The new subzone takes the addresses from TempData and the parent's
                            // usagetype, overriding anything posted for those fields.
                            zone.address = origAddresses;
                            subzonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone);
                            zone.usagetype = siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].usagetype;
                            subzonesList.Add(zone);
                            // Arrays are fixed-size, so the grown list is written back to the
                            // parent as a new array.
                            siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone = subzonesList.ToArray();
                        }
                        break;
                    case "edit":
                        if (selectedCapIndex >= 0 && selectedCapIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone.Length) {
                            if (selectedIndex < 0) {
                                // Editing a top-level zone binds the posted fields onto the
                                // existing object, clears its name and replaces its addresses with
                                // the TempData array.
                                TryUpdateModel<ZoneData>(zonesList[selectedCapIndex]);
                                zonesList[selectedCapIndex].name = null;
                                zonesList[selectedCapIndex].address = origAddresses;
                                siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone = zonesList.ToArray();
                            } else {
                                if (selectedIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone.Length) {
                                    subzonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone);
                                    TryUpdateModel<ZoneData>(subzonesList[selectedIndex]);
                                    // A Default subzone becomes Custom once edited. If the posted
                                    // name differs from the string-table text for its nameid,
                                    // nameid is reset to 0 and the typed name is kept. If it
                                    // matches, name is cleared and nameid is kept. For example,
                                    // nameid 12 with table text "Mobile", posted with name
                                    // "Mobile", keeps nameid 12 and gets a null name.
                                    if (subzonesList[selectedIndex].category == (int)ZoneData.ZoneCategory.Default) {
                                        if (MvcApplication.StringTable[subzonesList[selectedIndex].nameid] != subzonesList[selectedIndex].name)
                                            subzonesList[selectedIndex].nameid = 0;
                                        else
                                            subzonesList[selectedIndex].name = null;
                                        subzonesList[selectedIndex].category = (int)ZoneData.ZoneCategory.Custom;
                                    }
                                    subzonesList[selectedIndex].address = origAddresses;
                                    siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone = subzonesList.ToArray();
                                }
                            }
                        }
                        break;
                    case "delete":
                        // Only subzones are removed here. A negative selectedIndex, which
                        // addresses a top-level zone, fails this check and nothing changes.
                        if (selectedCapIndex >= 0 && selectedIndex >= 0 && selectedCapIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone.Length
                            && selectedIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone.Length)
                        {
                            subzonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone);
                            subzonesList.RemoveAt(selectedIndex);
                            siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[selectedCapIndex].zones.zone = subzonesList.ToArray();
                        }
                        break;
                    default:
                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ZonesList + ".cshtml", zonesList.ToArray());
        }
        /// <summary>
        /// Opens the address editor for entry selectedIndex of the TempData array, or an empty
        /// dialog for add. Reading TempData marks the entry for removal, so the array is stored
        /// again to keep it for the following AddressAction request.
        /// </summary>
        [HttpPost]
        public virtual ActionResult AddressDialog(string actionType, int selectedIndex) {
            AddressData data = null;
            AddressData[] origAddresses = TempData["VoIPZone"] as AddressData[];
            TempData["VoIPZone"] = origAddresses;
            try {
                if (actionType != "add" && selectedIndex >= 0) {
                    // With no array in TempData, the NullReferenceException is swallowed and data
                    // stays null, the same as for add.
                    data = origAddresses[selectedIndex];
                } else {
                    actionType = "add";
                }
            } catch (NullReferenceException) { }

            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditAddressDataDialog, data);
        }

        /// <summary>
        /// Adds, edits or deletes one address in the TempData array and stores the resulting array
        /// back. The configuration itself is untouched until ZoneAction copies the array into a
        /// zone.
        /// </summary>
        [HttpPost]
        public virtual ActionResult AddressAction(string actionType, int selectedIndex) {
            List<AddressData> newAddresses = null;
            AddressData[] origAddresses = TempData["VoIPZone"] as AddressData[];
            CountryResult parsedAddress = null;
            try {
                // A missing TempData entry leaves newAddresses null, so the switch below is
                // skipped.
                newAddresses = new List<AddressData>(origAddresses);
            } catch (NullReferenceException) { }

            if (newAddresses != null) {
                switch (actionType) {
                    case "add":
                        AddressData newAddress = new AddressData();
                        if (TryUpdateModel<AddressData>(newAddress)) {
                            // Text starting with "+" is passed to CountryResult, which yields the
                            // remaining address text and a country id, and both are stored on the
                            // entry. Other text is stored as posted.
                            if (newAddress.text != null && newAddress.text.StartsWith("+")) {
                                parsedAddress = new CountryResult(newAddress.text);
                                newAddress.text = parsedAddress.address;
                                newAddress.countryid = parsedAddress.countryid;
                            }
                            newAddresses.Add(newAddress);
                            origAddresses = newAddresses.ToArray();
                        }
                        break;
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < origAddresses.Length) {
                            // newAddresses holds the same AddressData objects as origAddresses, so
                            // binding onto the list item also changes the element of the array
                            // that came from TempData.
                            if (TryUpdateModel<AddressData>(newAddresses[selectedIndex])) {
                                if (newAddresses[selectedIndex].text != null && newAddresses[selectedIndex].text.StartsWith("+")) {
                                    parsedAddress = new CountryResult(newAddresses[selectedIndex].text);
                                    newAddresses[selectedIndex].text = parsedAddress.address;
                                    newAddresses[selectedIndex].countryid = parsedAddress.countryid;
                                }
                                origAddresses = newAddresses.ToArray();
                            }
                        }
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < origAddresses.Length) {
                            newAddresses.RemoveAt(selectedIndex);
                            origAddresses = newAddresses.ToArray();
                        }
                        break;
                    default:
                        break;
                }
            }
            // The array is stored back on every call, unknown actions included, so the next dialog
            // or ZoneAction still finds it.
            TempData["VoIPZone"] = origAddresses;
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._AddressList + ".cshtml", newAddresses.ToArray());
        }

        /// <summary>
        /// Follows the same flow as AddressDialog over the same TempData array, but renders the
        /// Skype address dialog.
        /// </summary>
        [HttpPost]
        public virtual ActionResult SkypeAddressDialog(string actionType, int selectedIndex) {
            AddressData data = null;
            AddressData[] origAddresses = TempData["VoIPZone"] as AddressData[];
            TempData["VoIPZone"] = origAddresses;
            try {
                if (actionType != "add" && selectedIndex >= 0) {
                    data = origAddresses[selectedIndex];
                } else {
                    actionType = "add";
                }
            } catch (NullReferenceException) { }

            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditSkypeAddressDialog, data);
        }
        /// <summary>
        /// Unlike AddressAction, entries come straight from the raw form field "text" into
        /// phonetext, with no model binding and no "+" parsing, and countryid is always null. Edit
        /// replaces the whole entry, so other fields of the old entry are dropped.
        /// </summary>
        [HttpPost]
        public virtual ActionResult SkypeAddressAction(string actionType, int selectedIndex, FormCollection formCollection) {
            List<AddressData> newAddresses = null;
            AddressData[] origAddresses = TempData["VoIPZone"] as AddressData[];
            try {
                newAddresses = new List<AddressData>(origAddresses);
            } catch (NullReferenceException) { }

            if (newAddresses != null) {
                switch (actionType) {
                    case "add":
                        newAddresses.Add(new AddressData() { phonetext = formCollection["text"], countryid = null });
                        origAddresses = newAddresses.ToArray();
                        break;
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < origAddresses.Length) {
                            newAddresses[selectedIndex] = new AddressData() { phonetext = formCollection["text"], countryid = null };
                            origAddresses = newAddresses.ToArray();
                        }
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < origAddresses.Length) {
                            newAddresses.RemoveAt(selectedIndex);
                            origAddresses = newAddresses.ToArray();
                        }
                        break;
                    default:
                        break;
                }
            }
            TempData["VoIPZone"] = origAddresses;
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._AddressList + ".cshtml", newAddresses.ToArray());
        }

        /// <summary>
        /// Appends default templates to the subzones of the zone with usagetype 0, from the
        /// phonezones list, and the zone with usagetype 2, from the smszones list. Existing
        /// subzones are kept, so calling this twice appends the templates twice.
        /// </summary>
        [HttpPost]
        public virtual ActionResult LoadZones() {
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            string isoSymbol = siteconfigModel.Configuration.garmevanconfiguration.sitecash.currency.isosymbol;
            DefaultZonesData defaultDataTemplates = null;
            List<ZoneData> voipZones = null;
            List<ZoneData> smsZones = null;
            int voipIndex = 0, smsIndex = 0;

            k_EnvironmentDescription env = new k_EnvironmentDescription();
            Utilities.EnsureGarmeVanDir(env);
			String sitePhoneDir = env.ExpandPath(System.Configuration.ConfigurationManager.AppSettings["SitePhoneDir"]);
			// The path is the expanded SitePhoneDir joined by plain concatenation with
			// "DefaultZone.<iso>.xml", for example "DefaultZone.EUR.xml" for isosymbol EUR, so the
			// setting needs a trailing separator. Without a local file for the currency, the USD
			// file is loaded.
			FileInfo file = new FileInfo(sitePhoneDir + "DefaultZone." + isoSymbol + ".xml");
            if (file.Exists) {
                defaultDataTemplates = DefaultZoneLoader.Load(sitePhoneDir + "DefaultZone." + isoSymbol + ".xml");
            } else {
                defaultDataTemplates = DefaultZoneLoader.Load(sitePhoneDir + "DefaultZone.USD.xml");
            }

            // Finds the last zone with usagetype 0 and the last with usagetype 2. If none matches,
            // the index stays 0 and the templates go to the first zone.
            for (int i = 0; i < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone.Length; i++) {
                switch (siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[i].usagetype) {
                    case 0:
                        voipIndex = i;
                        break;
                    case 2:
                        smsIndex = i;
                        break;
                    default:
                        break;
                }
            }

            // Missing subzone containers are created first. A NullReferenceException along the
            // configuration path is swallowed here.
            try {
                if (siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[voipIndex].zones == null) {
                    siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[voipIndex].zones = new ZonesData();
                }
                voipZones = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[voipIndex].zones.zone);
                if (siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[smsIndex].zones == null) {
                    siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[smsIndex].zones = new ZonesData();
                }
                smsZones = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[smsIndex].zones.zone);
            } catch (NullReferenceException) { }
            for (int i = 0; i < defaultDataTemplates.phonezones.phonezones.Count; i++) {
                // A phone template with nameid 65359 is inserted at position 0, ahead of existing
                // subzones, and all other templates are appended in file order.
                if (defaultDataTemplates.phonezones.phonezones[i].nameid == 65359)
                    voipZones.Insert(0, defaultDataTemplates.phonezones.phonezones[i].toZoneData());
                else
                    voipZones.Add(defaultDataTemplates.phonezones.phonezones[i].toZoneData());
            }
            for (int i = 0; i < defaultDataTemplates.smszones.smszones.Count; i++) {
                smsZones.Add(defaultDataTemplates.smszones.smszones[i].toZoneData());
            }

            // When voipIndex equals smsIndex, the second assignment replaces the first, so that
            // zone ends up with only the SMS templates added.
            siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[voipIndex].zones.zone = voipZones.ToArray();
            siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[smsIndex].zones.zone = smsZones.ToArray();
            List<ZoneData> zonesList = null;
            try {
                zonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone);
            } catch (NullReferenceException) { }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ZonesList + ".cshtml", zonesList.ToArray());
        }
        /// <summary>
        /// Removes every subzone whose category is Default from each top-level zone that has a
        /// subzone array. Other subzones and the top-level zones stay, and the zone list is then
        /// rendered.
        /// </summary>
        [HttpPost]
        public virtual ActionResult UnloadZones() {
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            List<ZoneData> voipZones = null;
            for (int i = 0; i < siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone.Length; i++) {
                if (siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[i].zones != null && siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[i].zones.zone != null) {
                    voipZones = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[i].zones.zone);
                    voipZones.RemoveAll(item => { return (item.category == (int)ZoneData.ZoneCategory.Default); });
                    siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone[i].zones.zone = voipZones.ToArray();
                }
            }

            List<ZoneData> zonesList = null;
            try {
                zonesList = new List<ZoneData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.zones.zone);
            } catch (NullReferenceException) { }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ZonesList + ".cshtml", zonesList.ToArray());
        }

        /// <summary>
        /// Downloads the zone file for the configured currency from the repository into
        /// SitePhoneDir, then replaces the Default subzones with the new templates. The repository
        /// is the SitePhoneZonesUrl setting, or a built-in address when the setting is absent.
        /// </summary>
        [HttpPost]
        public virtual ActionResult UpdateZoneData() {
            String repo = System.Configuration.ConfigurationManager.AppSettings["SitePhoneZonesUrl"] ?? "http://www.zones-vendor.example/SitePhone/Zones/";
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            string isoSymbol = siteconfigModel.Configuration.garmevanconfiguration.sitecash.currency.isosymbol;
            k_EnvironmentDescription env = new k_EnvironmentDescription();
            Utilities.EnsureGarmeVanDir(env);
            String sitePhoneDir = env.ExpandPath(System.Configuration.ConfigurationManager.AppSettings["SitePhoneDir"]);

            // If the currency file is reachable, it is downloaded. Otherwise, unless the host
            // itself is unreachable, the USD file is tried. If both fail, or there is no host, the
            // response is status 503 and the configuration is untouched.
            WebTestResult result = GetWebFileStatus(repo + "DefaultZone." + isoSymbol + ".xml");
            if (result == WebTestResult.STATUS_OK) {
                DownloadFile(repo + "DefaultZone." + isoSymbol + ".xml", sitePhoneDir + "DefaultZone." + isoSymbol + ".xml");
            } else if (result != WebTestResult.STATUS_NO_HOST) {
                if (GetWebFileStatus(repo + "DefaultZone.USD.xml") == WebTestResult.STATUS_OK) {
                    DownloadFile(repo + "DefaultZone.USD.xml", sitePhoneDir + "DefaultZone.USD.xml");
                } else {
                    return new HttpStatusCodeResult(503);
                }
            } else {
                return new HttpStatusCodeResult(503);
            }

            // UnloadZones runs first so the templates already present are dropped before LoadZones
            // appends fresh ones. Its view result is discarded, and only its changes to the
            // configuration matter.
            UnloadZones();
            return LoadZones();
        }
        /// <summary>
        /// Returns JSON with "local" and "remote" versions of one file name: the currency file if
        /// it exists locally, otherwise the USD file. For example, a local EUR file at version 7
        /// and a remote one at 9 give local 7 and remote 9. A source that cannot be read counts as
        /// 0.
        /// </summary>
        [HttpPost]
        public virtual JsonResult VersionNumbers() {
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            string isoSymbol = siteconfigModel.Configuration.garmevanconfiguration.sitecash.currency.isosymbol;
            k_EnvironmentDescription env = new k_EnvironmentDescription();
            Utilities.EnsureGarmeVanDir(env);
			String sitePhoneDir = env.ExpandPath(System.Configuration.ConfigurationManager.AppSettings["SitePhoneDir"]);
            String repo = System.Configuration.ConfigurationManager.AppSettings["SitePhoneZonesUrl"] ?? "http://www.zones-vendor.example/SitePhone/Zones/";
            Dictionary<string, int> version = new Dictionary<string, int>();
			FileInfo file = new FileInfo(sitePhoneDir + "DefaultZone." + isoSymbol + ".xml");
            
            if (file.Exists) {
                version.Add("local", GetFilePatcherNumber(sitePhoneDir + "DefaultZone." + isoSymbol + ".xml"));
                version.Add("remote", GetFilePatcherNumber(repo + "DefaultZone." + isoSymbol + ".xml"));
            } else {
                version.Add("local", GetFilePatcherNumber(sitePhoneDir + "DefaultZone.USD.xml"));
                version.Add("remote", GetFilePatcherNumber(repo + "DefaultZone.USD.xml"));
            }            
            return Json(version);
        }

        /// <summary>
        /// Reads the XML at path, which may be a local file or a URL since XmlTextReader accepts
        /// both. It returns the integer text of the first "file-version" element and stops scanning
        /// once the version is non-zero. A missing element, an unreachable source or non-numeric
        /// text yields 0, because every exception is swallowed.
        /// </summary>
        private int GetFilePatcherNumber(String path) {
            XmlTextReader reader = new XmlTextReader(path);
            // DTD declarations are skipped rather than processed, so a document that carries one
            // is still read.
            reader.DtdProcessing = DtdProcessing.Ignore;
            int version = 0;
            try {
                while (version == 0 && reader.Read()) {
                    if (reader.Name == "file-version") {
                        // Moves from the element start to its text node, whose Value holds the
                        // number. An empty element gives an empty value, and the parse failure
                        // ends the scan with 0.
                        reader.Read();
                        version = Int32.Parse(reader.Value);
                    }
                }
            } catch (Exception) { } finally {
                // Closing in finally releases the file or connection on every path, including a
                // swallowed exception.
                reader.Close();
            }
            return version;
        }
        /// <summary>
        /// Opens the service editor for entry selectedIndex of the visualization service list, or a
        /// new ServiceData for add. A null along the configuration path leaves data null.
        /// </summary>
        [HttpPost]
        public virtual ActionResult ServiceDialog(string actionType, int selectedIndex) {
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            MvcApplication.Host.Countries.SortByName();

            ServiceData data = null;
            try {
                if (actionType != "add" && selectedIndex >= 0) {
                    data = siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service[selectedIndex];
                } else {
                    actionType = "add";
                    data = new ServiceData();
                }
            } catch (NullReferenceException) { }

            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditServiceAddressDialog, data);
        }

        /// <summary>
        /// Unlike zone addresses, services are edited directly in the configuration model, with no
        /// TempData step.
        /// </summary>
        [HttpPost]
        public virtual ActionResult ServiceAction(string actionType, int selectedIndex) {
            List<ServiceData> addresses = null;
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            CountryResult parsedAddress = null;
            
            try {
                addresses = new List<ServiceData>(siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service);
            } catch (NullReferenceException) { }

            if (addresses != null) {
                switch (actionType) {
                    case "add":
                        ServiceData newAddress = new ServiceData();
                        if (TryUpdateModel<ServiceData>(newAddress)) {
                            if (newAddress.address.StartsWith("+") && newAddress.mode != ServiceData.ServiceMode.Web) {
                                parsedAddress = new CountryResult(newAddress.address);
                                newAddress.address = parsedAddress.address;
                                newAddress.countryid = parsedAddress.countryid;
                            } else if (newAddress.mode == ServiceData.ServiceMode.VoIP) {
                                newAddress.address = Regex.Replace(newAddress.address, "[^.0-9]", String.Empty);
                            }
                            addresses.Add(newAddress);
                            siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service = addresses.ToArray();
                        }
                        break;
                    case "edit":
                        if (selectedIndex >= 0 && selectedIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service.Length) {
                            if (TryUpdateModel<ServiceData>(addresses[selectedIndex])) {
                                if (addresses[selectedIndex].address.StartsWith("+") && addresses[selectedIndex].mode != ServiceData.ServiceMode.Web) {
                                    parsedAddress = new CountryResult(addresses[selectedIndex].address);
                                    addresses[selectedIndex].address = parsedAddress.address;
                                    addresses[selectedIndex].countryid = parsedAddress.countryid;
                                } else if (addresses[selectedIndex].mode == ServiceData.ServiceMode.VoIP) {
                                    addresses[selectedIndex].address = Regex.Replace(addresses[selectedIndex].address, "[^.0-9]", String.Empty);
                                }
                            }
                            // The array is written back whether or not binding succeeded.
                            siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service = addresses.ToArray();
                        }
                        break;
                    case "delete":
                        if (selectedIndex >= 0 && selectedIndex < siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service.Length) {
                            addresses.RemoveAt(selectedIndex);
                            siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service = addresses.ToArray();
                        }
                        break;
                    default:
                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ServiceList + ".cshtml", addresses.ToArray());
        }

        /// <summary>
        /// Reorders services to match serviceOrder, a comma-separated list of ServiceID values.
        /// With IDs A, B and C and serviceOrder "C,A,B", the array becomes C, A, B. Returns null,
        /// which MVC sends as an empty response.
        /// </summary>
        [HttpPost]
        public virtual JsonResult ChangeServiceOrder(string serviceOrder) {
            ScopeDataModel<GarmeVanConfiguration> siteconfigModel = GetCurrentConfigModel();
            var services = siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service;
            var newServices = new ServiceData[siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service.Length];
            string[] sOrder = serviceOrder.Split(',');
            if (sOrder.Length == newServices.Length) {
                for (int newInd = 0; newInd < newServices.Length; newInd++) {
                    for (int oldInd = 0; oldInd < services.Length; oldInd++) {
                        if (services[oldInd].ServiceID == sOrder[newInd]) {
                            newServices[newInd] = services[oldInd];
                            break;
                        }
                    }
                }
            }
            // The new order is applied only when the counts match and every position found a
            // service, so an unknown ID leaves the order unchanged.
            if (sOrder.Length == newServices.Length && newServices.All(s => s != null))
                siteconfigModel.Configuration.garmevanconfiguration.sitephone.visualization.service = newServices;
            return null;
        }
    }
}
