/*
 * Declares a WCF service contract that fetches online skin information for a given skin type.
 */
using System;
using System.ServiceModel;

namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
    [ServiceContract(Namespace = "http://dralevio.com/Skins")]
    interface ISkinInfo
    {
        /// <summary>
        /// The reply may carry any action, and the argument is sent under the name ae_Type.
        /// </summary>
        [OperationContract(Action = "http://dralevio.com/Skins/GetSkins", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        OnlineSkinInfo[] GetSkins([MessageParameter(Name = "ae_Type")] SkinInfoType type);
    }
}
