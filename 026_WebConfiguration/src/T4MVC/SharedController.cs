namespace T4MVC {
    public class SharedController {
        [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public SharedController.ViewNames Views {
            get { return s_views; }
        }

        public SharedController() { }

        static readonly SharedController.ViewNames s_views = new SharedController.ViewNames();
        [System.CodeDom.Compiler.GeneratedCode("T4MVC", "2.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        public class ViewNames {
            #region EditorTemplates
            public SharedController.ViewNames._EditorTemplates EditorTemplates {
                get { return s_EditorTemplates; }
            }

            static readonly SharedController.ViewNames._EditorTemplates s_EditorTemplates = new SharedController.ViewNames._EditorTemplates();
            public class _EditorTemplates {
                #region Skins
                public SharedController.ViewNames._EditorTemplates._Skins Skins {
                    get { return s_Skins; }
                }

                static readonly SharedController.ViewNames._EditorTemplates._Skins s_Skins = new SharedController.ViewNames._EditorTemplates._Skins();
                public class _Skins {
                    public readonly string _AdsSettings = "_AdsSettings";
                    public readonly string _BrowserSkinSettings = "_BrowserSkinSettings";
                    public readonly string _ButtonSettings = "_ButtonSettings";
                    public readonly string _FavoritesSettings = "_FavoritesSettings";
                    public readonly string _LanguageList = "_LanguageList";
                    public readonly string _LogoPreview = "_LogoPreview";
                    public readonly string _SearchSettings = "_SearchSettings";
                    public readonly string _VolumeSlider = "_VolumeSlider";
                }
                #endregion

                public readonly string _AddressList = "_AddressList";

                public readonly string _ApplicationsList = "_ApplicationsList";
                public readonly string _BrowserUrlList = "_BrowserUrlList";
                public readonly string _BrowserZonesList = "_BrowserZonesList";
                public readonly string _DownloadAllowedUrlList = "_DownloadAllowedUrlList";
                public readonly string _DownloadDeleteFolderList = "_DownloadDeleteFolderList";
                public readonly string _FullscreenUrlList = "_FullscreenUrlList";
                public readonly string _HeatmapUrlList = "_HeatmapUrlList";
                public readonly string _IndirectProgramsList = "_IndirectProgramsList";
                public readonly string _MaintenanceDayList = "_MaintenanceDayList";
                public readonly string _PrinterList = "_PrinterList";
                public readonly string _ScriptUrlList = "_ScriptUrlList";
                public readonly string _SearchPatternList = "_SearchPatternList";
                public readonly string _ServiceList = "_ServiceList";
                public readonly string _SiteCoachExcludeList = "_SiteCoachExcludeList";
                public readonly string _SurfAreaUrlList = "_SurfAreaUrlList";
                public readonly string _SurfAreaUrlListList = "_SurfAreaUrlListList";
                public readonly string _TimeZoneList = "_TimeZoneList";
                public readonly string _TouchScreenZonesList = "_TouchScreenZonesList";
                public readonly string _UrlSearchPatternList = "_UrlSearchPatternList";
                public readonly string _VisiblePathList = "_VisiblePathList";
                public readonly string _WindowManagerList = "_WindowManagerList";
                public readonly string _WindowManagerSubwindowList = "_WindowManagerSubwindowList";
                public readonly string _ZoneRatesList = "_ZoneRatesList";
                public readonly string _ZonesList = "_ZonesList";
            }
            #endregion EditorTemplates

            #region GarmeVanConfig
            public SharedController.ViewNames._GarmeVanConfig GarmeVanConfig {
                get { return s_GarmeVanConfig; }
            }

            static readonly SharedController.ViewNames._GarmeVanConfig s_GarmeVanConfig = new SharedController.ViewNames._GarmeVanConfig();
            public class _GarmeVanConfig {
                public readonly string _Applications = "~/Views/Shared/GarmeVanConfig/_Applications.cshtml";
                public readonly string _BrowserSecurity = "~/Views/Shared/GarmeVanConfig/_BrowserSecurity.cshtml";
                public readonly string _BrowserSkins = "~/Views/Shared/GarmeVanConfig/_BrowserSkins.cshtml";
                public readonly string _Connections = "~/Views/Shared/GarmeVanConfig/_Connections.cshtml";
                public readonly string _ContentFilter = "~/Views/Shared/GarmeVanConfig/_ContentFilter.cshtml";
                public readonly string _DeleteDirectories = "~/Views/Shared/GarmeVanConfig/_DeleteDirectories.cshtml";
                public readonly string _Downloads = "~/Views/Shared/GarmeVanConfig/_Downloads.cshtml";
                public readonly string _EmailButtonFunctions = "~/Views/Shared/GarmeVanConfig/_EmailButtonFunctions.cshtml";
                public readonly string _EmailSettings = "~/Views/Shared/GarmeVanConfig/_EmailSettings.cshtml";
                public readonly string _EmailSignature = "~/Views/Shared/GarmeVanConfig/_EmailSignature.cshtml";
                public readonly string _FileManager = "~/Views/Shared/GarmeVanConfig/_FileManager.cshtml";
                public readonly string _InternetCacheSettings = "~/Views/Shared/GarmeVanConfig/_InternetCacheSettings.cshtml";
                public readonly string _LogFiles = "~/Views/Shared/GarmeVanConfig/_LogFiles.cshtml";
                public readonly string _LogoutSettings = "~/Views/Shared/GarmeVanConfig/_LogoutSettings.cshtml";
                public readonly string _Monitoring = "~/Views/Shared/GarmeVanConfig/_Monitoring.cshtml";
                public readonly string _Password = "~/Views/Shared/GarmeVanConfig/_Password.cshtml";
                public readonly string _PaymentDevices = "~/Views/Shared/GarmeVanConfig/_PaymentDevices.cshtml";
                public readonly string _Print = "~/Views/Shared/GarmeVanConfig/_Print.cshtml";
                public readonly string _ProgramPatcher = "~/Views/Shared/GarmeVanConfig/_ProgramPatcher.cshtml";
                public readonly string _ScreenSaver = "~/Views/Shared/GarmeVanConfig/_ScreenSaver.cshtml";
                public readonly string _ScriptPermission = "~/Views/Shared/GarmeVanConfig/_ScriptPermission.cshtml";
                public readonly string _Search = "~/Views/Shared/GarmeVanConfig/_Search.cshtml";
                public readonly string _SecuritySettings = "~/Views/Shared/GarmeVanConfig/_SecuritySettings.cshtml";
                public readonly string _SurfingArea = "~/Views/Shared/GarmeVanConfig/_SurfingArea.cshtml";
                public readonly string _SystemMonitorSettings = "~/Views/Shared/GarmeVanConfig/_SystemMonitorSettings.cshtml";
                public readonly string _TouchScreen = "~/Views/Shared/GarmeVanConfig/_TouchScreen.cshtml";
                public readonly string _Usbkey = "~/Views/Shared/GarmeVanConfig/_Usbkey.cshtml";
                public readonly string _VideoMail = "~/Views/Shared/GarmeVanConfig/_VideoMail.cshtml";
                public readonly string _VoiceOverIP = "~/Views/Shared/GarmeVanConfig/_VoiceOverIP.cshtml";

                #region Controls
                public SharedController.ViewNames._GarmeVanConfig._Controls Controls
                {
                    get { return s_Controls; }
                }

                static readonly SharedController.ViewNames._GarmeVanConfig._Controls s_Controls = new SharedController.ViewNames._GarmeVanConfig._Controls();

                public class _Controls {
                }
                #endregion Controls

                #region Dialogs
                public SharedController.ViewNames._GarmeVanConfig._Dialogs Dialogs
                {
                    get { return s_Dialogs; }
                }

                static readonly SharedController.ViewNames._GarmeVanConfig._Dialogs s_Dialogs = new SharedController.ViewNames._GarmeVanConfig._Dialogs();
                public class _Dialogs {
                    public readonly string _AdvancedBrowserSkins = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedBrowserSkins.cshtml";
                    public readonly string _AdvancedConnectionDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedConnectionDialog.cshtml";
                    public readonly string _AdvancedSiteCamDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedSiteCamDialog.cshtml";
                    public readonly string _AdvancedSiteCash = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedSiteCash.cshtml";
                    public readonly string _AdvancedSiteCoachDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedSiteCoachDialog.cshtml";
                    public readonly string _AdvancedTouchScreen = "~/Views/Shared/GarmeVanConfig/Dialogs/_AdvancedTouchScreen.cshtml";
                    public readonly string _AuthenticationDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_AuthenticationDialog.cshtml";
                    public readonly string _BrowserZones = "~/Views/Shared/GarmeVanConfig/Dialogs/_BrowserZones.cshtml";
                    public readonly string _ConfigSaved = "~/Views/Shared/GarmeVanConfig/Dialogs/_ConfigSaved.cshtml";
                    public readonly string _CustomizeSiteCoachDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_CustomizeSiteCoachDialog.cshtml";
                    public readonly string _CustomizeTouchscreen = "~/Views/Shared/GarmeVanConfig/Dialogs/_CustomizeTouchscreen.cshtml";
                    public readonly string _DayRatesDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_DayRatesDialog.cshtml";
                    public readonly string _DownloadAllowedUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_DownloadAllowedUrlDialog.cshtml";
                    public readonly string _DownloadDeleteDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_DownloadDeleteDialog.cshtml";
                    public readonly string _EmailSignatureDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_EmailSignatureDialog.cshtml";
                    public readonly string _FullscreenDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_FullscreenDialog.cshtml";
                    public readonly string _InsertEditAddressDataDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditAddressDataDialog.cshtml";
                    public readonly string _InsertEditApplicationDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditApplicationDialog.cshtml";
                    public readonly string _InsertEditBrowserZone = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditBrowserZone.cshtml";
                    public readonly string _InsertEditContentFilterUpdateUrl = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditContentFilterUpdateUrl.cshtml";
                    public readonly string _InsertEditDeleteFolderDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditDeleteFolderDialog.cshtml";
                    public readonly string _InsertEditDownloadAllowedUrlDlg = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditDownloadAllowedUrlDlg.cshtml";
                    public readonly string _InsertEditExcludeUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditExcludeUrlDialog.cshtml";
                    public readonly string _InsertEditFileManagerUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditFileManagerUrlDialog.cshtml";
                    public readonly string _InsertEditHeatmapUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditHeatmapUrlDialog.cshtml";
                    public readonly string _InsertEditMaintenanceDayDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditMaintenanceDayDialog.cshtml";
                    public readonly string _InsertEditPatternDataDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditPatternDataDialog.cshtml";
                    public readonly string _InsertEditPrinterDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditPrinterDialog.cshtml";
                    public readonly string _InsertEditScriptUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditScriptUrlDialog.cshtml";
                    public readonly string _InsertEditSearchPatternDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditSearchPatternDialog.cshtml";
                    public readonly string _InsertEditServiceAddressDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditServiceAddressDialog.cshtml";
                    public readonly string _InsertEditSkypeAddressDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditSkypeAddressDialog.cshtml";
                    public readonly string _InsertEditSurfAreaUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditSurfAreaUrlDialog.cshtml";
                    public readonly string _InsertEditSurfAreaUrlListDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditSurfAreaUrlListDialog.cshtml";
                    public readonly string _InsertEditTimeZoneDataDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditTimeZoneDataDialog.cshtml";
                    public readonly string _InsertEditTouchScreenUrlDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditTouchScreenUrlDialog.cshtml";
                    public readonly string _InsertEditZoneData = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditZoneData.cshtml";
                    public readonly string _InsertEditZoneRatesDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_InsertEditZoneRatesDialog.cshtml";
                    public readonly string _KeyCombinationsDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_KeyCombinationsDialog.cshtml";
                    public readonly string _MonitorSettingsDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_MonitorSettingsDialog.cshtml";
                    public readonly string _OutgoingMailServerDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_OutgoingMailServerDialog.cshtml";
                    public readonly string _ProxySettingsDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_ProxySettingsDialog.cshtml";
                    public readonly string _RegisterDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_RegisterDialog.cshtml";
                    public readonly string _RegisterError = "~/Views/Shared/GarmeVanConfig/Dialogs/_RegisterError.cshtml";
                    public readonly string _RequiresUpdate = "~/Views/Shared/GarmeVanConfig/Dialogs/_RequiresUpdate.cshtml";
                    public readonly string _RunAs = "~/Views/Shared/GarmeVanConfig/Dialogs/_RunAs.cshtml";
                    public readonly string _ScreensaverNotice = "~/Views/Shared/GarmeVanConfig/Dialogs/_ScreensaverNotice.cshtml";
                    public readonly string _SecondaryPasswordDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_SecondaryPasswordDialog.cshtml";
                    public readonly string _ServiceRatesDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_ServiceRatesDialog.cshtml";
                    public readonly string _SipProviderAdvancedDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_SipProviderAdvancedDialog.cshtml";
                    public readonly string _SipProviderSettingsDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_SipProviderSettingsDialog.cshtml";
                    public readonly string _QuaraFenSplitSettings = "~/Views/Shared/GarmeVanConfig/Dialogs/_QuaraFenSplitSettings.cshtml";
                    public readonly string _SkypeKitProviderAdvancedDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_SkypeKitProviderAdvancedDialog.cshtml";
                    public readonly string _SkypeKitProviderSettingsDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_SkypeKitProviderSettingsDialog.cshtml";
                    public readonly string _StartNotice = "~/Views/Shared/GarmeVanConfig/Dialogs/_StartNotice.cshtml";
                    public readonly string _SystemControl = "~/Views/Shared/GarmeVanConfig/Dialogs/_SystemControl.cshtml";
                    public readonly string _VersionHistory = "~/Views/Shared/GarmeVanConfig/Dialogs/_VersionHistory.cshtml";
                    public readonly string _VisualizationDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_VisualizationDialog.cshtml";
                    public readonly string _WindowManagerDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_WindowManagerDialog.cshtml";
                    public readonly string _WindowManagerItemDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_WindowManagerItemDialog.cshtml";
                    public readonly string _WindowManagerSubwindowDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_WindowManagerSubwindowDialog.cshtml";
                    public readonly string _WindowManagerUpdateDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_WindowManagerUpdateDialog.cshtml";
                    public readonly string _ZoneRatesDialog = "~/Views/Shared/GarmeVanConfig/Dialogs/_ZoneRatesDialog.cshtml";

                    #region InsertEdit
                    public SharedController.ViewNames._GarmeVanConfig._Dialogs._InsertEdit InsertEdit
                    {
                        get { return s_InsertEdit; }
                    }

                    static readonly SharedController.ViewNames._GarmeVanConfig._Dialogs._InsertEdit s_InsertEdit = new SharedController.ViewNames._GarmeVanConfig._Dialogs._InsertEdit();
                    public class _InsertEdit {
                        public readonly string _IndirectProgram = "~/Views/Shared/GarmeVanConfig/Dialogs/InsertEdit/_IndirectProgram.cshtml";
                    }
                    #endregion InsertEdit

                    #region Skins
                    public SharedController.ViewNames._GarmeVanConfig._Dialogs._Skins Skins
                    {
                        get { return s_Skins; }
                    }

                    static readonly SharedController.ViewNames._GarmeVanConfig._Dialogs._Skins s_Skins = new SharedController.ViewNames._GarmeVanConfig._Dialogs._Skins();
                    public class _Skins {
                        public readonly string _CustomSkin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_CustomSkin.cshtml";
                        public readonly string _CustomStartpage = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_CustomStartpage.cshtml";
                        public readonly string _DefaultSkin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_DefaultSkin.cshtml";
                        public readonly string _DesktopStartpage = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_DesktopStartpage.cshtml";
                        public readonly string _IE7Skin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_IE7Skin.cshtml";
                        public readonly string _IESkin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_IESkin.cshtml";
                        public readonly string _MetroIESkin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_MetroIESkin.cshtml";
                        public readonly string _PortalStartpage = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_PortalStartpage.cshtml";
                        public readonly string _SiteCafeStartpage = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_SiteCafeStartpage.cshtml";
                        public readonly string _TouchMeSkin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_TouchMeSkin.cshtml";
                        public readonly string _Windows7IE8Skin = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/_Windows7IE8Skin.cshtml";
                    }
                    #endregion Skins
                }
                #endregion Dialogs
            }
            #endregion GarmeVanConfig

            public readonly string _Content = "~/Views/Shared/_Content.cshtml";
            public readonly string _Footer = "~/Views/Shared/_Footer.cshtml";
            public readonly string _Header = "~/Views/Shared/_Header.cshtml";
            public readonly string _Menu = "~/Views/Shared/_Menu.cshtml";
            public readonly string _SearchConfig = "~/Views/Shared/_SearchConfig.cshtml";
            public readonly string _Toolbar = "~/Views/Shared/_Toolbar.cshtml";
        }
    }
}
