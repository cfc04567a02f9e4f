using System.CodeDom.Compiler;
using System.Linq;
using System.Web.Mvc;
using RenmeVan;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Web.Configuration.KnowledgebaseService;
using Dralevio.Client.Configuration.GarmeVan;
using Dralevio.Common;

namespace Web.Configuration.Controllers
{
    public class OnlineController : Controller
    {
        [HttpGet]
        public virtual JsonResult Search(string SearchString)
        {

            ICollection<ContentPage> pages = MvcApplication.Host.PageData.GetContentPages();
            Collection<ContentPage> results = new Collection<ContentPage>();
            foreach (ContentPage page in pages)
            {
                foreach (ContentPage subpage in page.Subpages)
                {
                    foreach (SearchStrings searchString in subpage.SearchStrings)
                    {
                        if (searchString.String.ToLower().Contains(SearchString.ToLower()) && !results.Contains(subpage))
                        {
                            results.Add(subpage);
                        }
                    }
                }
            }

            return Json(results, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public virtual JsonResult SearchOnline(string SearchString)
        {
            KbSoapClient sc = new KbSoapClient("KbSoap");
            {
                {
                    int LCID = -1;
                    if ((MvcApplication.Host.StringTable.ActiveLcid | 1024) != 1031)
                    {
                        LCID = MvcApplication.Host.StringTable.ActiveLcid;
                    }

                    int totEntries = 0;
                    k_Entry[] searchresult = null;
                    try
                    {
                        searchresult = sc.SearchSpecificWithTotal(out totEntries, SearchString, 5, LCID, e_KBTypes.Csc);
                    }
                    catch (Exception)
                    {
                    }

                    return Json(new { SearchResult = searchresult, Total = totEntries }, JsonRequestBehavior.AllowGet);
                }
            }
        }

        [HttpGet]
        public virtual JsonResult GetCurrentVersion()
        {
            var environmentDescription = new k_EnvironmentDescription();

            string garmeVanFolder = Utilities.EnsureGarmeVanDir(environmentDescription);
            string garmeVanExePath = garmeVanFolder + "\\GarmeVan.exe";
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(garmeVanExePath);
            System.IO.FileInfo exe = new System.IO.FileInfo(garmeVanExePath);

            return Json(new { Version = versionInfo.FileVersion, DateCreated = exe.CreationTime.ToShortDateString() }, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public virtual JsonResult GetVersion()
        {
            UpdateVersionService.ServiceSoapClient sc = (UpdateVersionService.ServiceSoapClient)MvcApplication.WebserviceFactory.ConnectToService<UpdateVersionService.IService>("");
            { 
            {
                UpdateVersionService.VersionInfo latestVersion = sc.GetLastVersion("GarmeVan");

                // format version as Major.Minor.Build
                string version = latestVersion.Version.Major + "." + latestVersion.Version.Minor + "." + latestVersion.Version.Build;
                
                return Json(new { Version = version, DateCreated = latestVersion.DatePublished.ToShortDateString() }, JsonRequestBehavior.AllowGet);
            }}
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Online";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public OnlineController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected OnlineController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            IT4MVCActionResult callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public JsonResult Search()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.Search);
        }

        [NonAction]
        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public JsonResult SearchOnline()
        {
            return new T4MVC_JsonResult(Area, Name, ActionNames.SearchOnline);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public OnlineController Actions
        {
            get { return MVC.Online; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views
        {
            get { return s_views; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string Search = "Search";
            public readonly string SearchOnline = "SearchOnline";
            public readonly string GetCurrentVersion = "GetCurrentVersion";
            public readonly string GetVersion = "GetVersion";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames
        {
        }

        #endregion

    }
}
