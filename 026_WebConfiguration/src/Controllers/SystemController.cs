using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Dralevio.Client.Configuration.Common;
using Dralevio.Client.Configuration.GarmeVan;
using Dralevio.Common.Diagnostics;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;
using Web.Configuration.Help;

namespace Web.Configuration.Controllers
{
    /// <summary>
    /// Settings of the kiosk's system: its number and currency format (the regional settings
    /// that the configuration's currency is read from), help pages, the site's notices and the
    /// Windows logon of the kiosk's user.
    /// </summary>
    public class SystemController : DralevioController
    {
        private const string International = @"HKEY_CURRENT_USER\Control Panel\International";
        private const string WebConfigKey = @"HKEY_LOCAL_MACHINE\" + Utilities.SubKeyName + @"\WebConfig";

        private static object FormatData(CurrencyData currency, string listsep)
        {
            return new
            {
                currency = currency.symbol,
                currency.isosymbol,
                currency.digits,
                currency.placement,
                currency.locale,
                currency.decimalseperator,
                currency.currencygroupseperator,
                currency.currencyseperator,
                currencygroupsize = string.Join(";", currency.currencygroupsize),
                listsep
            };
        }

        /// <summary>
        /// The format of the configuration's currency, with the separators of the system.
        /// </summary>
        public virtual JsonResult GetFormatData()
        {
            CurrencyData currency = GetCurrentConfigModel().Configuration.garmevanconfiguration.sitecash.currency;
            return Json(FormatData(currency, (string)new SystemRegistry().ReadValue(International, "sList", "")), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Makes the format the system's (its regional settings) and the configuration's: a new
        /// currency read from the system when isNew, else the configuration's currency changed.
        /// </summary>
        [HttpPost]
        public virtual JsonResult SetFormatData(bool isNew, string currency, int digits, int placement, int locale, string decimalseperator, string currencygroupseperator, string currencyseperator, string currencygroupsize, string listsep)
        {
            var registry = new SystemRegistry();
            registry.WriteValue(International, "LocaleName", CultureInfo.GetCultureInfo(locale).Name);
            registry.WriteValue(International, "Locale", locale.ToString("X8"));
            registry.WriteValue(International, "sCurrency", currency);
            registry.WriteValue(International, "iDigits", digits.ToString("X"));
            registry.WriteValue(International, "iCurrency", placement.ToString("X"));
            registry.WriteValue(International, "sDecimal", decimalseperator);
            registry.WriteValue(International, "sMonThousandSep", currencygroupseperator);
            registry.WriteValue(International, "sMonDecimalSep", currencyseperator);
            registry.WriteValue(International, "sMonGrouping", currencygroupsize);
            registry.WriteValue(International, "sList", listsep);

            SiteCashPluginData sitecash = GetCurrentConfigModel().Configuration.garmevanconfiguration.sitecash;
            if (isNew)
            {
                sitecash.currency = new CurrencyData();
            }
            else
            {
                sitecash.currency.locale = locale;
                sitecash.currency.symbol = currency;
                sitecash.currency.isosymbol = new RegionInfo(locale).ISOCurrencySymbol;
                sitecash.currency.digits = digits;
                sitecash.currency.placement = placement;
                sitecash.currency.decimalseperator = decimalseperator;
                sitecash.currency.currencygroupseperator = currencygroupseperator;
                sitecash.currency.currencyseperator = currencyseperator;
                sitecash.currency.currencygroupsize = currencygroupsize.Split(';').Select(int.Parse).ToArray();
            }
            return GetFormatData();
        }

        /// <summary>
        /// The format that the language of the configuration's currency has by default.
        /// </summary>
        public virtual JsonResult GetDefaultData()
        {
            int locale = GetCurrentConfigModel().Configuration.garmevanconfiguration.sitecash.currency.locale;
            CultureInfo culture = CultureInfo.GetCultureInfo(locale);
            NumberFormatInfo format = culture.NumberFormat;
            return Json(new
            {
                currency = format.CurrencySymbol,
                isosymbol = new RegionInfo(locale).ISOCurrencySymbol,
                digits = format.CurrencyDecimalDigits,
                placement = format.CurrencyPositivePattern,
                locale,
                decimalseperator = format.NumberDecimalSeparator,
                currencygroupseperator = format.CurrencyGroupSeparator,
                currencyseperator = format.CurrencyDecimalSeparator,
                currencygroupsize = string.Join(";", format.CurrencyGroupSizes),
                listsep = culture.TextInfo.ListSeparator
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The ISO symbol of the currency of the country of LCID (as the configuration's currency
        /// takes it from its locale).
        /// </summary>
        public virtual JsonResult GetISOFromLCID(int LCID)
        {
            return Json(new RegionInfo(LCID).ISOCurrencySymbol, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The help page of a help id: an address of the site, or of the web when extern; null
        /// for an unknown id.
        /// </summary>
        public virtual JsonResult GetHelpPath(int Id)
        {
            HelpItemData help = MvcApplication.Host.Help.getHelp(Id);
            return Json(help == null ? null : new { help.url, help.isExtern }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The site's notices (the start notice, the screen-saver notice and the version history)
        /// are shown until their dialog's form is sent with dontshow checked.
        /// </summary>
        private static bool DontShow(FormCollection formCollection)
        {
            return (formCollection["dontshow"] ?? "").StartsWith("true");
        }

        [HttpPost]
        public virtual JsonResult GarmeVanNoticeAction(FormCollection formCollection)
        {
            new SystemRegistry().WriteValue(WebConfigKey, "ShowNotice", DontShow(formCollection) ? "0" : "1");
            return Json(true);
        }

        [HttpPost]
        public virtual JsonResult GarmeVanScreenNoticeAction(FormCollection formCollection)
        {
            new SystemRegistry().WriteValue(WebConfigKey, "ShowScreenNotice", DontShow(formCollection) ? "0" : "1");
            return Json(true);
        }

        /// <summary>
        /// The version history is shown again when the site has a newer one.
        /// </summary>
        [HttpPost]
        public virtual JsonResult GarmeVanVersionHistoryAction(FormCollection formCollection)
        {
            new SystemRegistry().WriteValue(WebConfigKey, "VersionHistoryShown", DontShow(formCollection) ? MvcApplication.Host.VersionHistory.Version : "");
            return Json(true);
        }

        /// <summary>
        /// Whether Windows takes the user's password (a logon of the account at the domain, or at
        /// the kiosk's computer when none is given); Windows only.
        /// </summary>
        [HttpPost]
        public virtual JsonResult TestLogon(string domain, string username, string password, string currentcomputer)
        {
            return Json(k_AutoLogonHelper.TestLogon(string.IsNullOrEmpty(domain) ? currentcomputer : domain, username, password));
        }

        /// <summary>
        /// Whether a password is the configuration's secondary password.
        /// </summary>
        [HttpPost]
        public virtual JsonResult IsPasswordEqualSecondary(string password)
        {
            return Json(password == GetCurrentConfigModel().Configuration.garmevanconfiguration.password.secondarypassword.passwordstring);
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "System";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public SystemController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected SystemController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string GetFormatData = "GetFormatData";
            public readonly string SetFormatData = "SetFormatData";
            public readonly string GetDefaultData = "GetDefaultData";
            public readonly string GetISOFromLCID = "GetISOFromLCID";
            public readonly string GetHelpPath = "GetHelpPath";
            public readonly string GarmeVanNoticeAction = "GarmeVanNoticeAction";
            public readonly string GarmeVanScreenNoticeAction = "GarmeVanScreenNoticeAction";
            public readonly string GarmeVanVersionHistoryAction = "GarmeVanVersionHistoryAction";
            public readonly string TestLogon = "TestLogon";
            public readonly string IsPasswordEqualSecondary = "IsPasswordEqualSecondary";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        #endregion
    }
}
