/*
 * Contract for XML-backed configuration objects; ScopeDataModel constructs implementers and loads
 * them through SetData.
 */
using System.Collections.Generic;
using System.Xml;

namespace RenmeVan
{
    public interface IConfigurationData
    {
        ICollection<string> ConversionErrors { get; }
        void SetData(XmlNode Data);
        XmlNode GetData();
        XmlNode GetChangedData();
        void OnDataChanged();
    }
}
