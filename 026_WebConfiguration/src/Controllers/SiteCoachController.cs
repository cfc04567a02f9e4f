/*
 * Shows and replaces the site coach update URL of the current configuration. EditUpdateUrl renders
 * the dialog with the stored URL. UpdateUrl binds the posted form to a new object and returns no
 * result.
 */
using System.Web;
using System.Web.Mvc;
using RenmeVan.Data.GarmeVanConfiguration;
using RenmeVan;

namespace Web.Configuration.Controllers
{
    public partial class SiteCoachController : DralevioController
    {
        [HttpPost]
        public virtual ActionResult EditUpdateUrl()
        {
            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            PlainUrlData updateUrl = model.Configuration.garmevanconfiguration.sitecoach.updateurl;

            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._InsertEditContentFilterUpdateUrl, updateUrl);
        }

        [HttpPost]
        public virtual ActionResult UpdateUrl()
        {
            ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

            PlainUrlData updateUrl = model.Configuration.garmevanconfiguration.sitecoach.updateurl;

            var newUpdateUrl = new PlainUrlData();

            // The stored URL is replaced only when binding succeeds, so a failed binding keeps the
            // old value.
            if (TryUpdateModel(newUpdateUrl))
            {
                model.Configuration.garmevanconfiguration.sitecoach.updateurl = newUpdateUrl;
            }

            return null;
        }
    }
}
