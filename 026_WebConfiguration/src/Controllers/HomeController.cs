using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using RenmeVan;
using RenmeVan.Data.GarmeVanConfiguration;
using Dralevio.Common;
using Web.Configuration.UpdateVersionService;

namespace Web.Configuration.Controllers
{
	public class HomeController : DralevioController
	{
		public virtual ActionResult Index()
		{
			#region Current version of GarmeVan and LoadCurrentConfig
			k_EnvironmentDescription k_desc = new k_EnvironmentDescription();
			string GarmeVanDir = Dralevio.Client.Configuration.GarmeVan.Utilities.EnsureGarmeVanDir(k_desc);
			string filepath = GarmeVanDir + @"\GarmeVan.exe";
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filepath);
			FileInfo fileInfo = new FileInfo(filepath);
			ViewBag.VersionString = String.Format("{0}.{1} Build {2} ({3} {4})", versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, fileInfo.CreationTime.ToShortDateString(), fileInfo.CreationTime.ToShortTimeString());
			
			HttpCookie cookie;
			cookie = Request.Cookies["LoadConfig"];
			Request.Cookies.Remove("LoadConfig");
			HttpCookie cmdcookie = Request.Cookies["Skcmd"];
			Request.Cookies.Remove("Skcmd");
			MvcApplication.StringTable.ActiveLcid = Int32.Parse(Dralevio.Client.Configuration.GarmeVan.Utilities.GetRootRegString("LocaleID", CultureInfo.CurrentUICulture.LCID.ToString()));
			MvcApplication.StringTable.FallbackLcid = 1033;

			if (cookie != null && !String.IsNullOrEmpty(cookie.Value) && System.IO.File.Exists(HttpUtility.UrlDecode(cookie.Value)))
			{
				try
				{
					string filename = HttpUtility.UrlDecode(cookie.Value);
					LoadConfig(filename);
					string name = Path.GetFileName(filename);
					if (!String.IsNullOrEmpty(name))
						ViewBag.CurrentFileName = name;
					string path = Path.GetDirectoryName(filename);
					if (!String.IsNullOrEmpty(path))
						ViewBag.CurrentFilePath = path;
				}
				catch (Exception e)
				{
					LoadConfig("");
					if (e.StackTrace.Contains("SKSharedObjectsLib.IXMLCrypt.Decrypt"))
						ViewBag.ConfigLoadError = MvcApplication.StringTable[80000];
					else
						ViewBag.ConfigLoadError = MvcApplication.StringTable[10428];
				}
				finally
				{
					cookie.Expires = DateTime.Now.AddDays(-1d);
					Response.Cookies.Add(cookie);
				}
			}
			else
			{
				if (cookie != null && !String.IsNullOrEmpty(cookie.Value) && !System.IO.File.Exists(HttpUtility.UrlDecode(cookie.Value)))
					ViewBag.ConfigLoadError = MvcApplication.StringTable[10428];
				if (TempData["LanguageChanged"] != null)
					TempData.Remove("LanguageChanged");
				else
					TempData["CurrentConfigModel"] = null;
			}

			// saves sessions between relaods
			if (cmdcookie != null && !String.IsNullOrEmpty(cmdcookie.Value))
			{
				try
				{
					string[] cmds = cmdcookie.Value.Split('+');
					for (int i = 0; i < cmds.Length; i++)
					{
						switch (cmds[i])
						{
							case "show":
								ViewBag.ShowDialog = cmds[++i];
								break;
						}
					}
				}
				catch (Exception) { }
				finally
				{
					cmdcookie.Expires = DateTime.Now.AddDays(-1d);
					Response.Cookies.Add(cmdcookie);
				}
			}
			else
			{
				ViewBag.ShowDialog = "";
			}

			ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
			if (model.Configuration.garmevanconfiguration.windowmanager.Enabled && !MvcApplication.Host.WindowConfigLoader.IsLangListUpToDate(model.Configuration.garmevanconfiguration.windowmanager.lang))
				ViewBag.ShowWindowManagerUpdate = true;

			#endregion
			return View(model);
		}
		public virtual JsonResult GetUpdateVersion()
		{
			k_EnvironmentDescription k_desc = new k_EnvironmentDescription();
			string GarmeVanDir = Dralevio.Client.Configuration.GarmeVan.Utilities.EnsureGarmeVanDir(k_desc);
			string filepath = GarmeVanDir + @"\GarmeVan.exe";
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filepath);
			FileInfo fileInfo = new FileInfo(filepath);
			VersionInfo updateInfo = null;
			try
			{
				string ServiceType = "";
				switch (RenmeVan.StringTable.Instance.ActiveLcid % 1024)
				{
					case 7: // de
						ServiceType = "ServiceSoapDE";
						break;
					case 10: // es
						ServiceType = "ServiceSoapES";
						break;
					case 12: // fr
						ServiceType = "ServiceSoapFR";
						break;
					case 25: // ru
						ServiceType = "ServiceSoapRU";
						break;
					case 9:
					case 11:
					case 8:
					default:
						ServiceType = "ServiceSoapEN";
						break;
				}

				ServiceSoapClient soap = new ServiceSoapClient(ServiceType);
				updateInfo = soap.GetLastVersion("GarmeVan");
				if (updateInfo.Version.Major > versionInfo.FileMajorPart)
					ViewBag.UpdateAvailable = true;
				else if (updateInfo.Version.Minor > versionInfo.FileMinorPart)
					ViewBag.UpdateAvailable = true;
				else if (updateInfo.Version.Build > versionInfo.FileBuildPart)
					ViewBag.UpdateAvailable = true;
			}
			catch { }
			return Json(new
			{
				update = updateInfo,
				current = versionInfo
			});
		}

		private String ByteArrayToString(byte[] arr)
		{
			System.Text.UnicodeEncoding enc = new System.Text.UnicodeEncoding();
			return enc.GetString(arr);
		}

		[HttpPost]
		public virtual JsonResult LoadConfiguration(byte[] xml)
		{
			ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
			var xdoc = new XmlDocument();
			xdoc.XmlResolver = null;
			var data = Request.BinaryRead(Request.ContentLength);
			var xmlString = ByteArrayToString(data);
			xdoc.LoadXml(xmlString);
			model.ApplicationConfiguration = xdoc;
			AddCustomModelInitialization(model, false);
			TempData.Remove("CurrentConfigModel");
			TempData["CurrentConfigModel"] = model;
			
			return Json(new { serializable = true});
		}
		
		[HttpGet]
		public virtual string GetConfiguration()
		{
			ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
			if (!model.Configuration.garmevanconfiguration.windowmanager.Enabled)
			{
				model.Configuration.garmevanconfiguration.windowmanager.window = new WindowData[] { };
				model.Configuration.garmevanconfiguration.windowmanager.lang = new LangData[] { };
			}
			XmlNode root = model.Configuration.GetData();
			var sb = new StringBuilder();
			using (var writer = XmlWriter.Create(sb,
				new XmlWriterSettings
				{
					Encoding = Encoding.UTF8,
					NewLineHandling = NewLineHandling.Entitize,
					Indent = true,
					IndentChars = "\t"
				}))
			{
				root.OwnerDocument.WriteTo(writer);
			}
			return sb.ToString();
		}

		[HttpPost]
		public virtual ActionResult Index(ScopeDataModel<GarmeVanConfiguration> model)
		{
			if (ModelState.IsValid)
				model.Configuration.GetChangedData();
			return View(model);
		}

		public virtual ActionResult GetContent(string currentPageId, string TryLoadPageId)
		{
			ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();

			if (TryUpdateModel(model))
			{
				if (!String.IsNullOrEmpty(TryLoadPageId))
					ViewBag.CurrentPage = MvcApplication.Host.PageData.GetPageById(TryLoadPageId);
			}
			else if (!String.IsNullOrEmpty(currentPageId))
			{
				ViewBag.CurrentPage = MvcApplication.Host.PageData.GetPageById(currentPageId);
			}

			return PartialView(MVC.Shared.Views._Content, model);
		}

		[HttpGet]
		public virtual ActionResult GetPartialView(string viewId)
		{
			ScopeDataModel<GarmeVanConfiguration> model = GetCurrentConfigModel();
			return PartialView(viewId, model);
		}

		[HttpPost]
		public virtual JsonResult GetPageConfig()
		{
			return Json(MvcApplication.Host.PageData.GetNavigationPages());
		}

		[GeneratedCode("T4MVC", "2.0")]
		public readonly string Area = "";
		[GeneratedCode("T4MVC", "2.0")]
		public readonly string Name = "Home";

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public HomeController() { }

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		protected HomeController(T4MVC.Dummy d) { }

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		protected RedirectToRouteResult RedirectToAction(ActionResult result)
		{
			var callInfo = result.GetT4MVCResult();
			return RedirectToRoute(callInfo.RouteValueDictionary);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public JsonResult LoadConfiguration()
		{
			return new T4MVC_JsonResult(Area, Name, ActionNames.LoadConfiguration);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult GetContent()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.GetContent);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult GetPartialView()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.GetPartialView);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult SaveCurrentConfig()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult CheckCurrentConfig()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult SetConfigToLicense()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult TryUpdateConfig()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
		}

		[NonAction]
		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult UpdateConfig()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
		}

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public HomeController Actions { get { return MVC.Home; } }

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionNamesClass ActionNames { get { return s_actions; } }

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ViewNames Views { get { return s_views; } }

		private static readonly ActionNamesClass s_actions = new ActionNamesClass();
		private static readonly ViewNames s_views = new ViewNames();

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public class ActionNamesClass
		{
			public readonly string Index = "Index";
			public readonly string GetUpdateVersion = "GetUpdateVersion";
			public readonly string LoadConfiguration = "LoadConfiguration";
			public readonly string GetContent = "GetContent";
			public readonly string GetPartialView = "GetPartialView";
			public readonly string GetPageConfig = "GetPageConfig";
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
			public readonly string Index = "~/Views/Home/Index.cshtml";
		}
	}
}
