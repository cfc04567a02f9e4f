/*
 * Skin entry received from the online gallery service through XML serialization; IsInstalled is
 * always false.
 */
using System;
using System.Xml.Serialization;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// Represents a skin info for online gallery skin
    /// </summary>
    [XmlType(Namespace = SkinInfoServiceConsts.ServiceNamespaceUrl, TypeName = "k_SkinItem")]
    [Serializable]
    public class OnlineSkinInfo : SkinInfo
    {
        /// <summary>
        /// Type is not serialized, so SkinInfoWebClent.GetSkins uses this to stamp each received
        /// item with the requested type.
        /// </summary>
        internal void SetType(SkinInfoType type)
        {
            Type = type;
        }

        #region Properties

        [XmlElement]
        public int Version { get; set; }

        [XmlElement]
        public int Idx { get; set; }

        [XmlElement]
        public bool IsDocked { get; set; }

        public override bool IsInstalled
        {
            get { return false; }
        }

        #endregion
    }
}
