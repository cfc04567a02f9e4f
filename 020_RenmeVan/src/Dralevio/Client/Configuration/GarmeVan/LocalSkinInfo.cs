using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Globalization;
using Dralevio.Common;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Skin info of a locally installed skin.
    /// </summary>
    public abstract class LocalSkinInfo : SkinInfo
    {
        /// <summary>
        /// Raw definition xml (<c>null</c> until definition is loaded).
        /// </summary>
        protected string _rawXml;

        /// <summary>
        /// Path to configuration page.
        /// </summary>
        protected string _configFilePath;

        /// <summary>
        /// Loads all installed skin infos from a <paramref name="baseDir">given directory</paramref>.
        /// </summary>
        /// <param name="baseDir">Directory to load skins from.</param>
        /// <returns>List of loaded skin infos.</returns>
        public static IEnumerable<SkinInfo> LoadAll(string baseDir)
        {
            // The trailing separator lets the constructor strip it again, so BaseDir always ends
            // without one.
            baseDir = baseDir.EnsureEnds(Path.DirectorySeparatorChar);

            var list = new List<SkinInfo>();
            if (Directory.Exists(baseDir))
            {
                foreach (var f in Directory.GetFiles(baseDir, "*.skskin"))
                {
                    try
                    {
                        var doc = new XmlDocument();
                        // Any file that fails to parse or load throws into the catch below; one
                        // bad file skips only that file, not the whole directory.
                        doc.Load(f);

                        var skinElem = doc.DocumentElement;
                        // Only files whose root element is "skin" are read; others are skipped
                        // silently.
                        if (skinElem.LocalName != "skin")
                            continue;

                        var skinName = skinElem.GetAttribute("name");
                        var skinFileName = skinElem.GetAttribute("filename");
                        foreach (var node in skinElem.ChildNodes)
                        {
                            var elem = node as XmlElement;
                            if (elem == null)
                                continue;

                            // With a single child node every skin element is taken; otherwise only
                            // children whose "name" attribute equals the skin's name are loaded.
                            // Note ChildNodes counts text and comment nodes too, so whitespace can
                            // push the count above one.
                            if (skinElem.ChildNodes.Count <= 1 ||
                                elem.Attributes["name"] != null && elem.Attributes["name"].Value.ToString() == skinName)
                            {
                                LocalSkinInfo skin = null;
                                switch (elem.LocalName)
                                {
                                    case "browserskin":
                                        skin = new BrowserSkinInfo(skinName, baseDir, skinFileName);
                                        break;
                                    case "startpage":
                                        skin = new StartPageSkinInfo(skinName, baseDir, skinFileName);
                                        break;
                                    case "touchscreen":
                                        skin = new TouchScreenSkinInfo(skinName, baseDir, skinFileName);
                                        break;
                                    default:
                                        // Unknown element names continue the inner foreach, so
                                        // skin is never null at the Load call below.
                                        continue;
                                }
                                skin.Load(elem);
                                list.Add(skin);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.ToString());
                    }
                }
            }
            
            return list;
        }

        #region ctor

        /// <summary>
        /// Initializes a new instance of <see cref="LocalSkinInfo"/> class.
        /// </summary>
        /// <param name="name">Skin name (to distinguish skins in .skskin file).</param>
        /// <param name="baseDir">Base directory.</param>
        /// <param name="fileName">.skskin file name.</param>
        /// <param name="type">Type of skin (browser, touch-screen, etc.)</param>
        public LocalSkinInfo(string name, string baseDir, string fileName, SkinInfoType type)
        {
            Name = name;
            // Forward slashes become backslashes and the trailing separator is removed, so later
            // "\\..\\" concatenation yields exactly one separator.
            BaseDir = RefinePath(baseDir.RemoveEnd(Path.DirectorySeparatorChar));
            FileName = RefinePath(fileName);
            Type = type;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Gets a full file system path for a path relative to <see cref="BaseDir"/>.
        /// </summary>
        /// <param name="relPath">Relative path</param>
        /// <returns>Full file system path.</returns>
        protected string GetFullPath(string relPath)
        {
            return Path.GetFullPath(Path.Combine(BaseDir, relPath));
        }

        /// <summary>
        /// Gets a full file system path for a file path relative to <see cref="BaseDir"/>.
        /// </summary>
        /// <param name="relFilePath">Relative file path.</param>
        /// <returns>Full file system path.</returns>
        protected string GetFullSkinPath(string relFilePath)
        {
             // Skin-relative paths resolve against the parent of BaseDir. Example: BaseDir
             // "C:\SK\Skins" and "Skins\a.png" give "C:\SK\Skins\a.png".
             return Path.GetFullPath(Path.Combine((BaseDir + "\\..\\"), RefinePath(relFilePath)));
        }

        /// <summary>
        /// Refines path for display.
        /// </summary>
        /// <param name="path">Input path.</param>
        /// <returns>Refined path.</returns>
        protected static string RefinePath(string path)
        {
            return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Converts a string to int.
        /// </summary>
        /// <param name="s">inout string.</param>
        /// <returns>Parsed integer (0 if unsuccessful).</returns>
        protected static int ToInt32(string s)
        {
            var c = 0;
            if (!string.IsNullOrEmpty(s))
                int.TryParse(s, NumberStyles.None, NumberFormatInfo.InvariantInfo, out c);
            return c;
        }

        /// <summary>
        /// Converts a string to a boolean value.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <returns>Parsed boolean value (<c>false</c> if unsuccessful).</returns>
        protected static bool ToBoolean(string s)
        {
            var b = false;
            if(!string.IsNullOrEmpty(s))
                bool.TryParse(s, out b);
            return b;
        }

        #endregion 

        #region Properties

        public override bool IsInstalled
        {
            get { return true; }
        }

        /// <summary>
        /// Gallery item version.
        /// </summary>
        public Version Version { get; protected set; }

        /// <summary>
        /// The base directory (GarmeVan\Skins).
        /// </summary>
        public string BaseDir { get; protected set; }

        /// <summary>
        /// Full skin file name.
        /// </summary>
        public string FileName { get; protected set; }

        /// <summary>
        /// Path to skin file.
        /// </summary>
        public string FilePath { get { return GetFullPath(FileName); } }

        /// <summary>
        /// Path to a definition file to load when <see cref="Load"/> is called.
        /// </summary>
        public string DefinitionFilePath { get; set; }

        /// <summary>
        /// <c>true</c> if the skin serves every language itself, so no keyboard layouts are needed.
        /// </summary>
        public bool isMultilanguage { get; set; }

        /// <summary>
        /// Array of supported language IDs.
        /// </summary>
        public override int[] Languages
        {
            get
            {
                // Loads the definition lazily on first read, so reading Languages can hit the disk
                // and throw if the definition file is unreadable.
                if (base.Languages == null && !IsDefinitionLoaded)
                    LoadDefinition();
                return base.Languages;
            }

            set
            {
                base.Languages = value;
            }
        }

        /// <summary>
        /// Gets if definition is already loaded.
        /// </summary>
        protected bool IsDefinitionLoaded
        {
            // _rawXml doubles as the loaded flag; assigning RawXml by hand marks the definition as
            // loaded and suppresses file loading.
            get { return _rawXml != null; }
        }

        /// <summary>
        /// Raw configuration xml.
        /// </summary>
        public string RawXml
        {
            get
            {
                if (!IsDefinitionLoaded)
                    LoadDefinition();
                return _rawXml;
            }

            set
            {
                _rawXml = value;
            }
        }

        /// <summary>
        /// Path to configuration page.
        /// </summary>
        public string ConfigFilePath
        {
            get
            {
                if (!IsDefinitionLoaded)
                    LoadDefinition();
                return _configFilePath;
            }

            set
            {
                _configFilePath = value;
            }
        }

        /// <summary>
        /// The configuration page URL.
        /// </summary>
        public string ConfigUrl
        {
            get { return ConfigFilePath == null ? null : ("file:///" + ConfigFilePath.Replace('\\', '/')); }
        }

        #endregion

        #region Load & LoadDefinition

        /// <summary>
        /// Load skin info from a given element.
        /// </summary>
        /// <param name="element">skin info element from by .skskin file.</param>
        public virtual void Load(XmlElement element)
        {
            var skinDisplayName = element.GetAttribute("name");
            // The element's own "name" attribute is the display name; an absent or empty one falls
            // back to the skin name.
            DisplayName = !string.IsNullOrEmpty(skinDisplayName) ? skinDisplayName : Name;
            
            var previewNode = element.ChildNodes.Cast<XmlNode>().FirstOrDefault(n => n.LocalName == "preview");
            if (previewNode != null)
            {
                var fullPath = GetFullSkinPath(previewNode.InnerXml);
                PreviewUrl = new Uri(fullPath).ToString();
            }

            var position = element.GetAttribute("position");
            // int.Parse throws on a non-numeric position, which LoadAll catches, dropping the
            // remaining skins of that file.
            Position = !string.IsNullOrEmpty(position) ? int.Parse(position) : 0;
        }

        /// <summary>
        /// Loads definition file and calls <see cref="LoadDefinition(XmlElement)"/>.
        /// </summary>
        protected void LoadDefinition()
        {
            // Without a definition path nothing loads and _rawXml stays null, so every lazy getter
            // retries this check on each access.
            if (IsDefinitionLoaded || DefinitionFilePath == null)
                return;
            var doc = new XmlDocument();
            doc.Load(DefinitionFilePath);
            // Set before parsing the element, so even if subclass parsing throws, the definition
            // is treated as loaded and not reread.
            _rawXml = doc.OuterXml;
            LoadDefinition(doc.DocumentElement);
        }

        /// <summary>
        /// Initializes <see cref="ConfigFilePath"/> with data from a given element.
        /// </summary>
        /// <param name="element">Definition file element.</param>
        protected virtual void LoadDefinition(XmlElement element)
        {
            var configNode = element.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(n => n.LocalName == "confightml");
            if (configNode != null)
                ConfigFilePath = configNode.InnerText;
        }

        #endregion
    }
}
