namespace T4MVC
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Dummy
    {
        private Dummy() { }
        public static Dummy Instance = new Dummy();
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public class T4MVC_JsonResult : System.Web.Mvc.JsonResult, IT4MVCActionResult
{
    public T4MVC_JsonResult(string area, string controller, string action): base() {
        System.Web.Mvc.T4Extensions.InitMVCT4Result(this, area, controller, action);
    }
    public string Controller { get; set; }
    public string Action { get; set; }
    public System.Web.Routing.RouteValueDictionary RouteValueDictionary { get; set; }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public class T4MVC_ActionResult : System.Web.Mvc.ActionResult, IT4MVCActionResult
{
    public T4MVC_ActionResult(string area, string controller, string action): base() {
        System.Web.Mvc.T4Extensions.InitMVCT4Result(this, area, controller, action);
    }
    public override void ExecuteResult(System.Web.Mvc.ControllerContext context) { }
    public string Controller { get; set; }
    public string Action { get; set; }
    public System.Web.Routing.RouteValueDictionary RouteValueDictionary { get; set; }
}

namespace Links {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Scripts {
        const string URLPATH = "~/Scripts";

        public static string Url() => T4MVCHelpers.ProcessVirtualPath.Invoke(URLPATH);

        public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Scripts/" + fileName);

        public static readonly string _00_jquery_1_7_min_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/00-jquery-1.7.min.dbg.min.js") ? Url("00-jquery-1.7.min.dbg.min.js") : Url("00-jquery-1.7.min.dbg.js"));

        public static readonly string _01_sammy_0_6_3_min_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/01-sammy-0.6.3.min.dbg.min.js") ? Url("01-sammy-0.6.3.min.dbg.min.js") : Url("01-sammy-0.6.3.min.dbg.js"));

        public static readonly string browserhistory_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/browserhistory.dbg.min.js") ? Url("browserhistory.dbg.min.js") : Url("browserhistory.dbg.js"));

        public static readonly string ControlManager_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/ControlManager.dbg.min.js") ? Url("ControlManager.dbg.min.js") : Url("ControlManager.dbg.js"));

        public static readonly string custom_form_elements_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/custom-form-elements.dbg.min.js") ? Url("custom-form-elements.dbg.min.js") : Url("custom-form-elements.dbg.js"));

        public static readonly string dialog_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/dialog.dbg.min.js") ? Url("dialog.dbg.min.js") : Url("dialog.dbg.js"));

        public static readonly string editableselect_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/editableselect.dbg.min.js") ? Url("editableselect.dbg.min.js") : Url("editableselect.dbg.js"));

        public static readonly string imageflow_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/imageflow.dbg.min.js") ? Url("imageflow.dbg.min.js") : Url("imageflow.dbg.js"));

        public static readonly string jquery_numeric_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-numeric.dbg.min.js") ? Url("jquery-numeric.dbg.min.js") : Url("jquery-numeric.dbg.js"));

        public static readonly string jquery_sammy_dralevio_navigation_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-sammy-dralevio-navigation.dbg.min.js") ? Url("jquery-sammy-dralevio-navigation.dbg.min.js") : Url("jquery-sammy-dralevio-navigation.dbg.js"));

        public static readonly string jquery_ui_1_8_10_custom_min_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-ui-1.8.10.custom.min.dbg.min.js") ? Url("jquery-ui-1.8.10.custom.min.dbg.min.js") : Url("jquery-ui-1.8.10.custom.min.dbg.js"));

        public static readonly string jquery_ui_dralevio_colorpicker_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-ui-dralevio-colorpicker.dbg.min.js") ? Url("jquery-ui-dralevio-colorpicker.dbg.min.js") : Url("jquery-ui-dralevio-colorpicker.dbg.js"));

        public static readonly string jquery_ui_dralevio_content_browser_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-ui-dralevio-content-browser.dbg.min.js") ? Url("jquery-ui-dralevio-content-browser.dbg.min.js") : Url("jquery-ui-dralevio-content-browser.dbg.js"));

        public static readonly string jquery_ui_dralevio_slider_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery-ui-dralevio-slider.dbg.min.js") ? Url("jquery-ui-dralevio-slider.dbg.min.js") : Url("jquery-ui-dralevio-slider.dbg.js"));

        public static readonly string jquery_qtip_1_0_0_rc3_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery.qtip-1.0.0-rc3.dbg.min.js") ? Url("jquery.qtip-1.0.0-rc3.dbg.min.js") : Url("jquery.qtip-1.0.0-rc3.dbg.js"));

        public static readonly string jquery_unobtrusive_ajax_debug_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery.unobtrusive-ajax.debug.min.js") ? Url("jquery.unobtrusive-ajax.debug.min.js") : Url("jquery.unobtrusive-ajax.debug.js"));

        public static readonly string jquery_unobtrusive_ajax_min_js = Url("jquery.unobtrusive-ajax.min.js");

        public static readonly string jquery_validate_vsdoc_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery.validate-vsdoc.min.js") ? Url("jquery.validate-vsdoc.min.js") : Url("jquery.validate-vsdoc.js"));

        public static readonly string jquery_validate_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery.validate.dbg.min.js") ? Url("jquery.validate.dbg.min.js") : Url("jquery.validate.dbg.js"));

        public static readonly string jquery_validate_min_js = Url("jquery.validate.min.js");

        public static readonly string jquery_validate_unobtrusive_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/jquery.validate.unobtrusive.dbg.min.js") ? Url("jquery.validate.unobtrusive.dbg.min.js") : Url("jquery.validate.unobtrusive.dbg.js"));

        public static readonly string jquery_validate_unobtrusive_min_js = Url("jquery.validate.unobtrusive.min.js");

        public static readonly string layout_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/layout.min.js") ? Url("layout.min.js") : Url("layout.js"));

        public static readonly string licensing_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/licensing.dbg.min.js") ? Url("licensing.dbg.min.js") : Url("licensing.dbg.js"));

        public static readonly string MicrosoftAjax_debug_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftAjax.debug.min.js") ? Url("MicrosoftAjax.debug.min.js") : Url("MicrosoftAjax.debug.js"));

        public static readonly string MicrosoftAjax_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftAjax.min.js") ? Url("MicrosoftAjax.min.js") : Url("MicrosoftAjax.js"));

        public static readonly string MicrosoftMvcAjax_debug_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftMvcAjax.debug.min.js") ? Url("MicrosoftMvcAjax.debug.min.js") : Url("MicrosoftMvcAjax.debug.js"));

        public static readonly string MicrosoftMvcAjax_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftMvcAjax.min.js") ? Url("MicrosoftMvcAjax.min.js") : Url("MicrosoftMvcAjax.js"));

        public static readonly string MicrosoftMvcValidation_debug_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftMvcValidation.debug.min.js") ? Url("MicrosoftMvcValidation.debug.min.js") : Url("MicrosoftMvcValidation.debug.js"));

        public static readonly string MicrosoftMvcValidation_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/MicrosoftMvcValidation.min.js") ? Url("MicrosoftMvcValidation.min.js") : Url("MicrosoftMvcValidation.js"));

        public static readonly string navigationmenu_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/navigationmenu.dbg.min.js") ? Url("navigationmenu.dbg.min.js") : Url("navigationmenu.dbg.js"));

        public static readonly string dralevio_custom_validators_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/dralevio-custom-validators.dbg.min.js") ? Url("dralevio-custom-validators.dbg.min.js") : Url("dralevio-custom-validators.dbg.js"));

        public static readonly string SiteCoach_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/SiteCoach.dbg.min.js") ? Url("SiteCoach.dbg.min.js") : Url("SiteCoach.dbg.js"));

        public static readonly string skinconfig_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/skinconfig.dbg.min.js") ? Url("skinconfig.dbg.min.js") : Url("skinconfig.dbg.js"));

        public static readonly string slimbox2_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/slimbox2.dbg.min.js") ? Url("slimbox2.dbg.min.js") : Url("slimbox2.dbg.js"));

        public static readonly string toolbar_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/toolbar.dbg.min.js") ? Url("toolbar.dbg.min.js") : Url("toolbar.dbg.js"));

        public static readonly string zz_jquery_spincontrol_dbg_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/zz-jquery-spincontrol.dbg.min.js") ? Url("zz-jquery-spincontrol.dbg.min.js") : Url("zz-jquery-spincontrol.dbg.js"));

        [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static class htmlconfig {
            const string URLPATH = "~/Scripts/htmlconfig";

            public static string Url() => T4MVCHelpers.ProcessVirtualPath.Invoke(URLPATH);

            public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Scripts/htmlconfig/" + fileName);

            public static readonly string customConfig_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/customConfig.min.js") ? Url("customConfig.min.js") : Url("customConfig.js"));

            public static readonly string require_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/require.min.js") ? Url("require.min.js") : Url("require.js"));

            [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public static class config
            {
                const string URLPATH = "~/Scripts/htmlconfig/config";

                public static string Url() => T4MVCHelpers.ProcessVirtualPath.Invoke(URLPATH);

                public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Scripts/htmlconfig/config/" + fileName);

                public static readonly string dialogTool_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/dialogTool.min.js") ? Url("dialogTool.min.js") : Url("dialogTool.js"));

                public static readonly string layoutTool_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/layoutTool.min.js") ? Url("layoutTool.min.js") : Url("layoutTool.js"));

                public static readonly string listTool_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/listTool.min.js") ? Url("listTool.min.js") : Url("listTool.js"));

                public static readonly string nativeAccess_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/nativeAccess.min.js") ? Url("nativeAccess.min.js") : Url("nativeAccess.js"));

                public static readonly string settings_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/settings.min.js") ? Url("settings.min.js") : Url("settings.js"));

                public static readonly string stringtable_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/stringtable.min.js") ? Url("stringtable.min.js") : Url("stringtable.js"));

                public static readonly string valueBinder_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/valueBinder.min.js") ? Url("valueBinder.min.js") : Url("valueBinder.js"));

                public static readonly string xmlTools_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/xmlTools.min.js") ? Url("xmlTools.min.js") : Url("xmlTools.js"));

                [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                public static class external {
                    const string URLPATH = "~/Scripts/htmlconfig/config/external";

                    public static string Url() => T4MVCHelpers.ProcessVirtualPath.Invoke(URLPATH);

                    public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Scripts/htmlconfig/config/external/" + fileName);

                    public static readonly string async_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/external/async.min.js") ? Url("async.min.js") : Url("async.js"));

                    public static readonly string lodash_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/htmlconfig/config/external/lodash.min.js") ? Url("lodash.min.js") : Url("lodash.js"));
                }
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("T4MVC", "2.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static class plugins
        {
            const string URLPATH = "~/Scripts/plugins";

            public static string Url() => T4MVCHelpers.ProcessVirtualPath.Invoke(URLPATH);

            public static string Url(string fileName) => T4MVCHelpers.ProcessVirtualPath.Invoke("~/Scripts/plugins/" + fileName);

            public static readonly string jquery_timeentry_js = (T4MVCHelpers.IsProduction() && System.Web.Mvc.T4Extensions.FileExists("~/Scripts/plugins/jquery.timeentry.min.js") ? Url("jquery.timeentry.min.js") : Url("jquery.timeentry.js"));

            public static readonly string jquery_timeentry_min_js = Url("jquery.timeentry.min.js");

        }
    }
}
