// T4MVC version 2

using System.Web.Mvc;
using T4MVC;

namespace Web.Configuration.Controllers
{
	using System.Diagnostics;
	using System.CodeDom.Compiler;

	public partial class ActivatorDeviceController {
		static readonly ActionNamesClass s_actions = new ActionNamesClass();
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public class ActionNamesClass
		{
			public readonly string SetDeviceXML = "SetDeviceXML";
			public readonly string GetDevices = "GetDevices";
			public readonly string SaveCurrentConfig = "SaveCurrentConfig";
			public readonly string CheckCurrentConfig = "CheckCurrentConfig";
			public readonly string SetConfigToLicense = "SetConfigToLicense";
			public readonly string TryUpdateConfig = "TryUpdateConfig";
			public readonly string UpdateConfig = "UpdateConfig";
			public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
			public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
		}


		static readonly ViewNames s_views = new ViewNames();
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public class ViewNames
		{
		}

	};

}

#pragma warning restore 1591

namespace Web.Configuration.Controllers {
	[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	public class T4MVC_ActivatorDeviceController : Web.Configuration.Controllers.ActivatorDeviceController {
		public T4MVC_ActivatorDeviceController() : base(Dummy.Instance) { }

		public override System.Web.Mvc.JsonResult SetDeviceXML(string clsid, string xml)
		{
			var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.SetDeviceXML);
			callInfo.RouteValueDictionary.Add("clsid", clsid);
			callInfo.RouteValueDictionary.Add("xml", xml);
			return callInfo;
		}

		public override System.Web.Mvc.JsonResult GetDevices()
		{
			var callInfo = new T4MVC_JsonResult(Area, Name, ActionNames.GetDevices);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult SaveCurrentConfig(string filePath, string key)
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
			callInfo.RouteValueDictionary.Add("filePath", filePath);
			callInfo.RouteValueDictionary.Add("key", key);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult CheckCurrentConfig(string license)
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
			callInfo.RouteValueDictionary.Add("license", license);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult SetConfigToLicense(string LicenseType)
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
			callInfo.RouteValueDictionary.Add("LicenseType", LicenseType);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult TryUpdateConfig(int? changeLanguage)
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
			callInfo.RouteValueDictionary.Add("changeLanguage", changeLanguage);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult UpdateConfig(string currentPageId, string TryLoadPageId)
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
			callInfo.RouteValueDictionary.Add("currentPageId", currentPageId);
			callInfo.RouteValueDictionary.Add("TryLoadPageId", TryLoadPageId);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult UpdateConfigFromDialog()
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialog);
			return callInfo;
		}

		public override System.Web.Mvc.ActionResult UpdateConfigFromDialogHtml()
		{
			var callInfo = new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfigFromDialogHtml);
			return callInfo;
		}

	}
}

#pragma warning restore 1591

namespace Web.Configuration.Controllers {
	public partial class ActivatorDeviceController : RenmeVan.DralevioController
	{
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ActivatorDeviceController() { }
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		protected ActivatorDeviceController(Dummy d) { }

		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		protected System.Web.Mvc.RedirectToRouteResult RedirectToAction(System.Web.Mvc.ActionResult result) {
			var callInfo = result.GetT4MVCResult();
			return RedirectToRoute(callInfo.RouteValueDictionary);
		}

		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.JsonResult SetDeviceXML() {
			return new T4MVC_JsonResult(Area, Name, ActionNames.SetDeviceXML);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult SaveCurrentConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult CheckCurrentConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult SetConfigToLicense() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult TryUpdateConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult UpdateConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ActivatorDeviceController Actions { get { return MVC.ActivatorDevice; } }
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		[System.Diagnostics.DebuggerNonUserCode]
		public ActivatorDeviceController.ActionNamesClass ActionNames { get { return s_actions; } }
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ActivatorDeviceController.ViewNames Views { get { return s_views; } }

		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public readonly string Area = "";
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public readonly string Name = "ActivatorDevice";

	}

}
#pragma warning restore 1591

namespace Web.Configuration.Controllers.Dialogs {
	public partial class ApplicationsFileController {
		static readonly ActionNamesClass s_actions = new ActionNamesClass();
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public class ActionNamesClass
		{
			public readonly string Dialog = "Dialog";
			public readonly string Action = "Action";
			public readonly string IndirectProgramDialog = "IndirectProgramDialog";
			public readonly string IndirectProgramAction = "IndirectProgramAction";
			public readonly string ChangeAppOrder = "ChangeAppOrder";
			public readonly string RunAsDialog = "RunAsDialog";
			public readonly string ChangeRunAs = "ChangeRunAs";
			public readonly string SaveCurrentConfig = "SaveCurrentConfig";
			public readonly string CheckCurrentConfig = "CheckCurrentConfig";
			public readonly string SetConfigToLicense = "SetConfigToLicense";
			public readonly string TryUpdateConfig = "TryUpdateConfig";
			public readonly string UpdateConfig = "UpdateConfig";
			public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
			public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
		}


		static readonly ViewNames s_views = new ViewNames();
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public class ViewNames
		{
		}

	};

}

#pragma warning restore 1591

namespace Web.Configuration.Controllers.Dialogs {
	public partial class ApplicationsFileController : RenmeVan.DralevioController
	{
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ApplicationsFileController() { }
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		protected ApplicationsFileController(Dummy d) { }

		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		protected System.Web.Mvc.RedirectToRouteResult RedirectToAction(System.Web.Mvc.ActionResult result) {
			var callInfo = result.GetT4MVCResult();
			return RedirectToRoute(callInfo.RouteValueDictionary);
		}

		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult Dialog() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.Dialog);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult Action() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.Action);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult IndirectProgramDialog() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.IndirectProgramDialog);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult IndirectProgramAction() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.IndirectProgramAction);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.JsonResult ChangeAppOrder() {
			return new T4MVC_JsonResult(Area, Name, ActionNames.ChangeAppOrder);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult SaveCurrentConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.SaveCurrentConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult CheckCurrentConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.CheckCurrentConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult SetConfigToLicense() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.SetConfigToLicense);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult TryUpdateConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.TryUpdateConfig);
		}
		[NonAction]
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public System.Web.Mvc.ActionResult UpdateConfig() {
			return new T4MVC_ActionResult(Area, Name, ActionNames.UpdateConfig);
		}

		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ApplicationsFileController Actions { get { return MVC.ApplicationsFile; } }
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ApplicationsFileController.ActionNamesClass ActionNames { get { return s_actions; } }
		[System.Diagnostics.DebuggerNonUserCode]
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public ApplicationsFileController.ViewNames Views { get { return s_views; } }

		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public readonly string Area = "";
		[System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
		public readonly string Name = "ApplicationsFile";

	}

}
#pragma warning restore 1591
