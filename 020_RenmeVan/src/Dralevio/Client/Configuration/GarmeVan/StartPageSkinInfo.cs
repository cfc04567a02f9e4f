/*
 * Describes a start page skin whose definition file is named by the startpagedef child and read
 * lazily on first access to CommonConfigNode or another definition-backed property.
 */
using System.Linq;
using System.Xml;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Represents StartPageSkinInfo-specific skin info.
    /// </summary>
    public class StartPageSkinInfo : LocalSkinInfo
    {
        private XmlNode _commonConfigNode;

        #region ctor

        public StartPageSkinInfo(string name, string baseDir, string fileName)
            : base(name, baseDir, fileName, SkinInfoType.StartPage)
        {
        }

        #endregion

        #region Properties

        public XmlNode CommonConfigNode
        {
            get
            {
                if (!IsDefinitionLoaded)
                    LoadDefinition();
                return _commonConfigNode;
            }
        }

        #endregion

        #region Load & LoadDefinition

        public override void Load(XmlElement element)
        {
            base.Load(element);

            // Resolved against the parent of BaseDir, the same way as the other skin kinds.
            var defNode = element.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(n => n.LocalName == "startpagedef");
            if (defNode != null)
                DefinitionFilePath = GetFullSkinPath(RefinePath(defNode.InnerText));
        }

        protected override void LoadDefinition(XmlElement element)
        {
            base.LoadDefinition(element);

            // Keeps the first common child of the definition root, or null when there is none.
            _commonConfigNode = element.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(n => n.LocalName == "common");

            // Start page skins report no languages; an empty array rather than null keeps
            // HasLanguages false and lets LanguageList build an empty list.
            Languages = new int[0];
        }

        #endregion
    }
}
