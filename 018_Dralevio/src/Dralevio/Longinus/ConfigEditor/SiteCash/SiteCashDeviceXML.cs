/*
 * Stands in for a SiteCash device whose COM class could not be created, holding its XML element so
 * the settings survive a load and save. Load keeps the element and reads its name attribute; Save
 * deep-copies the kept element's children into the target element. Runtime operations and the
 * configuration dialogs throw NotSupportedException, and status members return fixed values.
 * LoadDefaultSettings and Dispose drop the kept element and set Enabled to false.
 */
using System;
using System.Runtime.InteropServices;
using DeviceBaseLib;
using MSXML2;
using Dralevio.Longinus.ConfigEditor.Xml;
using SiteCashLib;

namespace Dralevio.Longinus.ConfigEditor.SiteCash
{
	public class SiteCashDeviceXML : ISiteCashDeviceProxy
	{
		public SiteCashDeviceXML(Guid classId)
		{
			ClassId = classId;
		}

		public string clsid
		{
			get { return ClassId.ToString(); }
		}

		#region ISiteCashDevice2 Members

		public void Init(object pHostingAccount, object pLogfile, int hMainWnd)
		{
		}

		public void ShutDown()
		{
			throw new NotSupportedException();
		}

		public void Activate()
		{
			throw new NotSupportedException();
		}

		public void Deactivate()
		{
			throw new NotSupportedException();
		}

		public void Poll(DateTime curDateTime)
		{
			throw new NotSupportedException();
		}

		public string StringFromErrorCode(int iErrCode)
		{
			// No error table exists here, so the code is only formatted, e.g. 5 gives "Error 5".
			return "Error " + iErrCode;
		}

		public void LogoffButtonPressed()
		{
		}

		#endregion

		#region ISiteCashDevice Members

		public string HtmlDialogSnippet
		{
			get { return null; }
		}

		public object ExternalDispatch
		{
			get { return null; }
		}

		/// <summary>
		/// Same as DeviceName, so SiteCashInfo.GetDeviceByName matches this device by the name
		/// attribute read in Load.
		/// </summary>
		public string ScriptDeviceName
		{
			get { return DeviceName; }
		}

		public string DeviceName { get; set; }

		public int DeviceType
		{
			get { return -1; }
		}

		public bool Active
		{
			get { return false; }
		}

		public int ErrorCode
		{
			get { return 0; }
		}

		public int DeviceIcon
		{
			get { return 0; }
		}

		public object SessionSettings
		{
			get { return null; }
		}

		public bool MayDisplayUI { get; set; }

		#endregion

		#region ISiteCashDeviceData Members

		/// <summary>
		/// Throws InvalidCastException if the node is not an element; it keeps a reference to the
		/// element itself rather than a copy.
		/// </summary>
		public void Load(object xmlDomNode)
		{
			IXMLDOMElement aciviatorXml = (IXMLDOMElement)xmlDomNode;
			DeviceName = (string)aciviatorXml.getAttribute("name");
			XmlNode = aciviatorXml;
		}

		/// <summary>
		/// Skipped when nothing was loaded, or when the target is the kept element itself, since
		/// appending into the element being enumerated would copy its own children back into it.
		/// Children are appended, so the target should arrive empty, as the new element from the
		/// SaveXml extension does.
		/// </summary>
		public void Save(object xmlDomNode)
		{
			IXMLDOMElement aciviatorXml = (IXMLDOMElement)xmlDomNode;
			if (XmlNode != null && !ReferenceEquals(aciviatorXml, XmlNode))
			{
				foreach (IXMLDOMNode node in new MsXmlChildNodesEnumerable(XmlNode))
				{
					aciviatorXml.appendChild(node.cloneNode(true));
				}
			}
		}

		/// <summary>
		/// Also releases the kept node's COM reference; DeviceName and BasePath keep their values.
		/// </summary>
		public void LoadDefaultSettings()
		{
			Enabled = false;
			if (XmlNode != null && System.Runtime.InteropServices.Marshal.IsComObject(XmlNode))
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(XmlNode);
			}
			XmlNode = null;
		}
		
		public bool Enabled { get; set; }

		public string BasePath { get; set; }

		/// <summary>
		/// Set by Load and cleared by LoadDefaultSettings; while it is null, Save writes no child
		/// nodes.
		/// </summary>
		public IXMLDOMNode XmlNode { get; set; }

		#endregion

		#region ISiteCashDeviceDataXML Members

		public void ShowConfigDialog(int hParentWnd, string sCurrency, int iDigits, int iSymPlacement, [Optional] object siteCash)
		{
			throw new NotSupportedException();
		}

		public void ShowConfigDialog2(int hParentWnd, object currencyFormatter, [Optional] object siteCash)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region ISiteCashDevice3 Members

		public void ShowConfigDialog3(int hParentWnd, string isoCurrency, string sCurrency, int iDigits, int iSymPlacement, [Optional] object siteCash)
		{
			throw new NotSupportedException();
		}

		#endregion

		public Guid ClassId { get; set; }

		public void Dispose()
		{
			LoadDefaultSettings();
		}

		public override string ToString()
		{
			return DeviceName;
		}
	}
}
