using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using RenmeVan.Data.GarmeVanConfiguration;
using RenmeVan.Data;
using Newtonsoft.Json;
using RenmeVan;
using System.ServiceModel;
using System.Web.Security;
using Dralevio.Common;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Diagnostics;
namespace Web.Configuration.Controllers.Dialogs
{
    public class PaymentDevicesController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult ZoneRatesDialog(string actionType, int selectedIndex)
        {
            var model = GetCurrentConfigModel();
            UrlZoneData zoneRate = null;
            try
            {
                if ((actionType != "add") && (selectedIndex >= 0))
                {
                    zoneRate = model.Configuration.garmevanconfiguration.sitecash.urlzone[selectedIndex];
                }
                else
                {
                    actionType = "add";
                    zoneRate = new UrlZoneData();
                }

            }
            catch (NullReferenceException)
            {
                actionType = "add";
                zoneRate = new UrlZoneData();
            }

            ViewBag.actionType = actionType;
            ViewBag.selectedIndex = selectedIndex;
            TempData["ZoneRatesSearchPattern"] = zoneRate.GetPlainUrlDataClone();

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditZoneRatesDialog, zoneRate);
        }

        [HttpPost]
        public virtual ActionResult ZoneRatesAction(string actionType, int selectedIndex)
        {
            List<UrlZoneData> zoneRates = null;
            var model = GetCurrentConfigModel();

            ViewBag.currency = model.Configuration.garmevanconfiguration.sitecash.currency.symbol;
            ViewBag.digits = model.Configuration.garmevanconfiguration.sitecash.currency.digits;
            
            try
            {
                zoneRates = new List<UrlZoneData>(model.Configuration.garmevanconfiguration.sitecash.urlzone ?? new UrlZoneData[0]);
            }
            catch (NullReferenceException)
            {
            }

            PlainUrlData[] patterns = TempData["ZoneRatesSearchPattern"] as PlainUrlData[];

            if (zoneRates != null)
            {
                switch (actionType)
                {
                    case ("add"):
                    default:
                        
                        var zoneRateItemAdd = new UrlZoneData();

                        if (TryUpdateModel(zoneRateItemAdd))
                        {
                            zoneRateItemAdd.url = patterns;
                            zoneRates.Add(zoneRateItemAdd);
                            model.Configuration.garmevanconfiguration.sitecash.urlzone = zoneRates.ToArray();
                        }

                        break;
                    case ("edit"):
                        if ((selectedIndex >= 0) && (selectedIndex < zoneRates.Count))
                        {
                            var zoneRateItemEdit = zoneRates[selectedIndex];
                            
                            TryUpdateModel(zoneRateItemEdit);
                            zoneRateItemEdit.url = patterns;
                            model.Configuration.garmevanconfiguration.sitecash.urlzone = zoneRates.ToArray();
                            break;
                        }

                        goto case ("add");
                    case ("delete"):

                        if ((selectedIndex >= 0) && (selectedIndex < zoneRates.Count))
                        {
                            zoneRates.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.sitecash.urlzone = zoneRates.ToArray();
                        }

                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._ZoneRatesList + ".cshtml", zoneRates.ToArray());
        }

        [HttpPost]
        public virtual ActionResult SearchPatternUrlDialog(string actionType, int selectedIndex)
        {
            PlainUrlData searchPattern = null;
            PlainUrlData[] patterns = TempData["ZoneRatesSearchPattern"] as PlainUrlData[];

            TempData["ZoneRatesSearchPattern"] = patterns;

            try
            {
                if ((actionType != "add") && (selectedIndex >= 0))
                {
                    // this may fail due to object removal during the editing/adding process
                    searchPattern = patterns[selectedIndex];
                }
                else
                {
                    actionType = "add";
                }

            }
            catch (NullReferenceException)
            {
            }
            catch (IndexOutOfRangeException)
            {
            }
            
            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditSearchPatternDialog, searchPattern);
        }

        [HttpPost]
        public virtual ActionResult SearchPatternUrlAction(string actionType, int selectedIndex)
        {
            // first of all, we need to get the temp data
            List<PlainUrlData> urlList = null;
            PlainUrlData[] patterns = TempData["ZoneRatesSearchPattern"] as PlainUrlData[];

            try
            {
                urlList = new List<PlainUrlData>(patterns ?? new PlainUrlData[0]);
            }
            catch (NullReferenceException)
            {
            }

            if (urlList != null)
            {
                switch (actionType)
                {
                    case ("add"):
                    default:
                        PlainUrlData urlDataAdd = new PlainUrlData();
                        if (TryUpdateModel(urlDataAdd))
                        {
                            urlList.Add(urlDataAdd);
                            patterns = urlList.ToArray();
                        }
                        
                        break;
                   case ("edit"):
                        if ((selectedIndex >= 0) && (selectedIndex < urlList.Count))
                        {
                            PlainUrlData urlDataEdit = urlList[selectedIndex];
                            TryUpdateModel(urlDataEdit);
                            patterns = urlList.ToArray();
                            break;
                        }

                        goto case ("add");
                   case ("delete"):
                        if ((selectedIndex >= 0) && (selectedIndex < urlList.Count))
                        {
                            urlList.RemoveAt(selectedIndex);
                            patterns = urlList.ToArray();
                        }

                        break; 
                }
            }
            
            // now it's time to update the temp data, so it will be possible to use it for zone rate updates inside the parent dialog ok action method
            TempData["ZoneRatesSearchPattern"] = patterns;
            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._DownloadAllowedUrlList + ".cshtml", urlList.ToArray());
        }

        [HttpPost]
        public virtual ActionResult TimeZoneDataDialog(string actionType, int selectedIndex)
        {
            var model = GetCurrentConfigModel();
            TimeZoneData timeZone = null;

            try
            {
                if ((actionType != "add") && (selectedIndex >= 0))
                {
                    timeZone = model.Configuration.garmevanconfiguration.sitecash.timezone[selectedIndex];
                }
                else
                {
                    actionType = "add";
                    timeZone = new TimeZoneData();
                }
            }
            catch (NullReferenceException)
            {
            }

            ViewBag.action = actionType;
            ViewBag.selectedIndex = selectedIndex;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditTimeZoneDataDialog, timeZone);
        }

        [HttpPost]
        public virtual ActionResult TimeZoneDataAction(string actionType, int selectedIndex, FormCollection formCollection)
        {
            List<TimeZoneData> timeZones = null;
            PriceData[] prices = new PriceData[24];
            double[] currencyCodes = new double[Kernel.NUMBER_OF_COLORS];
            var model = GetCurrentConfigModel();

            try
            {
                timeZones = new List<TimeZoneData>(model.Configuration.garmevanconfiguration.sitecash.timezone ?? new TimeZoneData[0]);
            }
            catch (NullReferenceException)
            {
            }

            if (timeZones != null)
            {
                switch (actionType)
                {
                    case ("add"):
                    default:
                        var timeZoneItemAdd = new TimeZoneData();

                        if (TryUpdateModel(timeZoneItemAdd))
                        {
                            // HTML form currency values to overal double environment
                            ReadPrices(formCollection, currencyCodes);
                            if (!ModelState.IsValid)
                                break;

                            for (int h = 0; h < Kernel.HOURS_IN_A_DAY; ++h)
                            {
                                prices[h] = new PriceData((h + 1));
                                prices[h].text = currencyCodes[timeZoneItemAdd.colordata[h]].ToString(CultureInfo.InvariantCulture);
                            }

                            timeZoneItemAdd.price = prices;
            
                            timeZones.Add(timeZoneItemAdd);
                            model.Configuration.garmevanconfiguration.sitecash.timezone = timeZones.ToArray();
                        }

                        break;
                    case ("edit"):
                        if ((selectedIndex >= 0) && (selectedIndex < timeZones.Count))
                        {
                            var timeZoneItemEdit = timeZones[selectedIndex];

                            TryUpdateModel(timeZoneItemEdit);

                            // HTML form currency values to overal double environment
                            ReadPrices(formCollection, currencyCodes);
                            if (!ModelState.IsValid)
                                break;

                            for (int h = 0; h < Kernel.HOURS_IN_A_DAY; ++h)
                            {
                                prices[h] = new PriceData((h + 1));
                                prices[h].text = currencyCodes[timeZoneItemEdit.colordata[h]].ToString(CultureInfo.InvariantCulture);
                            }

                            timeZoneItemEdit.price = prices;
                            model.Configuration.garmevanconfiguration.sitecash.timezone = timeZones.ToArray();
                            break;
                        }

                        goto case ("add");
                    case ("delete"):
                        if ((selectedIndex >= 0) && (selectedIndex < timeZones.Count))
                        {
                            timeZones.RemoveAt(selectedIndex);
                            model.Configuration.garmevanconfiguration.sitecash.timezone = timeZones.ToArray();
                        }

                        break;
                }
            }

            return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._TimeZoneList + ".cshtml", timeZones.ToArray());
        }

        /// <summary>
        /// Reads the price fields of the colors, in invariant form, into currencyCodes; a missing or
        /// empty field is 0. A value that is no number is refused through the model state, so the
        /// time zone is not stored.
        /// </summary>
        private void ReadPrices(FormCollection formCollection, double[] currencyCodes)
        {
            string[] names = { "GreyPrice", "BluePrice", "GreenPrice", "YellowPrice", "RedPrice" };
            for (int i = 0; i < names.Length; i++)
            {
                string value = formCollection[names[i]];
                if (!string.IsNullOrEmpty(value) && !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out currencyCodes[i]))
                    ModelState.AddModelError(names[i], string.Format("The value '{0}' is not valid for {1}.", value, names[i]));
            }
        }

        [HttpPost]
        public virtual JsonResult GetDayStatus()
        {
            var model = GetCurrentConfigModel();
            var timeZones = model.Configuration.garmevanconfiguration.sitecash.timezone;
            int[] daysOfTheWeek = new int[Kernel.DAYS_IN_A_WEEK];

            if ((timeZones != null) && (timeZones.Length > 0))
            {
                for (int d = 0; d < Kernel.DAYS_IN_A_WEEK; d++)
                {
                    for (int i = 0; i < timeZones.Length; i++)
                    {
                        if (timeZones[i].daydata[d] == true)
                        {
                            daysOfTheWeek[d] = 1;
                            break;
                        }
                    }
                }
            }

            return Json(daysOfTheWeek);
        }

        [HttpPost]
        public virtual JsonResult GetPriceData(Int32 Id)
        {
            var model = GetCurrentConfigModel();
            string[] timeZonesPrice = new string[Kernel.NUMBER_OF_COLORS];
            PriceData[] prices = null;
            int[] colorData = null;
            TimeZoneData timeZone = null;

            if ((Id == -1) || ((model.Configuration.garmevanconfiguration.sitecash.timezone != null) && (Id < model.Configuration.garmevanconfiguration.sitecash.timezone.Length)))
            {
                if (Id == -1)
                {
                    timeZone = new TimeZoneData();
                }
                else
                {
                    timeZone = model.Configuration.garmevanconfiguration.sitecash.timezone[Id];
                }

                prices = timeZone.price;
                colorData = timeZone.colordata;

                if ((prices != null) && (prices.Length > 0) && (colorData != null) && (colorData.Length > 0))
                {
                    for (int c = 0; c < Kernel.NUMBER_OF_COLORS; c++)
                    {
                        for (int h = 0; h < Kernel.HOURS_IN_A_DAY; h++)
                        {
                            timeZonesPrice[c] = string.Format(CultureInfo.InvariantCulture, "{0:n2}", new string[] { "0" });

                            if (colorData[h] == c)
                            {
                                timeZonesPrice[c] = prices[h].text_string;
                                break;
                            }
                        }
                    }
                }
            }

            return Json(timeZonesPrice);
        }

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "PaymentDevices";

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public PaymentDevicesController()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        protected PaymentDevicesController(T4MVC.Dummy d)
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            var callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult ZoneRatesDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneRatesDialog);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult ZoneRatesAction()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.ZoneRatesAction);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult SearchPatternUrlDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SearchPatternUrlDialog);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult SearchPatternUrlAction()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SearchPatternUrlAction);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult TimeZoneDataDialog()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TimeZoneDataDialog);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public ActionResult TimeZoneDataAction()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TimeZoneDataAction);
        }

        [NonAction]
        [DebuggerNonUserCode]
        [GeneratedCode("T4MVC", "2.0")]
        public JsonResult GetPriceData()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.GetPriceData);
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
        public PaymentDevicesController Actions
        {
            get { return MVC.PaymentDevices; }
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
            public readonly string ZoneRatesDialog = "ZoneRatesDialog";
            public readonly string ZoneRatesAction = "ZoneRatesAction";
            public readonly string SearchPatternUrlDialog = "SearchPatternUrlDialog";
            public readonly string SearchPatternUrlAction = "SearchPatternUrlAction";
            public readonly string TimeZoneDataDialog = "TimeZoneDataDialog";
            public readonly string TimeZoneDataAction = "TimeZoneDataAction";
            public readonly string GetDayStatus = "GetDayStatus";
            public readonly string GetPriceData = "GetPriceData";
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
    }
}
