using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using T4MVC;
using Dollar=System.String;
using Web.Configuration.Controllers;
using Web.Configuration.Controllers.Dialogs;

[GeneratedCodeAttribute("T4MVC", "2.0"), DebuggerNonUserCodeAttribute]
public static class MVC {
    public static Web.Configuration.Controllers.ActivatorDeviceController ActivatorDevice = new Web.Configuration.Controllers.T4MVC_ActivatorDeviceController();
    public static Web.Configuration.Controllers.Dialogs.ApplicationsFileController ApplicationsFile = new Web.Configuration.Controllers.Dialogs.T4MVC_ApplicationsFileController();
    public static Web.Configuration.Controllers.Dialogs.BrowserZonesController BrowserZones = new Web.Configuration.Controllers.Dialogs.T4MVC_BrowserZonesController();
    public static Web.Configuration.Controllers.Dialogs.DeleteFolderController DeleteFolder = new Web.Configuration.Controllers.Dialogs.T4MVC_DeleteFolderController();
    public static Web.Configuration.Controllers.Dialogs.DownloadAllowedController DownloadAllowed = new Web.Configuration.Controllers.Dialogs.T4MVC_DownloadAllowedController();
    public static Web.Configuration.Controllers.Dialogs.ExcludeStringController ExcludeString = new Web.Configuration.Controllers.Dialogs.T4MVC_ExcludeStringController();
    public static Web.Configuration.Controllers.Dialogs.FileManagerController FileManager = new Web.Configuration.Controllers.Dialogs.T4MVC_FileManagerController();
    public static Web.Configuration.Controllers.Dialogs.FullscreenController Fullscreen = new Web.Configuration.Controllers.Dialogs.T4MVC_FullscreenController();
    public static Web.Configuration.Controllers.Dialogs.MaintenanceController Maintenance = new Web.Configuration.Controllers.Dialogs.T4MVC_MaintenanceController();
    public static Web.Configuration.Controllers.MaintenanceDayController MaintenanceDay = new Web.Configuration.Controllers.T4MVC_MaintenanceDayController();
    public static Web.Configuration.Controllers.Dialogs.PatternController Pattern = new Web.Configuration.Controllers.Dialogs.T4MVC_PatternController();
    public static Web.Configuration.Controllers.Dialogs.PaymentDevicesController PaymentDevices = new Web.Configuration.Controllers.Dialogs.T4MVC_PaymentDevicesController();
    public static Web.Configuration.Controllers.Dialogs.PrinterController Printer = new Web.Configuration.Controllers.Dialogs.T4MVC_PrinterController();
    public static Web.Configuration.Controllers.Dialogs.ScreenSaverController ScreenSaver = new Web.Configuration.Controllers.Dialogs.T4MVC_ScreenSaverController();
    public static Web.Configuration.Controllers.ScriptUrlController ScriptUrl = new Web.Configuration.Controllers.T4MVC_ScriptUrlController();
    public static Web.Configuration.Controllers.SiteCoachController SiteCoach = new Web.Configuration.Controllers.T4MVC_SiteCoachController();
    public static Web.Configuration.Controllers.SurfAreaController SurfArea = new Web.Configuration.Controllers.T4MVC_SurfAreaController();
    public static Web.Configuration.Controllers.Dialogs.TouchScreenUrlController TouchScreenUrl = new Web.Configuration.Controllers.Dialogs.T4MVC_TouchScreenUrlController();
    public static Web.Configuration.Controllers.Dialogs.VideomailController Videomail = new Web.Configuration.Controllers.Dialogs.T4MVC_VideomailController();
    public static Web.Configuration.Controllers.Dialogs.VoIPController VoIP = new Web.Configuration.Controllers.Dialogs.T4MVC_VoIPController();
    public static Web.Configuration.Controllers.Dialogs.WindowManagerController WindowManager = new Web.Configuration.Controllers.Dialogs.T4MVC_WindowManagerController();
    public static Web.Configuration.Controllers.HomeController Home = new Web.Configuration.Controllers.T4MVC_HomeController();
    public static Web.Configuration.Controllers.OnlineController Online = new Web.Configuration.Controllers.T4MVC_OnlineController();
    public static Web.Configuration.Controllers.PaymentDeviceController PaymentDevice = new Web.Configuration.Controllers.T4MVC_PaymentDeviceController();
    public static Web.Configuration.Controllers.ScriptTestController ScriptTest = new Web.Configuration.Controllers.T4MVC_ScriptTestController();
    public static Web.Configuration.Controllers.SiteRemoteController SiteRemote = new Web.Configuration.Controllers.T4MVC_SiteRemoteController();
    public static Web.Configuration.Controllers.SkinController Skin = new Web.Configuration.Controllers.T4MVC_SkinController();
    public static Web.Configuration.Controllers.StringController String = new Web.Configuration.Controllers.T4MVC_StringController();
    public static Web.Configuration.Controllers.SystemController System = new Web.Configuration.Controllers.T4MVC_SystemController();
    public static Web.Configuration.Controllers.UITestController UITest = new Web.Configuration.Controllers.T4MVC_UITestController();
    public static T4MVC.SharedController Shared = new T4MVC.SharedController();
} 
