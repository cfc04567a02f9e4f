using System;
using System.Xml;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Dralevio.Client.Configuration.GarmeVan;
using Dralevio.Common;
using System.Web.Configuration;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using System.Collections.Generic;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;


namespace Web.Configuration.Controllers.Dialogs
{
	public class MaintenanceController : DralevioController
    {
        // The vendor's program patcher file: the setting ProgramPatcherUrl, else the vendor's address.
        private static string ProgramPatcherUrl
        {
            get { return ConfigurationManager.AppSettings["ProgramPatcherUrl"] ?? "http://www.patches.example/Programpatcher/programpatcher.xml"; }
        }
        
        [HttpPost]
        public virtual ActionResult UpdateProgramPatcher()
        {
            IEnvironmentDescription env = new k_EnvironmentDescription();
            Utilities.EnsureGarmeVanDir(env);
            string fileName = env.ExpandPath(ConfigurationManager.AppSettings["ProgrammPatcher"]);
            WebTestResult status = GetWebFileStatus(ProgramPatcherUrl);

            if (status == WebTestResult.Available)
            {
                DownloadFile(ProgramPatcherUrl, fileName);
            }
            else
            {
                return new HttpStatusCodeResult(503);
            }
            
            return null;
        }


        [HttpPost]
        public virtual JsonResult VersionNumbers()
        {
            IEnvironmentDescription env = new k_EnvironmentDescription();
            Utilities.EnsureGarmeVanDir(env);
            string fileName = env.ExpandPath(ConfigurationManager.AppSettings["ProgrammPatcher"]);
            var response = new Dictionary<string, int>();
            response.Add("local", GetFilePatcherNumber(fileName));
            response.Add("remote", GetFilePatcherNumber(ProgramPatcherUrl));
            return Json(response);
        }


        private int GetFilePatcherNumber(string path)
        {
            XmlTextReader reader = new XmlTextReader(path);
            reader.DtdProcessing = DtdProcessing.Prohibit;
            int version = 0;
            try
            {
                while (version == 0 && reader.Read())
                {
                    if (reader.Name == "program-patcher")
                    {
                        version = int.Parse(reader.GetAttribute("version"));
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                reader.Close();
            }
            return version;
        }

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";
        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Maintenance";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public MaintenanceController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected MaintenanceController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected RedirectToRouteResult RedirectToAction(ActionResult result)
        {
            IT4MVCActionResult callInfo = T4Extensions.GetT4MVCResult(result);
            return RedirectToRoute(callInfo.RouteValueDictionary);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SaveCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult CheckCurrentConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult SetConfigToLicense()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult TryUpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
        }

        [NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionResult UpdateConfig()
        {
            return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public MaintenanceController Actions { get { return MVC.Maintenance; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames { get { return s_actions; } }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ViewNames Views { get { return s_views; } }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();
        private static readonly ViewNames s_views = new ViewNames();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string UpdateProgramPatcher = "UpdateProgramPatcher";
            public readonly string VersionNumbers = "VersionNumbers";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ViewNames
        {
        }
	}
}
