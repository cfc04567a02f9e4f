/*
 * Lists screen-saver files (*.scr) from a system directory as ScreenSaverInfo objects and exposes
 * screen-saver activator devices. Both are cached lazily in fields on first property access. All
 * and AllActivators return the same cached data as non-generic enumerables through ToArrayList.
 * Activator XML is converted by ScreenSaverActivators' load and save helpers, and
 * OpenSKPlayerConfig passes XML to a COM configuration object, shows its dialog and returns the
 * object's XML afterwards. Dispose disposes the cached screen-saver infos and clears that cache,
 * so the next List access reads the directory again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ActivatorBaseLib2;
using Dralevio.Client.Configuration;
using Dralevio.Common;

namespace Dralevio.Longinus.ConfigEditor.ScreenSavers
{
	public class ScreenSaverInfos : IDisposable
	{
		private readonly IEnvironmentDescription _environment;
		/// <summary>
		/// Null until List is first read; Dispose resets it to null.
		/// </summary>
		private IEnumerable<ScreenSaverInfo> _list;
		/// <summary>
		/// Filled as an array the first time AllActivatorList is read.
		/// </summary>
		private IEnumerable<IActivatorDevice> _allActivatorList;

		public static ScreenSaverInfo[] LoadAllFromSystem()
		{
			return LoadAllFromSystem(Environment.SystemDirectory);
		}

		/// <summary>
		/// Directory.GetFiles searches only the top level of baseDirectory, and each matched path
		/// becomes one ScreenSaverInfo in listing order; a missing directory throws
		/// DirectoryNotFoundException, and with a three-letter extension in the pattern, longer
		/// extensions beginning with ".scr" also match.
		/// </summary>
		public static ScreenSaverInfo[] LoadAllFromSystem(string baseDirectory)
		{
			string[] files = Directory.GetFiles(baseDirectory, "*.scr");
			return files
				.Select(path => new ScreenSaverInfo(path))
				.ToArray();
		}

		/// <summary>
		/// Returns a fixed sample document with five activator entries, each with name, clsid and
		/// enabled attributes plus its own child settings; nothing is read from the system.
		/// </summary>
		public static string GetTestXml()
		{
			return "<screensaver-activators loadonlyactive=\"true\">\r\n" +
			       "\t<activator name=\"WebCam Motion Detector\" clsid=\"00711770-0fd4-49fb-b14a-353698a6c245\" enabled=\"false\">\r\n" +
			       "\t\t<device></device>\r\n" +
			       "\t\t<device-id></device-id>\r\n" +
			       "\t\t<alarm-threshold>0,02</alarm-threshold>\r\n" +
			       "\t\t<max-alarm-time-seconds>10</max-alarm-time-seconds>\r\n" +
			       "\t</activator>\r\n" +
			       "\t<activator name=\"Echo-Finder HB1033 (Proximity Sensor)\" clsid=\"3a926cc8-460d-4551-a0b2-c0f399602b38\" enabled=\"true\">\r\n" +
			       "\t\t<comport>1</comport>\r\n" +
			       "\t</activator>\r\n" +
			       "\t<activator name=\"IBM MotionSensor AnyPlace Kiosk 4838-5xx, 7xx,9xx\" clsid=\"4549cfd3-8383-49b3-82f2-cd211ed535d7\" enabled=\"false\">\r\n" +
			       "\t\t<logical-name></logical-name>\r\n" +
			       "\t</activator>\r\n" +
			       "\t<activator name=\"TF2000/pcProx (Proximity Sensor)\" clsid=\"8aeae269-ef28-4315-bca6-acac1ca9c7f5\" enabled=\"false\">\r\n" +
			       "\t\t<idletime>1</idletime>\r\n" +
			       "\t\t<enter-sequence idle-time=\"75\">\r\n" +
			       "\t\t\t<hotkey vkey=\"35\" alt=\"true\" control=\"true\" shift=\"true\" windows=\"false\"/>\r\n" +
			       "\t\t</enter-sequence>\r\n" +
			       "\t\t<exit-sequence idle-time=\"75\">\r\n" +
			       "\t\t\t<hotkey vkey=\"40\" alt=\"true\" control=\"true\" shift=\"true\" windows=\"false\"/>\r\n" +
			       "\t\t</exit-sequence>\r\n" +
			       "\t\t<sonar min-distance=\"41\" max-distance=\"92\" ping-rate=\"332\"/>\r\n" +
			       "\t</activator>\r\n" +
			       "\t<activator name=\"Larco USB mat (USB Mat)\" clsid=\"f062a0e7-1577-454a-9257-0e05a5b338ac\" enabled=\"false\">\r\n" +
			       "\t\t<idletime>1</idletime>\r\n" +
			       "\t\t<enter-sequence idle-time=\"75\">\r\n" +
			       "\t\t\t<hotkey vkey=\"122\" alt=\"true\" control=\"true\" shift=\"true\" windows=\"false\"/>\r\n" +
			       "\t\t</enter-sequence>\r\n" +
			       "\t\t<exit-sequence idle-time=\"75\">\r\n" +
			       "\t\t\t<hotkey vkey=\"120\" alt=\"true\" control=\"true\" shift=\"true\" windows=\"false\"/>\r\n" +
			       "\t\t</exit-sequence>\r\n" +
			       "\t</activator>\r\n" +
			       "</screensaver-activators>";
		}

		/// <summary>
		/// List needs the environment to locate the system folder, so a null environment is
		/// rejected here rather than on first use.
		/// </summary>
		public ScreenSaverInfos(IEnvironmentDescription environment)
		{
			if (environment == null)
			{
				throw new ArgumentNullException("environment");
			}
			_environment = environment;
		}

		public IEnumerable<ScreenSaverInfo> List
		{
			get
			{
				// The first read loads and stores the array; later reads return that same array
				// even if files change on disk, until Dispose clears it.
				return _list
				       ?? (_list = LoadAllFromSystem(
					       _environment.GetDirectory(SpecialFolder.System, SpecialFolderOption.None)));
			}
		}

		public IEnumerable All
		{
			// Wraps the cached List for callers that need a non-generic IEnumerable.
			get { return List.ToArrayList(); }
		}

		public IEnumerable<IActivatorDevice> AllActivatorList
		{
			get { return _allActivatorList ?? (_allActivatorList = ScreenSaverActivators.LoadAllFromSystem().ToArray()); }
		}

		public IEnumerable AllActivators
		{
			get { return AllActivatorList.ToArrayList(); }
		}

		/// <summary>
		/// Parses on each call; the result is not stored in _allActivatorList.
		/// </summary>
		public IEnumerable LoadActivatorsFromXml(string xml)
		{
			return ScreenSaverActivators.LoadAllFromXml(xml).ToArrayList();
		}

		public string SaveActivatorsToXml(IEnumerable activators)
		{
			// Cast is lazy, so a non-IActivatorDevice element throws InvalidCastException only
			// when SaveAllToXml enumerates it.
			return ScreenSaverActivators.SaveAllToXml(activators.Cast<IActivatorDevice>());
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Nothing to dispose when List was never read.
			if (_list != null)
			{
				foreach (ScreenSaverInfo screenSaver in _list)
				{
					screenSaver.Dispose();
				}
			}
			_list = null;
		}

		#endregion

		/// <summary>
		/// Creates the COM configuration class from its fixed CLSID, loads the given XML into it,
		/// shows its dialog over the application's main window, and returns XMLConfigString as the
		/// object holds it once ShowConfigDialog returns.
		/// </summary>
		public string OpenSKPlayerConfig(string xml)
		{
			var config = (GarmeVanScreenSaverLib.ScreenSaverConfiguration) Activator.CreateInstance(
				Dralevio.Common.Tools.Ole32Helper.GetTypeFromCLSID(new Guid("97af9a61-78dc-4e93-9e47-28c3a1d4f505")));
			
			config.XMLConfigString = xml;

			// The parent is the first visible form that has a handle and no owner; when there is
			// none, handle 0 is passed, so the dialog has no parent window.
			var parentForm = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.IsHandleCreated && form.Visible && form.Owner == null);
			int parent = parentForm != null ? parentForm.Handle.ToInt32() : 0;
			config.ShowConfigDialog(parent);
			return config.XMLConfigString;
		}
	}
}
