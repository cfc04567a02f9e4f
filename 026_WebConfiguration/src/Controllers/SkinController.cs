using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Xml;
using Dralevio.Client.Configuration.GarmeVan;
using RenmeVan;
using RenmeVan.Data;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers
{
    /// <summary>
    /// The kiosk's skins (MvcApplication.Host.Skins: those of its Skins folder and of the online
    /// gallery): the browser skin and the start page with their settings (siteskin), the
    /// touch-screen keyboard's skin and colours (touchscreen).
    /// </summary>
    public class SkinController : DralevioController
    {
        private const string SkinDialogs = "~/Views/Shared/GarmeVanConfig/Dialogs/Skins/";

        private static SkinInfos Skins
        {
            get { return MvcApplication.Host.Skins; }
        }

        private GarmeVanConfig Config
        {
            get { return GetCurrentConfigModel().Configuration.garmevanconfiguration; }
        }

        /// <summary>
        /// What the page shows of a skin: local skins with their definition (languages, settings
        /// page, the keyboard's colours), gallery skins with their download.
        /// </summary>
        private static Dictionary<string, object> Describe(SkinInfo skin)
        {
            var description = new Dictionary<string, object>
            {
                { "Name", skin.Name }, { "DisplayName", skin.DisplayName }, { "Type", skin.Type.ToString() },
                { "IsInstalled", skin.IsInstalled }, { "PreviewUrl", skin.PreviewUrl }, { "InfoUrl", skin.InfoUrl },
                { "DownloadUrl", skin.DownloadUrl }, { "Languages", skin.Languages }
            };
            var local = skin as LocalSkinInfo;
            if (local != null)
            {
                description["DefinitionFilePath"] = local.DefinitionFilePath;
                description["ConfigFilePath"] = local.ConfigFilePath;
            }
            var browser = skin as BrowserSkinInfo;
            if (browser != null)
            {
                description["LanguageOptions"] = browser.LanguageOptions;
                description["LanguageSelectable"] = browser.LanguageSelectable;
            }
            var touchScreen = skin as TouchScreenSkinInfo;
            if (touchScreen != null)
            {
                description["Painting"] = touchScreen.Painting;
                description["isColorizable"] = touchScreen.isColorizable;
            }
            return description;
        }

        private JsonResult Describe(IEnumerable<object> skins)
        {
            return Json(skins.Cast<SkinInfo>().Select(Describe).ToArray(), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The settings of the browser skin (or start page) name: the configuration's when it is
        /// the one chosen, else new ones with the languages the skin enables by default and the
        /// start page's common settings.
        /// </summary>
        private SkinSettingsData Settings(bool startpage, string name)
        {
            SkinSettingsData current = startpage ? Config.siteskin.startpage : Config.siteskin.skin;
            if (current != null && current.name == name)
                return current;
            var settings = new SkinSettingsData { name = name };
            var browser = Skins.GetSkin(name) as BrowserSkinInfo;
            if (browser != null)
                settings.language = browser.LanguageOptions.Where(option => option.EnabledByDefault).Select(option => option.Id).ToArray();
            var page = Skins.GetSkin(name) as StartPageSkinInfo;
            if (page != null && page.CommonConfigNode != null)
                settings.config = new CustomConfigObject(page.CommonConfigNode);
            return settings;
        }

        private void Store(bool startpage, SkinSettingsData settings)
        {
            if (startpage)
                Config.siteskin.startpage = settings;
            else
                Config.siteskin.skin = settings;
        }

        private SkinConfigurator Configurator(SkinSettingsData settings)
        {
            var browser = Skins.GetSkin(settings.name) as BrowserSkinInfo;
            return new SkinConfigurator
            {
                GarmeVanConfig = Config,
                SkinConfig = settings.config ?? new CustomConfigObject(),
                Languages = browser != null ? browser.LanguageOptions : new BrowserSkinInfo.LanguageOption[0],
                LanguageSelectable = browser != null && browser.LanguageSelectable
            };
        }

        /// <summary>
        /// The settings dialog of a skin: its own settings page when it has one, else the
        /// dialog of its name (e.g. Skins/_IESkin for "IE"), else the default one.
        /// </summary>
        private ActionResult ConfigDialog(bool startpage, string name, Func<string, string, ActionResult> custom)
        {
            var skin = Skins.GetSkin(name) as LocalSkinInfo;
            if (skin == null)
                return HttpNotFound();
            if (skin.ConfigFilePath != null)
                return custom(name, skin.ConfigFilePath);
            string view = SkinDialogs + "_" + name.Replace(" ", "") + (startpage ? "Startpage" : "Skin") + ".cshtml";
            if (!System.IO.File.Exists(Server.MapPath(view)))
                view = MVC.Shared.Views.GarmeVanConfig.Dialogs.Skins._DefaultSkin;
            ViewBag.SkinName = name;
            ViewBag.Action = startpage ? "UpdateConfigFromStartpage" : "UpdateConfigFromSkin";
            return PartialView(view, Configurator(Settings(startpage, name)));
        }

        private ActionResult CustomConfig(bool startpage, string name, string configFilePath, string view)
        {
            ViewBag.SkinName = name;
            ViewBag.ConfigFilePath = configFilePath;
            return PartialView(view, Configurator(Settings(startpage, name)));
        }

        /// <summary>
        /// Takes a settings dialog's form: the languages checked and the settings as XML (RawXml).
        /// </summary>
        private ActionResult UpdateFromDialog(bool startpage, string name)
        {
            SkinSettingsData settings = Settings(startpage, name);
            var configurator = Configurator(settings);
            configurator.SkinConfig = new CustomConfigObject();
            configurator.RawXml = Request.Form["RawXml"] ?? "";
            settings.config = configurator.SkinConfig;
            settings.language = (Request.Form.GetValues("language") ?? new string[0]).Select(int.Parse).ToArray();
            Store(startpage, settings);
            return PartialView("~/Views/Shared/_DialogErrors.cshtml");
        }

        /// <summary>
        /// Takes the settings that the skin's own settings page gives as XML.
        /// </summary>
        private JsonResult UpdateCustomConfig(bool startpage, string name, string xmlData)
        {
            SkinSettingsData settings = Settings(startpage, name);
            var configurator = Configurator(settings);
            configurator.SkinConfig = new CustomConfigObject();
            configurator.RawXml = xmlData;
            settings.config = configurator.SkinConfig;
            Store(startpage, settings);
            return Json(true);
        }

        /// <summary>
        /// The browser skins, installed ones first.
        /// </summary>
        public virtual JsonResult BrowserSkins()
        {
            return Describe(Skins.AllBrowser.Cast<object>());
        }

        /// <summary>
        /// Makes newSkin the kiosk's browser skin; answers the skin (null: unknown).
        /// </summary>
        [HttpPost]
        public virtual JsonResult SetSkin(string newSkin)
        {
            SkinInfo skin = Skins.GetSkin(newSkin);
            if (skin == null)
                return Json(null);
            Store(false, Settings(false, newSkin));
            return Json(Describe(skin));
        }

        public virtual ActionResult SkinConfigDialog(string skinName)
        {
            return ConfigDialog(false, skinName, CustomSkinConfig);
        }

        public virtual ActionResult CustomSkinConfig(string skinName, string configFilePath)
        {
            return CustomConfig(false, skinName, configFilePath, MVC.Shared.Views.GarmeVanConfig.Dialogs.Skins._CustomSkin);
        }

        [HttpPost, ValidateInput(false)]
        public virtual JsonResult UpdateCustomSkinConfig(string skinName, string xmlData)
        {
            return UpdateCustomConfig(false, skinName, xmlData);
        }

        /// <summary>
        /// The skin's settings as the config element's XML.
        /// </summary>
        public virtual JsonResult GetCustomSkinConfig(string skinName)
        {
            return Json(Configurator(Settings(false, skinName)).RawXml, JsonRequestBehavior.AllowGet);
        }

        [HttpPost, ValidateInput(false)]
        public virtual ActionResult UpdateConfigFromSkin(string skinName)
        {
            return UpdateFromDialog(false, skinName);
        }

        /// <summary>
        /// Makes newStartpage (of the definition file given) the kiosk's start page.
        /// </summary>
        [HttpPost]
        public virtual JsonResult SetStartpage(string newStartpage, string DefinitionFilePath)
        {
            SkinInfo page = Skins.GetSkin(newStartpage);
            if (page == null)
                return Json(null);
            SkinSettingsData settings = Settings(true, newStartpage);
            settings.definition = DefinitionFilePath;
            Store(true, settings);
            return Json(Describe(page));
        }

        public virtual ActionResult StartpageConfigDialog(string startpageName)
        {
            return ConfigDialog(true, startpageName, CustomStartpageConfig);
        }

        public virtual ActionResult CustomStartpageConfig(string startpageName, string configFilePath)
        {
            return CustomConfig(true, startpageName, configFilePath, MVC.Shared.Views.GarmeVanConfig.Dialogs.Skins._CustomStartpage);
        }

        [HttpPost, ValidateInput(false)]
        public virtual JsonResult UpdateCustomStartpageConfig(string startpageName, string xmlData)
        {
            return UpdateCustomConfig(true, startpageName, xmlData);
        }

        public virtual JsonResult GetCustomStartpageConfig(string startpageName)
        {
            return Json(Configurator(Settings(true, startpageName)).RawXml, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// An XML file of the kiosk (e.g. a skin's definition) as text.
        /// </summary>
        public virtual JsonResult GetSKXMLConfig(string path)
        {
            var document = new XmlDocument { XmlResolver = null };
            document.Load(path);
            return Json(document.OuterXml, JsonRequestBehavior.AllowGet);
        }

        public virtual JsonResult StartpageSkins()
        {
            return Describe(Skins.AllStartPage.Cast<object>());
        }

        [HttpPost, ValidateInput(false)]
        public virtual ActionResult UpdateConfigFromStartpage(string startpageName)
        {
            return UpdateFromDialog(true, startpageName);
        }

        /// <summary>
        /// Makes NewSkin the touch-screen keyboard's skin, in the skin's own colours.
        /// </summary>
        [HttpPost]
        public virtual JsonResult SetTouchScreenSkin(string NewSkin)
        {
            SkinInfo skin = Skins.GetSkin(NewSkin);
            if (skin == null)
                return Json(null);
            Config.touchscreen.skin = NewSkin;
            Config.touchscreen.painting = null;
            return Json(Describe(skin));
        }

        public virtual JsonResult GetSkin(string SkinName)
        {
            SkinInfo skin = Skins.GetSkin(SkinName);
            return Json(skin == null ? null : Describe(skin), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The colours of the keyboard (the skin's own unless the configuration has others).
        /// </summary>
        public virtual ActionResult TouchscreenConfigDialog(string skinName)
        {
            var skin = Skins.GetSkin(skinName) as TouchScreenSkinInfo;
            if (skin == null)
                return HttpNotFound();
            ViewBag.SkinName = skinName;
            if (Config.touchscreen.skin == skinName && Config.touchscreen.painting != null)
                return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._CustomizeTouchscreen, Config.touchscreen.painting);
            return ConvertTouchscreenColors(skinName);
        }

        [HttpPost]
        public virtual ActionResult UpdateConfigFromTouchscreenSkin(string skinName)
        {
            var painting = new TouchscreenPaintingData();
            if (TryUpdateModel(painting))
            {
                Config.touchscreen.skin = skinName;
                Config.touchscreen.painting = painting;
            }
            return PartialView("~/Views/Shared/_DialogErrors.cshtml");
        }

        /// <summary>
        /// The skin's own colours (of its definition) in the keyboard's colours dialog.
        /// </summary>
        public virtual ActionResult ConvertTouchscreenColors(string skinName)
        {
            var skin = Skins.GetSkin(skinName) as TouchScreenSkinInfo;
            if (skin == null)
                return HttpNotFound();
            ViewBag.SkinName = skinName;
            TouchScreenPaintingInfo colours = skin.Painting;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._CustomizeTouchscreen, new TouchscreenPaintingData
            {
                colorboard = colours.colorboard,
                colordockbackground = colours.colordockbackground,
                colorbuttonup = colours.colorbuttonup,
                colorbuttondown = colours.colorbuttondown,
                colorsymbolup = colours.colorsymbolup,
                colorsymboldown = colours.colorsymboldown,
                colorsymbolupalt = colours.colorsymbolupalt,
                colorsymboldownalt = colours.colorsymboldownalt
            });
        }

        /// <summary>
        /// The screen's resolution, and the split of the screen between the browser and the
        /// signage player that it gives.
        /// </summary>
        public virtual ActionResult RefreshQuaraFenScreenresolution(int width, int height)
        {
            Config.screenmode.xres = width;
            Config.screenmode.yres = height;
            return PartialView(MVC.Shared.Views.GarmeVanConfig.Dialogs._QuaraFenSplitSettings, GetCurrentConfigModel());
        }

        /// <summary>
        /// Writes the Internet shortcuts (*.url) of a favourites folder and its subfolders into the
        /// kiosk's favourites file, which the configuration then names; answers their titles.
        /// </summary>
        [HttpPost]
        public virtual JsonResult ImportIEFavorites(string filename, string favoritesPath)
        {
            var favorites = Directory.GetFiles(favoritesPath, "*.url", SearchOption.AllDirectories).OrderBy(file => file)
                .Select(file => new
                {
                    title = Path.GetFileNameWithoutExtension(file),
                    url = System.IO.File.ReadAllLines(file).Where(line => line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase)).Select(line => line.Substring(4)).FirstOrDefault()
                })
                .Where(favorite => favorite.url != null).ToList();
            var document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("favorites"));
            foreach (var favorite in favorites)
            {
                XmlElement element = (XmlElement)root.AppendChild(document.CreateElement("favorite"));
                element.SetAttribute("title", favorite.title);
                element.SetAttribute("url", favorite.url);
            }
            document.Save(MvcApplication.Host.Environment.ExpandPath(filename));
            Config.favorites.filename = filename;
            return Json(favorites.Select(favorite => favorite.title).ToArray());
        }

        #region T4MVC

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Area = "";

        [GeneratedCode("T4MVC", "2.0")]
        public readonly string Name = "Skin";

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public SkinController()
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        protected SkinController(T4MVC.Dummy d)
        {
        }

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public ActionNamesClass ActionNames
        {
            get { return s_actions; }
        }

        private static readonly ActionNamesClass s_actions = new ActionNamesClass();

        [GeneratedCode("T4MVC", "2.0"), DebuggerNonUserCode]
        public class ActionNamesClass
        {
            public readonly string BrowserSkins = "BrowserSkins";
            public readonly string SetSkin = "SetSkin";
            public readonly string SkinConfigDialog = "SkinConfigDialog";
            public readonly string CustomSkinConfig = "CustomSkinConfig";
            public readonly string UpdateCustomSkinConfig = "UpdateCustomSkinConfig";
            public readonly string GetCustomSkinConfig = "GetCustomSkinConfig";
            public readonly string UpdateConfigFromSkin = "UpdateConfigFromSkin";
            public readonly string SetStartpage = "SetStartpage";
            public readonly string StartpageConfigDialog = "StartpageConfigDialog";
            public readonly string CustomStartpageConfig = "CustomStartpageConfig";
            public readonly string UpdateCustomStartpageConfig = "UpdateCustomStartpageConfig";
            public readonly string GetCustomStartpageConfig = "GetCustomStartpageConfig";
            public readonly string GetSKXMLConfig = "GetSKXMLConfig";
            public readonly string StartpageSkins = "StartpageSkins";
            public readonly string UpdateConfigFromStartpage = "UpdateConfigFromStartpage";
            public readonly string SetTouchScreenSkin = "SetTouchScreenSkin";
            public readonly string GetSkin = "GetSkin";
            public readonly string TouchscreenConfigDialog = "TouchscreenConfigDialog";
            public readonly string UpdateConfigFromTouchscreenSkin = "UpdateConfigFromTouchscreenSkin";
            public readonly string ConvertTouchscreenColors = "ConvertTouchscreenColors";
            public readonly string RefreshQuaraFenScreenresolution = "RefreshQuaraFenScreenresolution";
            public readonly string ImportIEFavorites = "ImportIEFavorites";
            public readonly string SaveCurrentConfig = "SaveCurrentConfig";
            public readonly string CheckCurrentConfig = "CheckCurrentConfig";
            public readonly string SetConfigToLicense = "SetConfigToLicense";
            public readonly string TryUpdateConfig = "TryUpdateConfig";
            public readonly string UpdateConfig = "UpdateConfig";
            public readonly string UpdateConfigFromDialog = "UpdateConfigFromDialog";
            public readonly string UpdateConfigFromDialogHtml = "UpdateConfigFromDialogHtml";
        }

        #endregion
    }
}
