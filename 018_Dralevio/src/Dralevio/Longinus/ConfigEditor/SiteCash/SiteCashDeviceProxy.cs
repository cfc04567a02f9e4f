/*
 * Bridges SiteCash device COM objects and their XML configuration. DeviceBaseLibExtension loads a
 * device element by checking its save-mode attribute, letting the device parse the element and
 * then applying the element's enabled attribute. On save it writes the save-mode, name, clsid and
 * enabled attributes before the device adds its own content. SiteCashDeviceProxy wraps an
 * ISiteCashDevice3 and forwards its members to it, keeps the class id it was created with, and
 * optionally holds a SiteCash object that it passes to the inner configuration dialog. Its Data
 * and DataXML properties cast the same inner object to other interfaces, so the wrapped object has
 * to implement them.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using DeviceBaseLib;
using MSXML2;
using Dralevio.Longinus.ConfigEditor.Xml;
using SiteCashLib;

namespace Dralevio.Longinus.ConfigEditor.SiteCash
{
	internal static class DeviceBaseLibExtension
	{
		/// <summary>
		/// Element name of each device entry below a plugin element; SiteCashInfo.LoadXml selects
		/// child nodes by this name.
		/// </summary>
		public const string DeviceRootName = "device-data";
		/// <summary>
		/// Only an empty or missing save-mode, or "xml", is accepted; any other value throws
		/// InvalidOperationException before the device is touched, and SiteCashInfo reacts to that
		/// by dropping the device.
		/// </summary>
		internal static void LoadXml(this ISiteCashDeviceDataXML deviceData, IXMLDOMElement deviceXmlElement)
		{
			string saveMode = (string)deviceXmlElement.getAttribute("save-mode");
			if ((!string.IsNullOrEmpty(saveMode)) && saveMode != "xml")
			{
				throw new InvalidOperationException("Unknown save mode");
			}

			// Read before Load so that a Load failure, which is swallowed below, still leaves the
			// flag applied; XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and
			// throws FormatException otherwise.
			bool enabled = XmlConvert.ToBoolean((string)deviceXmlElement.getAttribute("enabled"));

			try
			{
				deviceData.Load(deviceXmlElement);
			}
			catch (Exception)
			{
				// just ignore load errors
			}
			// Set after Load, so the element's enabled attribute wins over whatever Load assigned.
			deviceData.Enabled = enabled;    
		}

		internal static void LoadXml(this ISiteCashDeviceDataXML deviceData, string xml)
		{
			// Uses the string extension from the Xml namespace to turn text into an element, then
			// takes the element overload.
			IXMLDOMElement deviceElement = xml.LoadXml();
			LoadXml(deviceData, deviceElement);
		}

		internal static void SaveXml(this ISiteCashDeviceDataXML deviceData, IXMLDOMElement deviceXmlElement)
		{
			// The cast throws InvalidCastException when the object does not also implement
			// ISiteCashDevice3.
			string deviceName = ((ISiteCashDevice3)deviceData).DeviceName;
			// Proxies supply their stored class id; any other object falls back to the GUID of its
			// runtime type.
			Guid classId = (deviceData as ISiteCashDeviceProxy) != null
				? ((ISiteCashDeviceProxy)deviceData).ClassId
				: deviceData.GetType().GUID;
			bool enabled = deviceData.Enabled;
			// Attributes are written first and the device's own Save runs last on the same
			// element.
			deviceXmlElement.setAttribute("save-mode", "xml");
			deviceXmlElement.setAttribute("name", deviceName);
			deviceXmlElement.setAttribute("clsid", XmlConvert.ToString(classId));
			deviceXmlElement.setAttribute("enabled", XmlConvert.ToString(enabled));
			deviceData.Save(deviceXmlElement);
		}
		/// <summary>
		/// Appends a new device-data child to the parent, fills it and returns it, so callers can
		/// read its xml or keep adding siblings.
		/// </summary>
		internal static IXMLDOMElement SaveXml(this ISiteCashDeviceDataXML deviceData, IXMLDOMNode parentXmlNode)
		{
			IXMLDOMElement xmlDevice = parentXmlNode.AddChildElement(DeviceRootName);
			deviceData.SaveXml(xmlDevice);
			return xmlDevice;
		}
	}

	/// <summary>
	/// Proxy object for SiteCash device (ISiteCashDevice3). 
	/// </summary>
	public class SiteCashDeviceProxy : ISiteCashDeviceProxy
	{
		/// <summary>
		/// Dispose sets this to null, after which forwarded members throw NullReferenceException.
		/// </summary>
		private ISiteCashDevice3 _inner;
		/// <summary>
		/// Set only by the three-argument constructor; otherwise null, and passed to the inner
		/// dialog as null.
		/// </summary>
		private readonly ISiteCash10 _siteCash;

		/// <summary>
		/// ClassId is taken from the GUID of the inner object's runtime type, not from a
		/// caller-supplied value.
		/// </summary>
		public SiteCashDeviceProxy(ISiteCashDevice3 inner)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}
			_inner = inner;
			ClassId = _inner.GetType().GUID;
		}

		public string clsid
		{
			get { return ClassId.ToString(); }
		}

		public SiteCashDeviceProxy(ISiteCashDevice3 inner, Guid classId)
		{
			if (inner == null)
			{
				throw new ArgumentNullException("inner");
			}
			_inner = inner;
			ClassId = classId;
		}

		public SiteCashDeviceProxy(ISiteCashDevice3 inner, Guid classId, ISiteCash10 siteCash) : this(inner, classId)
		{
			_siteCash = siteCash;
		}

		/// <summary>
		/// Casts on every access and throws InvalidCastException if the inner object lacks the
		/// interface.
		/// </summary>
		private ISiteCashDeviceData Data
		{
			get { return (ISiteCashDeviceData)_inner; }
		}

		private ISiteCashDeviceDataXML DataXML
		{
			get { return (ISiteCashDeviceDataXML)_inner; }
		}

		#region ISiteCashDevice2 Members

		public void Init(object pHostingAccount, object pLogfile, int hMainWnd)
		{
			_inner.Init(pHostingAccount, pLogfile, hMainWnd);
		}

		public void ShutDown()
		{
			_inner.ShutDown();
		}

		public void Activate()
		{
			_inner.Activate();
		}

		public void Deactivate()
		{
			_inner.Deactivate();
		}

		public void Poll(DateTime curDateTime)
		{
			_inner.Poll(curDateTime);
		}

		public string StringFromErrorCode(int iErrCode)
		{
			return _inner.StringFromErrorCode(iErrCode);
		}

		/// <summary>
		/// A handle of -1 asks for automatic parent selection: the first visible, ownerless form,
		/// or 0 if there is none. The currency string is sent as both the ISO code and the currency
		/// text, and the stored _siteCash is sent in place of the siteCash argument.
		/// </summary>
		public void ShowConfigDialog(int hParentWnd, string sCurrency, int iDigits, int iSymPlacement, object siteCash = null)
		{
			if (hParentWnd == -1)
			{
				var parentForm = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && form.Owner == null);
				hParentWnd = parentForm != null ? parentForm.Handle.ToInt32() : 0;
			}
			_inner.ShowConfigDialog3(hParentWnd, sCurrency, sCurrency, iDigits, iSymPlacement, _siteCash);
		}

		public void ShowConfigDialog2(int hParentWnd, object currencyFormatter, object siteCash)
		{
			if (hParentWnd == -1)
			{
				var parentForm = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && form.Owner == null);
				hParentWnd = parentForm != null ? parentForm.Handle.ToInt32() : 0;
			}
		}

		#endregion

		#region ISiteCashDevice3 Members

		/// <summary>
		/// The same -1 rule picks the parent window, and the stored _siteCash is forwarded in place
		/// of the siteCash argument.
		/// </summary>
		public void ShowConfigDialog3(int hParentWnd, string ISOCode, string sCurrency, int iDigits, int iSymPlacement, [Optional] object siteCash)
		{
			if (hParentWnd == -1)
			{
				var parentForm = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && form.Owner == null);
			    hParentWnd = parentForm != null ? parentForm.Handle.ToInt32() : 0;
			}

			_inner.ShowConfigDialog3(hParentWnd, ISOCode, sCurrency, iDigits, iSymPlacement, _siteCash);
		}

		public void LogoffButtonPressed()
		{
			_inner.LogoffButtonPressed();
		}

		#endregion

		#region ISiteCashDevice Members

		public string HtmlDialogSnippet
		{
			get { return _inner.HtmlDialogSnippet; }
		}

		public object ExternalDispatch
		{
			get { return _inner.ExternalDispatch; }
		}

		public string ScriptDeviceName
		{
			get { return _inner.ScriptDeviceName; }
		}

		public string DeviceName
		{
			get { return _inner.DeviceName; }
		}

		public int DeviceType
		{
			get { return _inner.DeviceType; }
		}

		public bool Active
		{
			get { return _inner.Active; }
		}

		public int ErrorCode
		{
			get { return _inner.ErrorCode; }
		}

		public int DeviceIcon
		{
			get { return _inner.DeviceIcon; }
		}

		public object SessionSettings
		{
			get { return _inner.SessionSettings; }
		}

		public bool MayDisplayUI
		{
			get { return _inner.MayDisplayUI; }
			set { _inner.MayDisplayUI = value; }
		}

		#endregion

		#region ISiteCashDeviceDataXML Members

		public void Load(object xmlDomNode)
		{
			DataXML.Load(xmlDomNode);
		}

		public void Save(object xmlDomNode)
		{
			DataXML.Save(xmlDomNode);
		}

		#endregion

		#region ISiteCashDeviceData Members

		public void LoadDefaultSettings()
		{
			Data.LoadDefaultSettings();
		}

		public bool Enabled
		{
			get { return Data.Enabled; }
			set { Data.Enabled = value; }
		}

		public string BasePath
		{
			get { return Data.BasePath; }
			set { Data.BasePath = value; }
		}


		#endregion

		/// <summary>
		/// Written to the clsid attribute by the SaveXml extension and used by SiteCashInfo to
		/// match devices.
		/// </summary>
		public Guid ClassId { get; set; }

		/// <summary>
		/// Releases the COM reference only when the inner object is a COM wrapper; nulling it makes
		/// a second Dispose do nothing.
		/// </summary>
		public void Dispose()
		{
			if (_inner != null && Marshal.IsComObject(_inner))
			{
				Marshal.ReleaseComObject(_inner);
			}
			_inner = null;
		}

		public override string ToString()
		{
			return DeviceName;
		}
	}
}
