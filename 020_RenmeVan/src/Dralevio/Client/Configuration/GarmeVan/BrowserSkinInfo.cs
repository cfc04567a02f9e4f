/*
 * Describes a browser skin whose language options come from a separate definition file. Load reads
 * the .skskin element and resolves the skindef path. Reading LanguageOptions triggers the
 * inherited lazy LoadDefinition, which reads that file once and passes its root to the override
 * here to fill LanguageSelectable and LanguageOptions.
 */
using System;
using System.Linq;
using System.Xml;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Represents BrowserSkinInfo-specific skin info.
    /// </summary>
    public class BrowserSkinInfo : LocalSkinInfo
    {
        /// <summary>
        /// Starts empty so LanguageOptions does not return null when no definition file is set or
        /// when parsing fails.
        /// </summary>
        private LanguageOption[] _languageOptions = new LanguageOption[0];

        public class LanguageOption
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public bool EnabledByDefault { get; set; }
        }

        #region ctor

        public BrowserSkinInfo(string name, string baseDir, string fileName)
            : base(name, baseDir, fileName, SkinInfoType.Browser)
        {
        }

        #endregion

        #region Properties

        public LanguageOption[] LanguageOptions
        {
            get
            {
                if (!IsDefinitionLoaded)
                    LoadDefinition();
                return _languageOptions;
            }
            set { _languageOptions = value; }
        }

        /// <summary>
        /// <c>true</c> if languages are selectable.
        /// </summary>
        public bool LanguageSelectable { get; set; }

        #endregion
        #region Load & LoadDefinition

        /// <summary>
        /// Initializes object with data from a given element.
        /// </summary>
        /// <param name="element">Data element.</param>
        public override void Load(XmlElement element)
        {
            base.Load(element);

            // skindef is resolved against the parent of BaseDir, so with BaseDir C:\X\Skins and
            // text browser/def.xml the path becomes C:\X\browser\def.xml.
            var defNode = element.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(n => n.LocalName == "skindef");
            if (defNode != null)
                DefinitionFilePath = GetFullSkinPath(RefinePath(defNode.InnerText));
        }


        /// <summary>
        /// Initializes object with definition file data.
        /// </summary>
        /// <param name="element">Definition file data element.</param>
        protected override void LoadDefinition(XmlElement element)
        {
            base.LoadDefinition(element);

            try
            {
                // A missing languages-selectable attribute, or a value other than true/false,
                // throws here, and the empty catch then leaves LanguageOptions at its previous
                // value.
                LanguageSelectable = bool.Parse(element.Attributes["languages-selectable"].Value);

                // ToInt32 accepts plain digits only, so an id of "12" gives 12, while "-3" or an
                // empty id gives 0 and that option is dropped.
                LanguageOptions =
                    element.ChildNodes.OfType<XmlElement>().Where(n => n.LocalName == "languageoption")
                        .Select(n => new LanguageOption
                        {
                            Id = ToInt32(n.GetAttribute("id")),
                            Name = n.GetAttribute("name"),
                            EnabledByDefault = ToBoolean(n.GetAttribute("enabled-by-default"))
                        })
                        .Where(i => i.Id != 0).Distinct().ToArray();
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
