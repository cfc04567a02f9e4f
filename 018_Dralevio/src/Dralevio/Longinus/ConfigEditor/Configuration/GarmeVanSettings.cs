/*
 * Declares a .NET configuration section holding two string attributes: the skins base directory
 * and the skin info service URL. Each is stored through the ConfigurationSection indexer, and its
 * default comes from both the attribute's DefaultValue and the constructor.
 */
using System;
using System.Configuration;

namespace Dralevio.Longinus.ConfigEditor.Configuration {
    public class GarmeVanSettings : ConfigurationSection {
        /// <summary>
        /// "$(GarmeVanDir)" is stored literally; nothing here expands it.
        /// </summary>
        public const string DefaultSkinsBaseDir = "$(GarmeVanDir)\\Skins";
        public const string DefaultSkinInfoServiceUrl = @"http://kioskvendor.example/skins/SkinInfo.asmx";

        /// <summary>
        /// Writes the defaults through the setters, so a new instance returns them even before any
        /// configuration is loaded into it.
        /// </summary>
        public GarmeVanSettings() {
            this.SkinsBaseDir = DefaultSkinsBaseDir;
            this.SkinInfoServiceUrl = DefaultSkinInfoServiceUrl;
        }

        [ConfigurationProperty("skinsBaseDir", DefaultValue = DefaultSkinsBaseDir)]
        public String SkinsBaseDir {
            get { return (String)this["skinsBaseDir"]; }
            set { this["skinsBaseDir"] = value; }
        }

        [ConfigurationProperty("skinInfoServiceUrl", DefaultValue = DefaultSkinInfoServiceUrl)]
        public String SkinInfoServiceUrl {
            get { return (String)this["skinInfoServiceUrl"]; }
            set { this["skinInfoServiceUrl"] = value; }
        }
    }
}
