using System;
using MSXML2;

namespace SiteCashPlugin
{
	/// <summary>
	/// The gateway plug-in's settings. The XML names are those the configuration site writes for
	/// this plug-in (020's CCBraleZo); the others follow them. gateway-url and secure3d-poll-url
	/// point the proxies and the 3-D Secure poll elsewhere than their built-in addresses.
	/// </summary>
	public class k_BraleZoSettings
	{
		public string ms_MerchantId = "";
		public string ms_ValidationCode = "";
		public bool mb_Amex = true;
		public bool mb_Visa = true;
		public bool mb_DinersClub = true;
		public bool mb_MasterCard = true;
		public bool mb_DanCard = true;
		public bool mb_MerchantCategoryEnabled;
		public string ms_MerchantCategory = "";
		public bool mb_CVCodeEnabled;
		public bool mb_Enabled3DSecure;
		public int mi_ApiVersion = 5;
		/// <summary>Seconds the customer has for the bank's 3-D Secure page.</summary>
		public int mi_Timeout3DSecure = 300;
		/// <summary>Where the bank sends the customer's answer (the gateway's PaymentDoneUrl, the TermUrl).</summary>
		public string ms_UrlDralevio3D = "";
		/// <summary>The gateway's SOAP address; empty: the proxy's own.</summary>
		public string ms_UrlGateway = "";
		/// <summary>Where the plug-in polls for the bank's answer.</summary>
		public string ms_Url3DSecurePoll = "https://3dsecure-gateway.example/garmevan3dsecure/3daction.aspx";

		public k_BraleZoSettings()
		{
		}

		public k_BraleZoSettings(IXMLDOMNode ak_Node) : this()
		{
			for (IXMLDOMNode lk_Child = ak_Node.firstChild; lk_Child != null; lk_Child = lk_Child.nextSibling)
			{
				if (lk_Child.nodeType != DOMNodeType.NODE_ELEMENT)
					continue;
				string ls_Value = lk_Child.text;
				switch (lk_Child.nodeName)
				{
					case "merchant-id": ms_MerchantId = ls_Value; break;
					case "validation-code": ms_ValidationCode = ls_Value; break;
					case "american-express": mb_Amex = bool.Parse(ls_Value); break;
					case "visa": mb_Visa = bool.Parse(ls_Value); break;
					case "dinersclub": mb_DinersClub = bool.Parse(ls_Value); break;
					case "mastercard": mb_MasterCard = bool.Parse(ls_Value); break;
					case "dancard": mb_DanCard = bool.Parse(ls_Value); break;
					case "merchant-cat-enabled": mb_MerchantCategoryEnabled = bool.Parse(ls_Value); break;
					case "merchant-cat": ms_MerchantCategory = ls_Value; break;
					case "cv-code-enabled": mb_CVCodeEnabled = bool.Parse(ls_Value); break;
					case "secure3d-enabled": mb_Enabled3DSecure = bool.Parse(ls_Value); break;
					case "api-version": mi_ApiVersion = int.Parse(ls_Value); break;
					case "secure3d-timeout": mi_Timeout3DSecure = int.Parse(ls_Value); break;
					case "secure3d-url": ms_UrlDralevio3D = ls_Value; break;
					case "gateway-url": ms_UrlGateway = ls_Value; break;
					case "secure3d-poll-url": ms_Url3DSecurePoll = ls_Value; break;
				}
			}
		}

		public void Save(IXMLDOMNode ak_Node)
		{
			Add(ak_Node, "merchant-id", ms_MerchantId);
			Add(ak_Node, "validation-code", ms_ValidationCode);
			Add(ak_Node, "american-express", mb_Amex);
			Add(ak_Node, "visa", mb_Visa);
			Add(ak_Node, "dinersclub", mb_DinersClub);
			Add(ak_Node, "mastercard", mb_MasterCard);
			Add(ak_Node, "dancard", mb_DanCard);
			Add(ak_Node, "merchant-cat-enabled", mb_MerchantCategoryEnabled);
			Add(ak_Node, "merchant-cat", ms_MerchantCategory);
			Add(ak_Node, "cv-code-enabled", mb_CVCodeEnabled);
			Add(ak_Node, "secure3d-enabled", mb_Enabled3DSecure);
			Add(ak_Node, "api-version", mi_ApiVersion);
			Add(ak_Node, "secure3d-timeout", mi_Timeout3DSecure);
			Add(ak_Node, "secure3d-url", ms_UrlDralevio3D);
			Add(ak_Node, "gateway-url", ms_UrlGateway);
			Add(ak_Node, "secure3d-poll-url", ms_Url3DSecurePoll);
		}

		private static void Add(IXMLDOMNode ak_Node, string as_Name, object ak_Value)
		{
			IXMLDOMElement lk_Element = ak_Node.ownerDocument.createElement(as_Name);
			lk_Element.text = (ak_Value is bool) ? ak_Value.ToString().ToLower() : ak_Value.ToString();
			ak_Node.appendChild(lk_Element);
		}

		/// <summary>The merchant category sent with a payment; empty unless enabled.</summary>
		public string GetMerchantCategory()
		{
			return mb_MerchantCategoryEnabled ? ms_MerchantCategory : "";
		}
	}
}
