using System.Configuration;

namespace Dralevio.Client.Configuration
{
    /// <summary>
    /// Settings specific to GarmeVan configuration.
    /// </summary>
    public class GarmeVanSettings : ConfigurationSection
    {
        /// <summary>
        /// Default SkinsBaseDir value.
        /// </summary>
        public const string DefaultSkinsBaseDir = "$(GarmeVanDir)\\Skins";

        /// <summary>
        /// Default SkinInfoServiceUrl value.
        /// </summary>
        public const string DefaultSkinInfoServiceUrl = "http://skins.example/skins/SkinInfo.asmx";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GarmeVanSettings"/> class.
        /// </summary>
        public GarmeVanSettings()
        {
            // Assigned in the constructor as well as through DefaultValue, so a fresh instance
            // reports the defaults before any configuration is read.
            SkinsBaseDir = DefaultSkinsBaseDir;
            // "$(GarmeVanDir)" in the skins directory default is a placeholder left as text; this
            // class does not expand it.
            SkinInfoServiceUrl = DefaultSkinInfoServiceUrl;
        }

        #endregion

        #region Properties

        /// <summary>
        /// GarmeVan skins base directory.
        /// </summary>
        [ConfigurationProperty("skinsBaseDir", DefaultValue = DefaultSkinsBaseDir)]
        public string SkinsBaseDir
        {
            get { return (string)this["skinsBaseDir"]; }
            set { this["skinsBaseDir"] = value; }
        }

        /// <summary>
        /// GarmeVan skin info service URL.
        /// </summary>
        [ConfigurationProperty("skinInfoServiceUrl", DefaultValue = DefaultSkinInfoServiceUrl)]
        public string SkinInfoServiceUrl
        {
            get { return (string)this["skinInfoServiceUrl"]; }
            set { this["skinInfoServiceUrl"] = value; }
        }

        #endregion
    }
}
