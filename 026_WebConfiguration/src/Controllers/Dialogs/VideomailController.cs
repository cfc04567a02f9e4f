/*
 * Resets the site camera settings of the current configuration model by replacing them with a
 * fresh SiteCamPluginData, and answers the post with JSON true.
 */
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
    public partial class VideomailController : DralevioController
    {

        [HttpPost]
        public virtual JsonResult Reset()
        {
            var page = GetCurrentConfigModel();
            page.Configuration.garmevanconfiguration.sitecam = new SiteCamPluginData();
            return Json(true);
        }
    }
}
