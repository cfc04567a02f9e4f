/*
 * Manages the SiteCash plugin COM object and its devices for the configuration editor. Devices
 * come from the COM component category for SiteCash devices, each wrapped in a
 * SiteCashDeviceProxy. When a class id read from XML cannot be instantiated, a SiteCashDeviceXML
 * keeps that device's settings instead. LoadXml gives the plugin element to the SiteCash object
 * and loads each device-data child into the matching device, creating it when missing; SaveXml
 * writes the plugin and every listed device into one document. DeviceList rebuilds the list
 * whenever it is null or empty, and Dispose releases the devices and the SiteCash object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DeviceBaseLib;
using Dralevio.Client.Configuration;
using MSXML2;
using PluginBaseLib;
using Dralevio.Common.Tools;
using Dralevio.Longinus.ConfigEditor.GarmeVan;
using Dralevio.Longinus.ConfigEditor.Xml;
using SiteCashLib;

namespace Dralevio.Longinus.ConfigEditor.SiteCash
{
	public class SiteCashInfo : IDisposable
	{
		public const string SiteCashName = "SiteCash";
		/// <summary>
		/// Component category whose registered classes LoadSystemDevices instantiates as devices.
		/// </summary>
		public static readonly Guid CATIDSiteCashDevices = new Guid("58235a6e-3564-11d4-2293-00a0cc20d58c");
		public static readonly Guid ClassIdSiteCash = new Guid("476d8041-6b58-424f-a9e5-f024f0384ab1");
		private readonly string _basePath;
		private IList<ISiteCashDeviceProxy> _deviceList;

		/// <summary>
		/// Errors while creating or casting the instance are only traced, so the caller receives
		/// null instead of an exception.
		/// </summary>
		public static ISiteCash10 GetSiteCash()
		{
			var siteCashCompType = Ole32Helper.GetTypeFromCLSID(ClassIdSiteCash);
			ISiteCash10 siteCashInterface = null;
			try
			{
				var instance = Activator.CreateInstance(siteCashCompType, false);
				siteCashInterface = (ISiteCash10) instance;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceInformation(ex.ToString());
			}
			return siteCashInterface;
		}

		private static IEnumerable<Guid> GetRegisteredDeviceClassIds()
		{
			return Ole32Helper.GetClassIdsByCategory(CATIDSiteCashDevices);
		}

		/// <summary>
		/// Returns null when instantiation or the cast fails. Errors from setting BasePath or
		/// loading defaults are only traced, and the device is still returned.
		/// </summary>
		private static ISiteCashDeviceProxy CreateDevice(string basePath, Guid classId, ISiteCash10 siteCash)
		{
			Type type = Ole32Helper.GetTypeFromCLSID(classId);
			ISiteCashDevice3 sitecashDevice3 = null;
			try
			{
				sitecashDevice3 = (ISiteCashDevice3) Activator.CreateInstance(type, false);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceInformation(ex.ToString());
			}
			if (sitecashDevice3 == null)
			{
				return null;
			}
			var device = new SiteCashDeviceProxy(sitecashDevice3, classId, siteCash);
			try
			{
				device.BasePath = basePath;
				device.LoadDefaultSettings();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceInformation(ex.ToString());
			}
			return device;
		}

		/// <summary>
		/// This wrapper needs no COM class, so it is created for class ids that cannot be
		/// instantiated, keeping their XML.
		/// </summary>
		private static ISiteCashDeviceProxy CreateDeviceXmlProxy(string basePath, Guid classId)
		{
			var device = new SiteCashDeviceXML(classId);
			try
			{
				device.BasePath = basePath;
				device.LoadDefaultSettings();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceInformation(ex.ToString());
			}
			return device;
		}

		/// <summary>
		/// siteCash may be null; SaveXml then throws until InitSiteCash succeeds.
		/// </summary>
		public SiteCashInfo(string basePath, ISiteCash10 siteCash)
		{
			if (basePath == null)
			{
				throw new ArgumentNullException("basePath");
			}
			_basePath = basePath;
			SiteCash = siteCash;
			_deviceList = new List<ISiteCashDeviceProxy>();
		}

		public ISiteCash10 SiteCash { get; private set; }

		public IEnumerable<ISiteCashDeviceProxy> DeviceList
		{
			get
			{
				// An empty list also triggers a reload, so when no device classes are registered,
				// every read searches the category again; after Dispose the list is null and is
				// rebuilt here.
				if (_deviceList == null || _deviceList.Count == 0)
				{
					LoadSystemDevices();
				}
				return _deviceList;
			}
		}

		public IEnumerable Devices
		{
			get { return DeviceList.ToArrayList(); }
		}

		public void LoadSystemDevices()
		{

			// Devices that fail to instantiate are dropped, and the result replaces the list.
			_deviceList = GetRegisteredDeviceClassIds()
				.Select(classId => CreateDevice(_basePath, classId, SiteCash))
				.Where(device => device != null)
				.ToList();
		}

		/// <summary>
		/// Disposes the current devices and SiteCash first, then creates and initializes a new
		/// instance with the base path and language. Failures are only traced and leave SiteCash
		/// null. The device list is null afterwards, so the next DeviceList read rebuilds it with
		/// the new SiteCash.
		/// </summary>
		public void InitSiteCash(int lang)
		{
			Type type = Ole32Helper.GetTypeFromCLSID(ClassIdSiteCash);
			try
			{
				Dispose();
				var instance = Activator.CreateInstance(type, false);

				var siteCashInterface = (ISiteCash10) instance;
				var pluginInterface = instance as IPluginBase;
				pluginInterface.Initialize(_basePath, null, lang);
				SiteCash = instance as ISiteCash10;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceInformation(ex.ToString());
			}
		}

		public void LoadXml(string pluginXml)
		{
			// The SiteCash object receives the whole plugin element first, if one is loaded. Each
			// device-data child must have a clsid that XmlConvert.ToGuid can parse; a bad GUID or
			// an unknown save-mode throws and stops the loop, leaving later devices unloaded.
			IXMLDOMElement pluginElement = pluginXml.LoadXml();
			if (SiteCash != null)
			{
				PluginBaseLibExtension.LoadXml((IPluginBase) SiteCash, pluginElement);
			}

			foreach (IXMLDOMElement deviceElement in new MsXmlChildNodesEnumerable(pluginElement)
				.Where(node => node.nodeName == DeviceBaseLibExtension.DeviceRootName))
			{
				Guid classId = XmlConvert.ToGuid((string) deviceElement.getAttribute("clsid"));
				LoadDeviceXmlByClassId(classId, deviceElement);
			}
		}

		public ISiteCashDeviceProxy LoadDeviceXmlByClassId(string classIdStr, string deviceXml)
		{
			return LoadDeviceXmlByClassId(new Guid(classIdStr), deviceXml.LoadXml());
		}

		/// <summary>
		/// Defaults are loaded first, so settings missing from the XML do not keep earlier values.
		/// An InvalidOperationException, such as an unknown save-mode, removes the device from the
		/// list so SaveXml will not write it, then is rethrown.
		/// </summary>
		private ISiteCashDeviceProxy LoadDeviceXmlByClassId(Guid classId, IXMLDOMElement deviceXmlElement)
		{
			ISiteCashDeviceProxy device = EnsureDeviceByClassId(classId);

			try
			{
				device.LoadDefaultSettings();
				((ISiteCashDeviceDataXML) device).LoadXml(deviceXmlElement);
				return device;
			}
			catch (InvalidOperationException)
			{
				_deviceList.Remove(device);
				throw;
			}
		}

		/// <summary>
		/// Builds the plugin element in a new document and appends one device-data child per listed
		/// device. A device failing with one of the three caught exception types is left out
		/// instead of aborting the whole save.
		/// </summary>
		public string SaveXml()
		{
			if (SiteCash == null)
			{
				throw new InvalidOperationException("SiteCash is not loaded");
			}
			IPluginBase pluginInterface = (IPluginBase) SiteCash;
			IXMLDOMElement rootDocument = PluginBaseLibExtension.SaveXml(pluginInterface, (IXMLDOMNode) MsXmlExtension.CreateDocument());
			if (_deviceList != null)
			{
				foreach (ISiteCashDeviceProxy device in _deviceList)
				{
					try
					{
						((ISiteCashDeviceDataXML) device).SaveXml((IXMLDOMNode) rootDocument);
					}
					catch (InvalidOperationException)
					{
						// Just skip this one
					}
					catch (System.Runtime.InteropServices.COMException)
					{
						// Just skip this one
					}
					catch (NullReferenceException)
					{
						// Just skip this one
					}
				}
			}

			return rootDocument.xml;
		}

		public string SaveDeviceXmlByClassId(string classIdStr)
		{
			return SaveDeviceXmlByClassId(new Guid(classIdStr));
		}

		/// <summary>
		/// With createXmlProxy false, an id that is neither listed nor instantiable gives null,
		/// which becomes an ArgumentException here instead of an empty XML wrapper being created.
		/// </summary>
		private string SaveDeviceXmlByClassId(Guid classId)
		{
			ISiteCashDeviceProxy device = EnsureDeviceByClassId(classId, false);
			if (device == null)
			{
				throw new ArgumentException("Unknown device with class id");
			}

			try
			{
				return ((ISiteCashDeviceDataXML) device).SaveXml((IXMLDOMNode) MsXmlExtension.CreateDocument()).xml;
			}
			catch (InvalidOperationException)
			{
				_deviceList.Remove(device);
				throw;
			}
		}

		/// <summary>
		/// Reading DeviceList may load the system devices first; the comparison is ordinal and
		/// case-sensitive, and the first match wins.
		/// </summary>
		public ISiteCashDeviceProxy GetDeviceByName(string scriptDeviceName)
		{
			return DeviceList
				.FirstOrDefault(device => device.ScriptDeviceName == scriptDeviceName);
		}

		public ISiteCashDeviceProxy GetDeviceByClassId(string classIdStr)
		{
			Guid classId;
			// Throws FormatException for a malformed string; forms with or without braces or
			// hyphens are accepted.
			classId = new Guid(classIdStr);
			return DeviceList
				.FirstOrDefault(device => device.ClassId == classId);
		}

		/// <summary>
		/// Lookup order is the existing list, then a new COM instance, then, when allowed, an XML
		/// wrapper. A newly created device is added so later calls reuse it. Reading DeviceList
		/// first also ensures the list is non-null and holds the system devices before this add.
		/// </summary>
		private ISiteCashDeviceProxy EnsureDeviceByClassId(Guid classId, bool createXmlProxy = true)
		{
			var device = DeviceList.FirstOrDefault(d => d.ClassId == classId);
			if (device != null)
			{
				return device;
			}

			device = CreateDevice(_basePath, classId, SiteCash);
			if (device == null)
			{
				if (!createXmlProxy)
				{
					return null;
				}
				device = CreateDeviceXmlProxy(_basePath, classId);
			}
			_deviceList.Add(device);
			return device;
		}

		/// <summary>
		/// The default parentWnd of -1 lets the proxy pick the application's top-level form as
		/// parent.
		/// </summary>
		public void ShowDeviceConfigDialog(string classIdStr, string isoCode, string currency, int iDigits, int iSymPlacement, int parentWnd = -1)
		{
			ISiteCashDeviceProxy device = GetDeviceByClassId(classIdStr);
			if (device == null)
			{
				throw new ArgumentException("Unknown class id", "classIdStr");
			}
			((ISiteCashDevice3) device).ShowConfigDialog3(parentWnd, isoCode, currency, iDigits, iSymPlacement, SiteCash);
		}

		/// <summary>
		/// Devices are disposed before SiteCash is released. Both fields end up null, so DeviceList
		/// rebuilds on its next read and SaveXml throws until InitSiteCash runs.
		/// </summary>
		public void Dispose()
		{
			if (_deviceList != null)
			{
				foreach (ISiteCashDeviceProxy device in _deviceList)
				{
					device.Dispose();
				}
			}
			_deviceList = null;

			if (SiteCash != null && System.Runtime.InteropServices.Marshal.IsComObject(SiteCash))
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(SiteCash);
			}
			SiteCash = null;
		}
	}
}
