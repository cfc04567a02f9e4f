using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
	public class WindowManagerController : DralevioController
	{
		[HttpGet]
		public virtual ActionResult UpdateDialog()
		{
			List<WndConfigLoader.WndConfWindow> updateList = TempData["WindowManagerUpdateData"] as List<WndConfigLoader.WndConfWindow>;
			TempData.Remove("WindowManagerUpdateData");
			TempData["WindowManagerUpdateData"] = updateList;
			if(updateList == null)
			{
				WindowmanagerData windowmanagerData = GetCurrentConfigModel().Configuration.garmevanconfiguration.windowmanager;
				List<LangData> outdatedLanguages;
				if(!MvcApplication.Host.WindowConfigLoader.NeedConfigUpdate(windowmanagerData.window, windowmanagerData.lang, out updateList,
				                                                            out outdatedLanguages))
					updateList = new List<WndConfigLoader.WndConfWindow>();
			}
			return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._WindowManagerUpdateDialog, updateList);
		}

		[HttpGet]
		public virtual ActionResult Dialog()
		{
			ScopeDataModel<GarmeVanConfiguration> scopeModel = this.GetCurrentConfigModel();
			if(!MvcApplication.Host.WindowConfigLoader.IsLangListUpToDate(scopeModel.Configuration.garmevanconfiguration.windowmanager.lang))
			{
				WindowmanagerData windowmanagerData = GetCurrentConfigModel().Configuration.garmevanconfiguration.windowmanager;

				List<WndConfigLoader.WndConfWindow> updateList;
				List<LangData> outdatedLanguages;
				ViewBag.ShowWindowManagerUpdate = MvcApplication.Host.WindowConfigLoader.NeedConfigUpdate(windowmanagerData.window,
				                                                                                           windowmanagerData.lang, out updateList,
				                                                                                           out outdatedLanguages);
				if(ViewBag.ShowWindowManagerUpdate)
				{
					TempData.Remove("WindowManagerUpdateData");
					TempData["WindowManagerUpdateData"] = updateList;
				}
			}
			List<LangData> allLanguages = MvcApplication.Host.WindowConfigLoader.GetLangList();
			allLanguages.AddRange(
				scopeModel.Configuration.garmevanconfiguration.windowmanager.lang.Where(
					configLang => !allLanguages.Any(lang => lang.id == configLang.id)));
			ViewBag.Languages = MvcApplication.Host.WindowConfigLoader.GetLangList();
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = scopeModel.Configuration.garmevanconfiguration.windowmanager.Clone();
			return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._WindowManagerDialog, scopeModel);
		}

		[HttpPost]
		public virtual ActionResult ItemDialog(string actionType, int selectedIndex)
		{
			WindowmanagerData windowmanagerData = TempData["WindowManagerCopy"] as WindowmanagerData;
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = windowmanagerData;
			WindowData data = null;
			try
			{
				if(actionType != "add" && selectedIndex >= 0)
					data = windowmanagerData.window[selectedIndex];
				else
				{
					actionType = "add";
					data = new WindowData();
				}
			}
			catch(NullReferenceException)
			{
			}
			ViewBag.actionType = actionType;
			TempData.Remove("CurrentWindowManagerItem");
			TempData["CurrentWindowManagerItem"] = data;
			return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._WindowManagerItemDialog, data);
		}

		[HttpPost]
		public virtual ActionResult ItemAction(string actionType, int selectedIndex, FormCollection formCollection)
		{
			List<WindowData> windowList = new List<WindowData>();
			WindowmanagerData windowmanagerData = TempData["WindowManagerCopy"] as WindowmanagerData ?? new WindowmanagerData();
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = windowmanagerData;
			try
			{
				windowList.AddRange(windowmanagerData.window);
			}
			catch(NullReferenceException)
			{
			}
			switch(actionType)
			{
				case "add":
				default:
					if(string.IsNullOrEmpty(formCollection["name"].Trim()))
						formCollection["name"] = "*";
					if(string.IsNullOrEmpty(formCollection["className"].Trim()))
						formCollection["className"] = "*";
					if(!(formCollection["name"].Trim() == "*" && formCollection["className"].Trim() == "*"))
					{
						WindowData addedWindow = TempData["CurrentWindowManagerItem"] as WindowData ?? new WindowData();
						TempData.Remove("CurrentWindowManagerItem");
						TempData["CurrentWindowManagerItem"] = addedWindow;
						if(TryUpdateModel(addedWindow, formCollection))
						{
							windowList.Add(addedWindow);
							windowmanagerData.window = windowList.ToArray();
						}
					}
					break;
				case "edit":
					if(selectedIndex >= 0 && selectedIndex < windowmanagerData.window.Length)
					{
						if(string.IsNullOrEmpty(formCollection["name"].Trim()))
							formCollection["name"] = "*";
						if(string.IsNullOrEmpty(formCollection["className"].Trim()))
							formCollection["className"] = "*";
						if(!(formCollection["name"].Trim() == "*" && formCollection["className"].Trim() == "*"))
						{
							WindowData editWindow = windowList[selectedIndex];
							TryUpdateModel(editWindow, formCollection);
						}
						break;
					}
					goto case "add";
				case "delete":
					if(selectedIndex >= 0 && selectedIndex < windowmanagerData.window.Length)
					{
						windowList.RemoveAt(selectedIndex);
						windowmanagerData.window = windowList.ToArray();
					}
					break;
				case "makedefault":
					List<LangData> languages = MvcApplication.Host.WindowConfigLoader.GetLangList();
					int currentUiLanguage = CultureInfo.InstalledUICulture.LCID & 0x3FF;
					windowmanagerData.lang = new[]
					                         {
					                         	languages.Find(lang => lang.id == 0xFFFF) ?? new LangData {id = 0xFFFF},
					                         	languages.Find(lang => lang.id == currentUiLanguage) ?? new LangData {id = currentUiLanguage}
					                         };
					windowmanagerData.window =
						MvcApplication.Host.WindowConfigLoader.CreateCurrentWndMgrCfg(windowmanagerData.lang).ToArray();
					ViewBag.Languages = MvcApplication.Host.WindowConfigLoader.GetLangList();
					break;
				case "update":
					LangData[] languagesArray = windowmanagerData.lang;
					List<WndConfigLoader.WndConfWindow> updateWindowList;
					List<LangData> outdatedLanguages;
					if(MvcApplication.Host.WindowConfigLoader.NeedConfigUpdate(windowList, languagesArray, out updateWindowList,
					                                                           out outdatedLanguages))
					{
						foreach(WndConfigLoader.WndConfWindow updateWindow in updateWindowList)
						{
							if(formCollection["c" + ((Int32)updateWindow.Type).ToString("d") + "c" + updateWindow.id.ToString()] == "true")
							{
								switch(updateWindow.Type)
								{
									case WndConfigLoader.WndConfEntryType.ChangeSubWindows:
										foreach(WindowData currentWindowData in windowList)
										{
											if(currentWindowData.id == updateWindow.id)
											{
												foreach(WndConfigLoader.WndConfSubWindow updateSubWindow in updateWindow.GetSubWindows())
												{
													if(updateSubWindow.Type == WndConfigLoader.WndConfEntryType.Add)
														currentWindowData.subwindow.Add(updateSubWindow);
													else
														currentWindowData.subwindow.RemoveAll(subwindow => subwindow.id == updateSubWindow.id);
												}
												break;
											}
										}
										break;
									case WndConfigLoader.WndConfEntryType.Add:
										windowList.Add(updateWindow);
										break;
									case WndConfigLoader.WndConfEntryType.Delete:
										// remove from list
										windowList.RemoveAll(window => window.id == updateWindow.id);
										break;
								}
							}
						}
						MvcApplication.Host.WindowConfigLoader.MergeEqualCustomDefs(windowList, outdatedLanguages);
						windowmanagerData.window = windowList.ToArray();
						windowmanagerData.lang = outdatedLanguages.ToArray();
					}
					break;
			}
			return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._WindowManagerList + ".cshtml", windowmanagerData);
		}

		[HttpPost]
		public virtual ActionResult SubwindowDialog(string actionType, int selectedIndex)
		{
			WindowData data = TempData["CurrentWindowManagerItem"] as WindowData;
			TempData.Remove("CurrentWindowManagerItem");
			TempData["CurrentWindowManagerItem"] = data;
			SubwindowData itemToEdit = null;
			try
			{
				if(data != null && actionType != "add" && selectedIndex >= 0)
					itemToEdit = data.subwindow[selectedIndex];
				else
				{
					actionType = "add";
					itemToEdit = new SubwindowData();
				}
			}
			catch(NullReferenceException)
			{
			}
			ViewBag.actionType = actionType;
			return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._WindowManagerSubwindowDialog, itemToEdit);
		}

		[HttpPost]
		public virtual ActionResult SubwindowAction(string actionType, int selectedIndex, FormCollection formCollection)
		{
			WindowData data = TempData["CurrentWindowManagerItem"] as WindowData ?? new WindowData();
			TempData.Remove("CurrentWindowManagerItem");
			TempData["CurrentWindowManagerItem"] = data;
			switch(actionType)
			{
				case "add":
				default:
					SubwindowData newSubwindow = new SubwindowData();
					if(TryUpdateModel(newSubwindow))
					{
						if(string.IsNullOrEmpty(newSubwindow.name))
							newSubwindow.name = "*";
						if(string.IsNullOrEmpty(newSubwindow.className))
							newSubwindow.className = "*";
						data.subwindow.Add(newSubwindow);
					}
					break;
				case "edit":
					if(selectedIndex >= 0 && selectedIndex < data.subwindow.Count)
					{
						SubwindowData subwindow = data.subwindow[selectedIndex];
						TryUpdateModel(subwindow);
						if(string.IsNullOrEmpty(subwindow.name))
							subwindow.name = "*";
						if(string.IsNullOrEmpty(subwindow.className))
							subwindow.className = "*";
						break;
					}
					goto case "add";
				case "delete":
					if(selectedIndex >= 0 && selectedIndex < data.subwindow.Count)
						data.subwindow.RemoveAt(selectedIndex);
					break;
			}
			return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._WindowManagerSubwindowList + ".cshtml", data.subwindow);
		}

		[HttpPost]
		public virtual ActionResult LanguageAction(string actionType, int languageId)
		{
			List<WindowData> windowList = new List<WindowData>();
			List<LangData> languageList = new List<LangData>();
			WindowmanagerData windowmanagerData = TempData["WindowManagerCopy"] as WindowmanagerData;
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = windowmanagerData;
			try
			{
				windowList.AddRange(windowmanagerData.window);
				languageList.AddRange(windowmanagerData.lang);
			}
			catch(NullReferenceException)
			{
			}
			switch(actionType)
			{
				case "add":
				default:
					MvcApplication.Host.WindowConfigLoader.AddCountryToWindowMap(languageId, languageList, windowList);
					MvcApplication.Host.WindowConfigLoader.MergeEqualCustomDefs(windowList, languageList);
					windowmanagerData.window = windowList.ToArray();
					windowmanagerData.lang = languageList.ToArray();
					break;
				case "delete":
					MvcApplication.Host.WindowConfigLoader.RemoveCountryFromWindowMap(languageId, languageList, windowList);
					windowmanagerData.window = windowList.ToArray();
					windowmanagerData.lang = languageList.ToArray();
					break;
			}
			return PartialView("~/Views/Shared/EditorTemplates/" + MVC.Shared.Views.EditorTemplates._WindowManagerList + ".cshtml", windowmanagerData);
		}

		[HttpPost]
		public virtual ActionResult UpdateConfigFromWindowManager()
		{
			ScopeDataModel<GarmeVanConfiguration> scopeModel = this.GetCurrentConfigModel();
			scopeModel.Configuration.garmevanconfiguration.windowmanager = TempData["WindowManagerCopy"] as WindowmanagerData;
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = scopeModel.Configuration.garmevanconfiguration.windowmanager;
			List<WindowData> newWindow = new List<WindowData>(scopeModel.Configuration.garmevanconfiguration.windowmanager.window);
			MvcApplication.Host.WindowConfigLoader.MergeEqualCustomDefs(newWindow, scopeModel.Configuration.garmevanconfiguration.windowmanager.lang);
			scopeModel.Configuration.garmevanconfiguration.windowmanager.window = newWindow.ToArray();
			return UpdateConfigFromDialog();
		}

		[HttpPost]
		public virtual JsonResult UpdateBlockCritical(bool enabled)
		{
			ScopeDataModel<GarmeVanConfiguration> scopeModel = this.GetCurrentConfigModel();
			scopeModel.Configuration.garmevanconfiguration.windowmanager = new WindowmanagerData();
			TempData.Remove("WindowManagerCopy");
			TempData["WindowManagerCopy"] = scopeModel.Configuration.garmevanconfiguration.windowmanager;
			
			if(enabled)
				ItemAction("makedefault", -1, null);
			return Json(false);
		}

		[GeneratedCode("T4MVC", "2.0")]
		public readonly string Area = "";

		[GeneratedCode("T4MVC", "2.0")]
		public readonly string Name = "WindowManager";

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public WindowManagerController()
		{
		}

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		protected WindowManagerController(T4MVC.Dummy d)
		{
		}

		[GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		protected RedirectToRouteResult RedirectToAction(ActionResult result)
		{
			IT4MVCActionResult callInfo = result.GetT4MVCResult();
			return RedirectToRoute(callInfo.RouteValueDictionary);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult ItemDialog()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.ItemDialog);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult ItemAction()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.ItemAction);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult SubwindowDialog()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.SubwindowDialog);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult SubwindowAction()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.SubwindowAction);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public ActionResult LanguageAction()
		{
			return new T4MVC_ActionResult(Area, Name, ActionNames.LanguageAction);
		}

		[NonAction, GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
		public JsonResult UpdateBlockCritical()
		{
			return new T4MVC_JsonResult(Area, Name, ActionNames.UpdateBlockCritical);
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
		public WindowManagerController Actions
		{
			get { return MVC.WindowManager; }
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
			public readonly string UpdateDialog = "UpdateDialog";
			public readonly string Dialog = "Dialog";
			public readonly string ItemDialog = "ItemDialog";
			public readonly string ItemAction = "ItemAction";
			public readonly string SubwindowDialog = "SubwindowDialog";
			public readonly string SubwindowAction = "SubwindowAction";
			public readonly string LanguageAction = "LanguageAction";
			public readonly string UpdateConfigFromWindowManager = "UpdateConfigFromWindowManager";
			public readonly string UpdateBlockCritical = "UpdateBlockCritical";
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
