using System;
using System.Net;
using System.Web.Mvc;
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

        // The save, licence and update actions every controller offers; their bodies come with
        // issue #8.
        public virtual ActionResult SaveCurrentConfig(string filePath, string key) { throw new NotImplementedException(); }
        public virtual ActionResult CheckCurrentConfig(string license) { throw new NotImplementedException(); }
        public virtual ActionResult SetConfigToLicense(string LicenseType) { throw new NotImplementedException(); }
        public virtual ActionResult TryUpdateConfig(int? changeLanguage) { throw new NotImplementedException(); }
        public virtual ActionResult UpdateConfig(string currentPageId, string TryLoadPageId) { throw new NotImplementedException(); }
        public virtual ActionResult UpdateConfigFromDialog() { throw new NotImplementedException(); }
        public virtual ActionResult UpdateConfigFromDialogHtml() { throw new NotImplementedException(); }
    }
}
