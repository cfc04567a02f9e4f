using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Mvc;
using System.Xml;
using Dralevio.Longinus.ConfigEditor.GarmeVan;
using RenmeVan.Data.GarmeVanConfiguration;

namespace RenmeVan
{
    /// <summary>
    /// Whether a file on a web server can be had.
    /// </summary>
    public enum WebTestResult
    {
        STATUS_OK,
        STATUS_NO_HOST,
        STATUS_NO_FILE,
        Available = STATUS_OK
    }

    /// <summary>
    /// Base of the site's controllers: the configuration being edited lives in TempData (the
    /// session) from one request to the next.
    /// </summary>
    public class DralevioController : Controller
    {
        private const string CurrentConfigModelKey = "CurrentConfigModel";

        /// <summary>
        /// The configuration being edited; a new one with the defaults when there is none.
        /// </summary>
        protected ScopeDataModel<GarmeVanConfiguration> GetCurrentConfigModel()
        {
            var model = TempData[CurrentConfigModelKey] as ScopeDataModel<GarmeVanConfiguration>;
            if (model == null)
            {
                model = new ScopeDataModel<GarmeVanConfiguration>();
                AddCustomModelInitialization(model, true);
            }
            TempData[CurrentConfigModelKey] = model;
            return model;
        }

        /// <summary>
        /// Gets a model ready for editing once it has its document: the document is turned into
        /// typed data now, so a file or import that is no configuration fails the request that
        /// brought it. A new model has no document and keeps its defaults.
        /// </summary>
        protected void AddCustomModelInitialization(ScopeDataModel<GarmeVanConfiguration> model, bool isNew)
        {
            if (!isNew && model.Configuration.garmevanconfiguration == null)
                throw new InvalidOperationException("The document is no kiosk configuration.");
        }

        /// <summary>
        /// Makes the configuration file at path (none: a new configuration) the one being edited.
        /// </summary>
        protected void LoadConfig(string path)
        {
            var model = new ScopeDataModel<GarmeVanConfiguration>();
            bool isNew = string.IsNullOrEmpty(path);
            if (!isNew)
                model.ApplicationConfigurationPath = path;
            AddCustomModelInitialization(model, isNew);
            TempData[CurrentConfigModelKey] = model;
        }

        protected void DownloadFile(string url, string path)
        {
            using (var client = new WebClient())
                client.DownloadFile(url, path);
        }

        protected WebTestResult GetWebFileStatus(string url)
        {
            var request = WebRequest.Create(url);
            request.Method = "HEAD";
            try
            {
                using (request.GetResponse())
                    return WebTestResult.STATUS_OK;
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.NameResolutionFailure || e.Status == WebExceptionStatus.ConnectFailure)
                    return WebTestResult.STATUS_NO_HOST;
                return WebTestResult.STATUS_NO_FILE;
            }
        }

        /// <summary>
        /// A feature of a configuration (as GarmeVanTools finds it) that a licence must hold, and
        /// how a configuration stops using it.
        /// </summary>
        private class LicensedPart
        {
            public ClientProductFeatures Used;
            public LicensedFeatures Licence;
            public Action<GarmeVanConfig> SwitchOff;
        }

        private static readonly LicensedPart[] LicensedParts =
        {
            new LicensedPart { Used = ClientProductFeatures.PaymentOperations, Licence = LicensedFeatures.SiteCash, SwitchOff = config => config.sitecash.enabled = false },
            new LicensedPart { Used = ClientProductFeatures.InternetContentFilter, Licence = LicensedFeatures.SiteCoach, SwitchOff = config => config.sitecoach.enabled = false },
            new LicensedPart { Used = ClientProductFeatures.VideoMail, Licence = LicensedFeatures.SiteCam, SwitchOff = config => config.sitecam.enabled = false },
            new LicensedPart { Used = ClientProductFeatures.Telephony, Licence = LicensedFeatures.SitePhone, SwitchOff = config => config.sitephone.enabled = false },
            new LicensedPart { Used = ClientProductFeatures.TouchScreenKeyboard, Licence = LicensedFeatures.TouchScreen, SwitchOff = config => config.touchscreen.enable = false },
        };

        /// <summary>
        /// The parts the configuration uses that the licence's features (LicensedFeatures by name or
        /// number, as the licence gives them; anything else holds none) lack.
        /// </summary>
        private IEnumerable<LicensedPart> UnlicensedParts(string license)
        {
            LicensedFeatures licensed;
            if (!Enum.TryParse(license, true, out licensed))
                licensed = 0;
            ClientProductFeatures used = GarmeVanTools.MakeConfiguredFeatures(GetCurrentConfigModel().Configuration.GetData().OwnerDocument);
            return LicensedParts.Where(part => (used & part.Used) != 0 && (licensed & part.Licence) != part.Licence).ToList();
        }

        /// <summary>
        /// Binds the posted form onto the configuration being edited.
        /// </summary>
        private bool UpdateCurrentConfig()
        {
            return TryUpdateModel(GetCurrentConfigModel());
        }

        /// <summary>
        /// The refused fields with their messages.
        /// </summary>
        private Dictionary<string, string[]> ValidationErrors()
        {
            return ModelState.Where(field => field.Value.Errors.Count > 0)
                .ToDictionary(field => field.Key, field => field.Value.Errors.Select(error => error.ErrorMessage).ToArray());
        }

        /// <summary>
        /// Writes the configuration being edited to filePath as the export gives it (a window
        /// manager that is off keeps no rules) and shows the saved dialog. The kiosk reads its
        /// files as they are here (no key to encrypt with), so key is not used.
        /// </summary>
        [HttpPost]
        public virtual ActionResult SaveCurrentConfig(string filePath, string key)
        {
            GarmeVanConfig config = GetCurrentConfigModel().Configuration.garmevanconfiguration;
            if (!config.windowmanager.Enabled)
            {
                config.windowmanager.window = new WindowData[] { };
                config.windowmanager.lang = new LangData[] { };
            }
            XmlNode root = GetCurrentConfigModel().Configuration.GetChangedData();
            using (var writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true, IndentChars = "\t", NewLineHandling = NewLineHandling.Entitize }))
                root.OwnerDocument.WriteTo(writer);
            ViewBag.FilePath = filePath;
            return PartialView("~/Views/Shared/GarmeVanConfig/Dialogs/_ConfigSaved.cshtml");
        }

        /// <summary>
        /// The features the configuration uses that the licence lacks; an empty list passes.
        /// </summary>
        [HttpPost]
        public virtual ActionResult CheckCurrentConfig(string license)
        {
            return Json(new { unlicensed = UnlicensedParts(license).Select(part => part.Licence.ToString()).ToArray() });
        }

        /// <summary>
        /// Switches off what the configuration uses and the licence type lacks, then checks again.
        /// </summary>
        [HttpPost]
        public virtual ActionResult SetConfigToLicense(string LicenseType)
        {
            GarmeVanConfig config = GetCurrentConfigModel().Configuration.garmevanconfiguration;
            foreach (var part in UnlicensedParts(LicenseType))
                part.SwitchOff(config);
            return CheckCurrentConfig(LicenseType);
        }

        /// <summary>
        /// Takes the page's form before the page is left; before a change of language it marks the
        /// configuration to be kept over the main page's reload.
        /// </summary>
        [HttpPost]
        public virtual ActionResult TryUpdateConfig(int? changeLanguage)
        {
            bool valid = UpdateCurrentConfig();
            if (valid && changeLanguage.HasValue)
                TempData["LanguageChanged"] = changeLanguage.Value;
            return Json(new { valid, errors = ValidationErrors() });
        }

        /// <summary>
        /// Takes the page's form; the page to show next is the one asked for when the form was
        /// valid, else the page that was shown.
        /// </summary>
        [HttpPost]
        public virtual ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
        {
            bool valid = UpdateCurrentConfig();
            return Json(new { valid, page = valid ? TryLoadPageId : currentPageId, errors = ValidationErrors() });
        }

        /// <summary>
        /// Takes a dialog's form.
        /// </summary>
        [HttpPost]
        public virtual ActionResult UpdateConfigFromDialog()
        {
            bool valid = UpdateCurrentConfig();
            return Json(new { valid, errors = ValidationErrors() });
        }

        /// <summary>
        /// Takes a dialog's form and answers with its validation messages as HTML (none: valid).
        /// </summary>
        [HttpPost]
        public virtual ActionResult UpdateConfigFromDialogHtml()
        {
            UpdateCurrentConfig();
            return PartialView("~/Views/Shared/_DialogErrors.cshtml");
        }
    }
}
