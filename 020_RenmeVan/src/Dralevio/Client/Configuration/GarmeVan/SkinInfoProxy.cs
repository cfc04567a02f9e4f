/*
 * Declares a WCF service contract in the Skins namespace. Its single operation, GetSkins, uses
 * XmlSerializer formatting with faults enabled, takes a SkinInfoType sent as the "ae_Type" message
 * parameter and returns an OnlineSkinInfo array.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace Dralevio.Client.Configuration.GarmeVan
{
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dralevio.com/Skins", TypeName = "e_SkinType")]
	public enum SkinInfoType
	{

		/// <summary>
		/// The XmlEnum names, not the member names, are the values on the wire, e.g. StartPage is
		/// sent as "Startpage"; renaming them changes what the service receives.
		/// </summary>
		[System.Xml.Serialization.XmlEnumAttribute("Startpage")]
		StartPage,

		[System.Xml.Serialization.XmlEnumAttribute("Touchscreens")]
		TouchScreen,

		[System.Xml.Serialization.XmlEnumAttribute("Browser")]
		Browser,
	}

	[ServiceContract(Namespace="http://dralevio.com/Skins")]
	interface ISkinInfo
	{
		[System.ServiceModel.OperationContractAttribute(Action="http://dralevio.com/Skins/GetSkins", ReplyAction="*"), XmlSerializerFormat(SupportFaults = true)]
		OnlineSkinInfo[] GetSkins([System.ServiceModel.MessageParameterAttribute(Name="ae_Type")] SkinInfoType type);
	}
}
