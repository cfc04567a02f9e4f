using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Linq;
using Dralevio.Common;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Skin info.
    /// </summary>
    public abstract class SkinInfo
    {
        /// <summary>
        /// <c>true</c> if skin is installed locally
        /// </summary>
        [XmlIgnore]
        public abstract bool IsInstalled { get; }

        /// <summary>
        /// Type of skin.
        /// </summary>
        [XmlIgnore]
        public SkinInfoType Type { get; protected set; }

        /// <summary>
        /// Skin name.
        /// </summary>
        [XmlElement("SKSkinName")]
        public string Name { get; set; }

        /// <summary>
        /// Displayable skin name.
        /// </summary>
        [XmlElement("Name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Used to sort gallery skins.
        /// </summary>
        [XmlElement("Position")]
        public int Position { get; set; }

        /// <summary>
        /// Url for image file for preview.
        /// </summary>
        [XmlElement]
        public string PreviewUrl { get; set; }

        /// <summary>
        /// Url to display skin info page.
        /// </summary>
        [XmlElement]
        public string InfoUrl { get; set; }

        /// <summary>
        /// Url to download skin file to install.
        /// </summary>
        [XmlElement]
        public string DownloadUrl { get; set; }

        /// <summary>
        /// Array of supported language IDs.
        /// </summary>
        [XmlArray]
        public virtual int[] Languages { get; set; }

        /// <summary>
        /// Array of supported language IDs.
        /// </summary>
        [XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        public System.Collections.IList LanguageList
        {
            // Throws when Languages is null, since the extension enumerates it; check HasLanguages
            // first if the array may be missing.
            get { return Languages.ToArrayList(); }
        }

        /// <summary>
        /// <c>true</c> if <see cref="Languages"/> array contains at least one language.
        /// </summary>
        [XmlIgnore]
        public bool HasLanguages
        {
            get { return Languages != null && Languages.Length > 0; }
        }

        /// <summary>
        /// Minimum version of GarmeVan needed to run the skin.
        /// </summary>
        [XmlElement("MinSKVersion")]
        public int MinVersion { get; set; }

        /// <summary>
        /// Maximum version of GarmeVan supported by skin.
        /// </summary>
        [XmlElement("MaxSKVersion")]
        public int MaxVersion { get; set; }

        #region Public API

        /// <summary>
        /// Loads missing properties from other SkinInfo object.
        /// </summary>
        /// <param name="otherInfo">SkinInfo to copy missing values from.</param>
        /// <param name="overwrite"><c>true</c> if all property values should be overwritten</param>
        internal void LoadFrom(SkinInfo otherInfo, bool overwrite)
        {
            // Without overwrite, a value is copied only where this object has none and the other
            // has one, so locally known values win over the other object's.
            if (overwrite || (otherInfo.InfoUrl != null && InfoUrl == null))
                InfoUrl = otherInfo.InfoUrl;

            if (overwrite || (otherInfo.DownloadUrl != null && DownloadUrl == null))
                DownloadUrl = otherInfo.DownloadUrl;

            if (overwrite || (otherInfo.PreviewUrl != null && PreviewUrl == null))
                PreviewUrl = otherInfo.PreviewUrl;

            // An empty array counts as missing here, so a skin with no languages takes the other
            // object's list.
            if (overwrite || (otherInfo.HasLanguages && !HasLanguages))
                Languages = otherInfo.Languages;

            // Zero means "not set" for the version bounds, so a real bound of zero can never be
            // kept against a non-zero one.
            if (overwrite || (otherInfo.MinVersion != 0 && MinVersion == 0))
                MinVersion = otherInfo.MinVersion;

            if (overwrite || (otherInfo.MaxVersion != 0 && MaxVersion == 0))
                MaxVersion = otherInfo.MaxVersion;
        }

        /// <summary>
        /// Returns string representation (i.e. display name).
        /// </summary>
        /// <returns><see cref="DisplayName"/></returns>
        public override string ToString()
        {
            // Example: "Classic (Browser, local)" for an installed browser skin, or "Classic
            // (Browser, online)" for a gallery entry.
            return DisplayName + " (" + Type + (IsInstalled ? ", local)" : ", online)");
        }

        #endregion
    }
}
