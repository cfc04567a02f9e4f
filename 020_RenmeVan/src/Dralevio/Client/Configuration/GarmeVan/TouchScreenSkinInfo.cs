/*
 * Describes an on-screen keyboard skin whose keydef definition file is read eagerly during Load.
 * The definition override collects language IDs, detects mask images, reads paint colors into
 * TouchScreenPaintingInfo, and may replace the skin name with the one stored in the definition
 * file. Because of the eager read, a missing or malformed definition file makes Load throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Represents TouchScreenSkinInfo-specific skin info.
    /// </summary>
    public class TouchScreenSkinInfo : LocalSkinInfo
    {
        #region ctor

        public TouchScreenSkinInfo(string name, string baseDir, string fileName)
            : base(name, baseDir, fileName, SkinInfoType.TouchScreen)
        {
        }

        #endregion

        #region Properties
        public bool isColorizable { get; set; }
        public TouchScreenPaintingInfo Painting { get; set; }
        #endregion

        #region Load & LoadDefinition

        public override void Load(XmlElement element)
        {
            base.Load(element);

            var defNode = element.ChildNodes.Cast<XmlNode>()
                .FirstOrDefault(n => n.LocalName == "keydef");
            if (defNode != null)
                DefinitionFilePath = GetFullSkinPath(RefinePath(defNode.InnerText));

            // Loading here rather than on first access means Languages, isColorizable and Painting
            // are set right after Load whenever a keydef child was found.
            LoadDefinition();
        }

        protected override void LoadDefinition(XmlElement element)
        {
            base.LoadDefinition(element);

            // Only the low ten bits of each language attribute are kept, so 1033 becomes 9. Zeros
            // from missing or non-numeric values are dropped, and duplicates are removed.
            Languages = element.ChildNodes.OfType<XmlElement>().Where(n => n.LocalName == "subkeydef")
                .Select(n => ToInt32(n.GetAttribute("language")) & 0x3FF)
                .Where(i => i != 0).Distinct().ToArray();
           
            // True when at least one subkeydef has a direct jpeg child whose type attribute is
            // mask.
            isColorizable = element.ChildNodes.OfType<XmlElement>().Where(n => n.LocalName == "subkeydef").Select(n => n.ChildNodes.OfType<XmlElement>().Where(d => d.LocalName == "jpeg" && d.GetAttribute("type") == "mask").Distinct().ToArray().Length > 0).Where(i => i).Distinct().ToArray().Length > 0; ;
            Painting = new TouchScreenPaintingInfo(element);
            // When no subkeydef carries a usable language attribute, IDs are gathered from the id
            // attribute of language children inside each subkeydef, masked and filtered the same
            // way.
            if (Languages.Length == 0)
            {
                var Lang = new List<int>();
                foreach (var s in element.ChildNodes.OfType<XmlElement>().Where(n => n.LocalName == "subkeydef"))
                    Lang.AddRange( s.ChildNodes.OfType<XmlElement>().Where(n => n.LocalName == "language").Select(n => ToInt32(n.GetAttribute("id")) & 0x3FF));
                Languages = Lang.Where(l => l != 0).Distinct().ToArray();
            }
            if (element != null){//Reset the name fields if file holds real name
                // A name attribute on the definition root overrides both Name and DisplayName,
                // which were set earlier from the .skskin file.
                var RName = element.Attributes["name"] != null ? element.Attributes["name"].InnerText : null;
                if (RName != null){
                    Name = RName;
                    DisplayName = RName;
                }

            }
        }
        #endregion

    }
    /// <summary>
    /// Holds color strings read from the painting section of a keyboard definition.
    /// </summary>
    public class TouchScreenPaintingInfo
    {
        public TouchScreenPaintingInfo(XmlElement element)
        {
            // The XPath is absolute, so it searches from the document root and matches only when
            // that root is keydef; each color missing from the file leaves its property null.
            if (element.SelectSingleNode("/keydef/painting/color-board") != null)
            {
                colorboard = element.SelectSingleNode("/keydef/painting/color-board").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-dockbackground") != null)
            {
                colordockbackground = element.SelectSingleNode("/keydef/painting/color-dockbackground").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-buttonup") != null)
            {
                colorbuttonup = element.SelectSingleNode("/keydef/painting/color-buttonup").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-buttondown") != null)
            {
                colorbuttondown = element.SelectSingleNode("/keydef/painting/color-buttondown").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-symbolup") != null)
            {
                colorsymbolup = element.SelectSingleNode("/keydef/painting/color-symbolup").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-symboldown") != null)
            {
                colorsymboldown = element.SelectSingleNode("/keydef/painting/color-symboldown").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-symbolup-alt") != null)
            {
                colorsymbolupalt = element.SelectSingleNode("/keydef/painting/color-symbolup-alt").InnerText;
            }
            if (element.SelectSingleNode("/keydef/painting/color-symboldown-alt") != null)
            {
                colorsymboldownalt = element.SelectSingleNode("/keydef/painting/color-symboldown-alt").InnerText;
            }
        }
        #region Properties
        public string colorboard { get; set; }
        public string colordockbackground { get; set; }
        public string colorbuttonup { get; set; }
        public string colorbuttondown { get; set; }
        public string colorsymbolup { get; set; }
        public string colorsymboldown { get; set; }
        public string colorsymbolupalt { get; set; }
        public string colorsymboldownalt { get; set; }
        #endregion
    }
}
