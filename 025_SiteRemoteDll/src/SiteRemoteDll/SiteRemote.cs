namespace SiteRemoteDll
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Threading;
	using System.Windows.Forms;
	using Dralevio.Common;
	using Dralevio.Common.LogMessages;
	using Dralevio.Longinus.Client.Monitoring;
	using Dralevio.Longinus.Client.Monitoring.Blackboard;
	using Dralevio.Longinus.Client.Monitoring.HeatMap;
	using Dralevio.Longinus.Client.Service;
	using Dralevio.Longinus.Common;
	using Dralevio.Longinus.Common.Watchdog;
	using GarmeVanRuntimeLib;

	/// <summary>
	/// Implementation of the IPluginBase2 interface for a remote monitoring plugin service.
	/// </summary>
	[Guid("2F5B83E1-88BC-44D2-9E5D-B3D621C4A292")]
	[ProgId("SiteRemoteDll.SiteRemote")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	public class SiteRemote : PluginBaseLib.IPluginBase2, SiteRemoteDllLib.ISiteRemote3, SiteRemoteDllLib.IWatchdogProvider
	{
		/// <summary>
		/// Display name of the plugin.
		/// </summary>
		private const string ms_DisplayName = "Remote Monitoring";

		/// <summary>
		/// Name of the Plugin (unique identifier for Launcher)
		/// </summary>
		private const string ms_PluginName = "SiteRemote";

		/// <summary>
		/// Monitored Kiosk Application
		/// </summary>
		private const string ms_MonitoredApplication = "GarmeVan";

		/// <summary>
		/// Place to save the licensing status when registering.
		/// </summary>
		private const uint mui_RegMask = 0u;

		/// <summary>
		/// The type of the plugin.
		/// </summary>
		private const uint mui_PluginType = 7u;

		/// <summary>
		/// Path to the GarmeVan installation.
		/// </summary>
		private static string ms_GarmeVanPath = null;

		/// <summary>
		/// Path to the GarmeVan help file.
		/// </summary>
		private static string ms_HelpFilePath;

		/// <summary>
		/// The energy manager service.
		/// </summary>
		private k_ServiceClientBase<IAppTrackerService> mk_AppTracker;

		/// <summary>
		/// Message log reporting service.
		/// </summary>
		private SiteRemoteDll.ServiceClient.k_MessageLogServiceClient mk_MessageLog;

		/// <summary>
		/// WatchDog service
		/// </summary>
		private k_ServiceClientBase<IWatchdogService> mk_WatchDog;

		/// <summary>
		/// HeatMap tracker service.
		/// </summary>
		private k_ServiceClientBase<IHeatMapService> mk_HeatMapTracker;

		/// <summary>
		/// Blackboard service.
		/// </summary>
		private k_ServiceClientBase<IBlackboardService> mk_BlackboardService;

		/// <summary>
		/// Blackboard subscription service.
		/// </summary>
		private k_ServiceClientBaseWithCallback mk_BlackboardChangedService;

		/// <summary>
		/// It does regular or oneshot jobs by requested from plugins (in SiteRemote in SitePC).
		/// </summary>
		private k_JobsThread mk_JobsThread;

		/// <summary>
		/// Registration data.
		/// </summary>
		private k_RegistrationData mk_RegistrationData;

		/// <summary>
		/// Value indicating whether the plugin is enabled by KioskLauncher.
		/// </summary>
		private bool mb_Enabled;

		/// <summary>
		/// GarmeVan runtime object.
		/// </summary>
		private IGarmeVan mk_GarmeVan;

		/// <summary>
		/// Log file interface.
		/// </summary>
		private GarmeVanRuntimeLib.ILogfile2 mk_LogFile;

		/// <summary>
		/// Event provider for logfile events.
		/// </summary>
		private _ILogfile2Events_EventProvider mk_LogFileEventProvider;

		/// <summary>
		/// Screensaver event provider.
		/// </summary>
		private ScreenSaverEvents._IScreenSaverEvents_EventProvider mk_ScreenSaverEventProvider;

		/// <summary>
		/// Session activity event provider.
		/// </summary>
		private SessionActivityEvents._ISessionActivityEvents_EventProvider mk_SessionActivityEventsProvider;

		/// <summary>
		/// Plugin data.
		/// </summary>
		private SiteRemoteData mk_PluginData;

		/// <summary>
		/// Holds the full name of the current user.
		/// </summary>
		private string ms_FullUserName;

		#region COM registration

		/// <summary>
		/// This method gets called by the .NET framework when the assembly containing this class is registered.
		/// </summary>
		/// <param name="t">The type to register.</param>
		[ComRegisterFunction()]
		public static void RegisterFunction(Type t)
		{
			// This key under HKLM is how the host finds the plugin. Writing it needs
			// administrative rights when the assembly is registered.
			using (Microsoft.Win32.RegistryKey i_RegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(
			             @"SOFTWARE\DRALEVIO\GarmeVan\Plugins\" + "SiteRemoteDll.SiteRemote"))
			{
				i_RegKey.SetValue(string.Empty, "{2F5B83E1-88BC-44D2-9E5D-B3D621C4A292}");
			}
		}

		/// <summary>
		/// This method gets called by the .NET framework when the assembly containing this class is unregistered.
		/// </summary>
		/// <param name="t">The type to unregister.</param>
		[ComUnregisterFunction()]
		public static void UnregisterFunction(Type t)
		{
			// DeleteSubKey throws if the key is missing, so unregistering twice fails.
			Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(
				@"SOFTWARE\DRALEVIO\GarmeVan\Plugins\" + "SiteRemoteDll.SiteRemote");
		}

		#endregion COM registration
		#region attributes

		/// <summary>
		/// Gets a value indicating whether the registration service is available.
		/// </summary>
		public bool IsServiceAvailable
		{
			get
			{
				return (RegistrationData != null);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the client is registered.
		/// </summary>
		public bool IsRegistered
		{
			get
			{
				k_RegistrationData k_ServerSettings = RegistrationData;
				if (k_ServerSettings == null)
				{
					return false;
				}

				return k_ServerSettings.mb_Registered;
			}
		}

		/// <summary>
		/// The result is cached only after a successful call. If the call throws, the field stays
		/// null and the next access asks the service again. Initialize relies on this to poll until
		/// the service answers.
		/// </summary>
		private k_RegistrationData RegistrationData
		{
			get
			{
				if (mk_RegistrationData != null)
				{
					return mk_RegistrationData;
				}

				using (k_ServiceClientBase<IClientRegistration> k_RegClient = new k_ServiceClientBase<IClientRegistration>())
				{
					try
					{
						/////////////////////////////////////
						// Get settings from the server.
						/////////////////////////////////////
						bool b_Registered;
						string s_ServerName;
						int i_ServerPort;
						int i_WebServicePort;
						Guid k_MachineGuid = Guid.Empty;
						// When the registration call throws, the field is not assigned here, so a
						// failed query is never cached.
						k_RegClient.Face.GetRegistrationData(out b_Registered,
						                                     out s_ServerName,
						                                     out i_ServerPort,
						                                     out i_WebServicePort,
						                                     out k_MachineGuid);
						mk_RegistrationData = new k_RegistrationData();
						mk_RegistrationData.mb_Registered = b_Registered;
						mk_RegistrationData.ms_HostName = s_ServerName;
						mk_RegistrationData.mi_Port = i_ServerPort;
						mk_RegistrationData.mi_WebServicePort = i_WebServicePort;
						mk_RegistrationData.machineGuid = k_MachineGuid;
					}
					catch
					{
					}
				}

				return mk_RegistrationData;
			}
		}

		/// <summary>
		/// Gets the address URL for web services exposed by GarmeVanServer (without trailing slash)
		/// </summary>
		public string UserServiceUrl
		{
			get
			{
				k_RegistrationData k_ServerSettings = this.RegistrationData;
				if (k_ServerSettings == null)
				{
					return string.Empty;
				}

				// A port of 0 means no explicit port. The host name is returned on its own, for
				// example "host" instead of "host:8080".
				if (k_ServerSettings.mi_WebServicePort == 0)
				{
					return k_ServerSettings.ms_HostName;
				}

				return k_ServerSettings.ms_HostName + ':' + k_ServerSettings.mi_WebServicePort;
			}
		}

		/// <summary>
		/// Gets the MachineGuid
		/// </summary>
		public string MachineGuid
		{
			get
			{
				k_RegistrationData k_ServerSettings = this.RegistrationData;
				if (k_ServerSettings == null)
				{
					return string.Empty;
				}

				// A registration result without a machine id gives the all-zero Guid string, not
				// an empty string.
				return k_ServerSettings.machineGuid.ToString();
			}
		}

		/// <summary>
		/// Gets a value indicating whether heatmap is enabled
		/// </summary>
		public bool HeatmapEnabled
		{
			get
			{
				return mk_PluginData.HeatmapEnabled;
			}
		}

		/// <summary>
		/// Gets the name of the script file used for heatmap generation.
		/// </summary>
		public string HeatmapScriptFile
		{
			get
			{
				return mk_PluginData.HeatmapScriptFile;
			}
		}

		#endregion attributes
		#region functions

		private static IDictionary<string, string> DispatchToLogMessageParameters(object ak_Parameters)
		{
			IDispatchEx k_DispatchEx = ak_Parameters as IDispatchEx;
			if (k_DispatchEx == null)
			{
				return null;
			}

			IDictionary<string, string> dict = new Dictionary<string, string>();
			try
			{
				int i_DispId = 0;
				// The value 2 is passed as the fdexEnumAll flag, and -1 (DISPID_STARTENUM) starts
				// the enumeration. A first id of zero or less means there is nothing to read, and
				// the method returns null rather than an empty dictionary.
				k_DispatchEx.GetNextDispID(2, -1, out i_DispId);
				if (i_DispId <= 0)
				{
					return null;
				}

				int i_LastDispId;
				do
				{
					// Any member that fails to read is skipped, so one bad property does not lose
					// the others. Only non-empty string values are kept. Values of other types, or
					// empty values, are dropped.
					try
					{
						string s_Name;
						k_DispatchEx.GetMemberName(i_DispId, out s_Name);
						if (!string.IsNullOrEmpty(s_Name))
						{
							System.Runtime.InteropServices.ComTypes.DISPPARAMS k_Params =
								new System.Runtime.InteropServices.ComTypes.DISPPARAMS();
							System.Runtime.InteropServices.ComTypes.EXCEPINFO k_Excep =
								new System.Runtime.InteropServices.ComTypes.EXCEPINFO();
							object k_Res;
							// 2 = DISPATCH_PROPERTYGET
							k_DispatchEx.InvokeEx(i_DispId, 0, 2, ref k_Params, out k_Res, out k_Excep, null);
							string s_Res = k_Res as string;
							if (!string.IsNullOrEmpty(s_Res))
							{
								dict.Add(s_Name, s_Res);
							}
						}
					}
					catch
					{
					}

					// The loop stops when the enumerator returns the same id again or an id of
					// zero or less. This guards against an enumerator that would otherwise repeat
					// forever. A duplicate name would make Add throw, and that member would be
					// skipped by the inner catch.
					i_LastDispId = i_DispId;
					k_DispatchEx.GetNextDispID(2, i_LastDispId, out i_DispId);
				}
				while (i_LastDispId != i_DispId && i_DispId > 0);
			}
			catch
			{
			}

			// Callers get null both when nothing was read and when the enumeration failed
			// part-way. They never receive an empty dictionary.
			if (dict.Count < 1)
			{
				dict = null;
			}

			return dict;
		}

		/// <summary>
		/// Method which gets called from Windows Forms if there is an unhandled user-interface exception.
		/// </summary>
		/// <param name="ak_Sender">The object sending the exceptions.</param>
		/// <param name="ak_Args">The exceptions, with call stack and exception description.</param>
		public static void ApplicationThreadException(object ak_Sender, System.Threading.ThreadExceptionEventArgs ak_Args)
		{
			Trace.TraceError("Unhandled application exception in SiteRemoteDll3: " + ak_Args.Exception.ToString());
			Trace.Flush();
		}

		/// <summary>
		/// Method which gets called from the runtime if there is an unhandled exception.
		/// </summary>
		/// <param name="ak_Sender">The object sending the exceptions.</param>
		/// <param name="ak_Args">The exceptions, with call stack and exception description.</param>
		public static void UnhandledException(object ak_Sender, System.UnhandledExceptionEventArgs ak_Args)
		{
			Trace.TraceError("Unhandled exception in SiteRemoteDll3");
			Trace.TraceError("Unhandled exception in SiteRemoteDll3: " + ak_Args.ExceptionObject.ToString());
			Trace.Flush();
		}

		/// <summary>
		/// Gets the path to the help file.
		/// </summary>
		/// <returns>Path to the help file.</returns>
		public static string GetHelpFilePath()
		{
			if (string.IsNullOrEmpty(ms_GarmeVanPath))
			{
				return string.Empty;
			}

			if (string.IsNullOrEmpty(ms_HelpFilePath) || !File.Exists(ms_HelpFilePath))
			{
				// If the resolved help file is missing, the English (1033) help file in the
				// install folder is used instead.
				return ms_GarmeVanPath + @"\help\garmevan.1033.chm";
			}

			return ms_HelpFilePath;
		}

		#endregion functions

		#region construction

		/// <summary>
		/// Initializes a new instance of the SiteRemote class.
		/// </summary>
		public SiteRemote()
		{
			this.mk_PluginData = new SiteRemoteData();
		}

		#endregion construction
		#region interactions

		/// <summary>
		/// Implemetation of IPluginBase.Initialize.
		/// </summary>
		/// <param name="pVal">Path to the GarmeVan installation.</param>
		public void Initialize(string pVal, object pGarmeVan, int LangCode)
		{
			string tracePath = "";
			if (pGarmeVan != null)
			{
				if (String.IsNullOrEmpty(pVal))
				{
					tracePath = "Logfiles\\SiteremoteDll3\\";
				}
				else
				{
					tracePath = Path.Combine(pVal, "Logfiles\\SiteremoteDll3\\");
				}

				try
				{
					if (!Directory.Exists(tracePath))
					{
						Directory.CreateDirectory(tracePath);
					}

					tracePath = Path.Combine(tracePath, "SiteremoteDll3.log");

					Trace.Listeners.Add(new TextWriterTraceListener(tracePath));
				}
				catch
				{
					//Don't care about that
				}
			}

			Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledException);
			Trace.TraceInformation("{0:dd.MM.yy hh:mm:ss fff} SiteRemoteDll3 tracing initialized.", DateTime.Now);
			Trace.Flush();
			string userName = System.Environment.UserName;
			string userDomainName = System.Environment.UserDomainName;

			// The domain is prefixed only when the user name does not already start with it. For
			// example, domain "KIOSK" with user "guest" gives "KIOSK\guest". A user name already
			// starting with "kiosk" is used unchanged.
			if (!String.IsNullOrEmpty(userDomainName)
			    && !userName.StartsWith(userDomainName, StringComparison.OrdinalIgnoreCase))
			{
				ms_FullUserName = userDomainName + '\\' + userName;
			}
			else
			{
				ms_FullUserName = userName;
			}

			ms_GarmeVanPath = pVal;
			// This throws when LangCode is not a valid culture identifier. It runs before the
			// runtime object is taken, so a bad code aborts the whole initialization.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(LangCode);
			mk_GarmeVan = pGarmeVan as IGarmeVan;
			IGarmeVan5 sk5 = pGarmeVan as IGarmeVan5;
			bool bOldCall = true;
			if (sk5 != null)
			{
				try
				{
					// The help path is resolved through IGarmeVan5 where that interface is
					// available. Otherwise it is built from the install path and LangCode. This
					// assumes pVal ends with a separator, because no separator is inserted.
					ms_HelpFilePath = sk5.GetUIResource("help", 1033);
					bOldCall = false;
				}
				catch
				{
					// Just fall back to the old way.
				}
			}

			if (bOldCall)
			{
				ms_HelpFilePath = String.Format("{0}help\\garmevan.{1}.chm", ms_GarmeVanPath, LangCode);
			}

			if (mk_GarmeVan == null)
			{
				return;
			}

			mk_LogFile = mk_GarmeVan.Logfile as GarmeVanRuntimeLib.ILogfile2;

			// The service is polled up to 599 times with a 200 ms sleep between tries, which is
			// about 2 minutes. DoEvents keeps the host UI responsive while waiting. If the service
			// never answers, IsRegistered is false and initialization stops.
			int i_WaitTimer = 0;
			while (!this.IsServiceAvailable && ++i_WaitTimer < 600)
			{
				Application.DoEvents();
				Thread.Sleep(200);
			}

			// All service clients and event subscriptions are created only for a registered
			// client. When unregistered, every client field stays null, and methods that check
			// those fields for null do nothing.
			if (!IsRegistered)
			{
				Trace.TraceInformation("{0:dd.MM.yy hh:mm:ss fff} GarmeVan client is not registered.", DateTime.Now);
				return;
			}
			mk_MessageLog = new SiteRemoteDll.ServiceClient.k_MessageLogServiceClient();
			mk_AppTracker = new k_ServiceClientBase<IAppTrackerService>(new EndpointAddress("net.pipe://localhost/SrcService/AppTracker"));
			mk_HeatMapTracker = new k_ServiceClientBase<IHeatMapService>(new EndpointAddress("net.pipe://localhost/SrcService/HeatMap"));
			mk_BlackboardService = new k_ServiceClientBase<IBlackboardService>(new EndpointAddress("net.pipe://localhost/SrcService/Blackboard"));
			mk_BlackboardChangedService = new k_ServiceClientBaseWithCallback(new EndpointAddress("net.pipe://localhost/SrcService/BlackboardSubscription"));
			mk_LogFileEventProvider = new _ILogfile2Events_EventProvider(this.mk_LogFile);
			_ILogfile2Events_Event k_LogFileEvent = mk_LogFileEventProvider;
			k_LogFileEvent.OnMessage += new _ILogfile2Events_OnMessageEventHandler(this.OnLogMessage);
			mk_ScreenSaverEventProvider = new ScreenSaverEvents._IScreenSaverEvents_EventProvider(this.mk_GarmeVan.ScreenSaver);
			ScreenSaverEvents._IScreenSaverEvents_Event k_ScreenSaverEvent = mk_ScreenSaverEventProvider;
			k_ScreenSaverEvent.OnScreenSaverBegin += new ScreenSaverEvents._IScreenSaverEvents_OnScreenSaverBeginEventHandler(this.OnScreenSaverBegin);
			k_ScreenSaverEvent.OnScreenSaverEnd += new ScreenSaverEvents._IScreenSaverEvents_OnScreenSaverEndEventHandler(this.OnScreenSaverEnd);
			try
			{
				// The kiosk object sources the session activity events.
				mk_SessionActivityEventsProvider = new SessionActivityEvents._ISessionActivityEvents_EventProvider(this.mk_GarmeVan);
				SessionActivityEvents._ISessionActivityEvents_Event k_SessionActivityEvent = mk_SessionActivityEventsProvider;
				k_SessionActivityEvent.OnActivity += new SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler(this.OnActivity);
			}
			catch (Exception ex)
			{
				mk_SessionActivityEventsProvider = null;
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} No session activity events: " + ex.Message, DateTime.Now);
			}
			Trace.TraceInformation("{0:dd.MM.yy hh:mm:ss fff} SiteRemoteDll3 initialization succeeded.", DateTime.Now);
		}

		/// <summary>
		/// Implemetation of IPluginBase.Run.
		/// </summary>
		public void Run()
		{
			TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Application_Started);
			GarmeVanRuntimeLib.IConfiguration2 k_GarmeVanConfiguration = null;
			GarmeVanRuntimeLib.IGarmeVan3 garmeVan3 = this.mk_GarmeVan as GarmeVanRuntimeLib.IGarmeVan3;
			if (garmeVan3 != null)
			{
				k_GarmeVanConfiguration = garmeVan3.Config as GarmeVanRuntimeLib.IConfiguration2;
			}

			if (this.mk_AppTracker != null)
			{
				lock (mk_AppTracker)
				{
					// A failed send disposes the client so that the next EnsureValid call can
					// reconnect.
					if (k_GarmeVanConfiguration != null && mk_AppTracker.EnsureValid())
					{
						try
						{
							mk_AppTracker.Face.NotifyConfigurationChanged(ms_MonitoredApplication, k_GarmeVanConfiguration.Path, string.Empty);
						}
						catch (Exception ex)
						{
							mk_AppTracker.Dispose();
							Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send config info: " + ex.Message, DateTime.Now);
						}
					}
				}
			}

			if (mk_GarmeVan != null && IsRegistered)
			{
				try
				{
					mk_JobsThread = new k_JobsThread();
					mk_JobsThread.SetGarmeVan(mk_GarmeVan);
					mk_JobsThread.Start();
				}
				catch (Exception ex)
				{
					Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not set GarmeVan:" + ex.Message, DateTime.Now);
				}
			}

			// The heatmap service is given the primary monitor size, presumably so that hit points
			// can be related to the screen dimensions.
			if (mk_PluginData.HeatmapEnabled && mk_HeatMapTracker != null && mk_HeatMapTracker.EnsureValid())
			{
				try
				{
					mk_HeatMapTracker.Face.Initialize(mk_PluginData.HeatmapURLs, SystemInformation.PrimaryMonitorSize.Width, SystemInformation.PrimaryMonitorSize.Height);
				}
				catch (Exception ex)
				{
					mk_HeatMapTracker.Dispose();
					Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send Initialize() for HeatMap:" + ex.ToString(), DateTime.Now);
				}
			}
			object o_TimeOffset = null;
			if (mk_LogFile != null)
			{
				mk_LogFile.Write(6001, // Start
				                 (short)e_LogLevel.Important, ms_PluginName, "startup", ref o_TimeOffset);
			}
		}

		/// <summary>
		/// Implemetation of IPluginBase.Stop.
		/// </summary>
		public void Stop()
		{
			object o_TimeOffset = null;
			if (mk_LogFile != null)
			{
				mk_LogFile.Write(6002, (short)e_LogLevel.Important, ms_PluginName, "shutdown", ref o_TimeOffset);
			}

			// The jobs thread is started only in Run, and only when the client is registered, so
			// it may be null here.
			if (mk_JobsThread != null)
			{
				mk_JobsThread.Abort();
				mk_JobsThread.SetGarmeVan(null);
			}

			// This is sent after the jobs thread is stopped. It blocks until the session info work
			// item has finished.
			TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Application_Stopped);
		}

		/// <summary>
		/// Implemetation of IPluginBase.Uninitialize.
		/// </summary>
		public void Uninitialize()
		{
			if (mk_GarmeVan == null)
			{
				return;
			}

			// The COM references are released before the event providers are detached below (the
			// host's own managed objects are not COM objects).
			if (mk_LogFile != null && Marshal.IsComObject(mk_LogFile))
				System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_LogFile);
			mk_LogFile = null;
			if (Marshal.IsComObject(mk_GarmeVan))
				System.Runtime.InteropServices.Marshal.ReleaseComObject(mk_GarmeVan);
			mk_GarmeVan = null;
			_ILogfile2Events_Event k_LogFileEvent = mk_LogFileEventProvider;
			if (mk_LogFileEventProvider != null)
			{
				k_LogFileEvent.OnMessage -= new _ILogfile2Events_OnMessageEventHandler(this.OnLogMessage);
				mk_LogFileEventProvider.Dispose();
				mk_LogFileEventProvider = null;
			}
			ScreenSaverEvents._IScreenSaverEvents_Event k_ScreenSaver = mk_ScreenSaverEventProvider;
			if (k_ScreenSaver != null)
			{
				k_ScreenSaver.OnScreenSaverBegin -= new ScreenSaverEvents._IScreenSaverEvents_OnScreenSaverBeginEventHandler(this.OnScreenSaverBegin);
				k_ScreenSaver.OnScreenSaverEnd -= new ScreenSaverEvents._IScreenSaverEvents_OnScreenSaverEndEventHandler(this.OnScreenSaverEnd);
				mk_ScreenSaverEventProvider.Dispose();
				mk_ScreenSaverEventProvider = null;
			}

			SessionActivityEvents._ISessionActivityEvents_Event k_SessionActivityEvents = mk_SessionActivityEventsProvider;
			if (k_SessionActivityEvents != null)
			{
				k_SessionActivityEvents.OnActivity -= new SiteRemoteDllLib._ISessionActivityEvents_OnActivityEventHandler(this.OnActivity);
				mk_SessionActivityEventsProvider.Dispose();
				mk_SessionActivityEventsProvider = null;
			}

			// Disposal happens under the same lock the callbacks use. A send already in progress
			// therefore finishes before the client is disposed, and later callbacks see null.
			if (mk_AppTracker != null)
			{
				lock (mk_AppTracker)
				{
					mk_AppTracker.Dispose();
					mk_AppTracker = null;
				}
			}

			if (mk_MessageLog != null)
			{
				lock (mk_MessageLog)
				{
					mk_MessageLog.Dispose();
					mk_MessageLog = null;
				}
			}

			if (mk_HeatMapTracker != null)
			{
				mk_HeatMapTracker.Dispose();
			}

			mk_HeatMapTracker = null;

			if (mk_BlackboardService != null)
			{
				mk_BlackboardService.Dispose();
			}

			mk_BlackboardService = null;

			if (mk_BlackboardChangedService != null)
			{
				mk_BlackboardChangedService.Dispose();
			}

			mk_BlackboardChangedService = null;
			Trace.Flush();
		}

		/// <summary>
		/// Implemetation of IPluginBase.VerifyLicense.
		/// </summary>
		/// <param name="ai_LicKey">License key (relevant bits are 30 and 31).</param>
		public void VerifyLicense(int ai_LicKey)
		{
			// The signed COM argument is reinterpreted bit for bit, so bit 31 survives as the top
			// bit of the unsigned value.
			uint ui_LicKey = unchecked((uint)ai_LicKey);

			// mui_RegMask is the constant 0, so neither check below can throw with the code as
			// shown.
			uint ui_LicenseStatus = mui_RegMask;

			// Check for Evaluation result
			if ((ui_LicKey & 0x40000000) != 0 && ui_LicenseStatus != 0)
			{
				throw new Win32Exception(1, string.Empty);
			}

			// Now check if the plugin is enabled
			// Launcher calls this function with ui_LicKey=65535 to check for
			// plugin availability
			if (this.mb_Enabled && ui_LicenseStatus != 0)
			{
				throw new Win32Exception(1, string.Empty);
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.Type
		/// </summary>
		public int Type
		{
			get
			{
				return (int)mui_PluginType;
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.Name
		/// </summary>
		public string Name
		{
			get
			{
				return ms_PluginName;
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.Enabled
		/// </summary>
		public bool Enabled
		{
			// Enabled always reads as true. The value that is set is stored only in mb_Enabled,
			// for use by VerifyLicense.
			get
			{
				return true;
			}
			set
			{
				this.mb_Enabled = value;
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.TabTitle
		/// </summary>
		public string TabTitle
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.PluginData
		/// </summary>
		public object PluginData
		{
			get
			{
				if (mk_PluginData == null)
				{
					// The code 0x8000FFFF is E_UNEXPECTED.
					throw new COMException(string.Empty, unchecked((int)0x8000FFFF));
				}

				return mk_PluginData;
			}
		}

		/// <summary>
		/// Implementation of IPluginBase.WizardPage
		/// </summary>
		public object WizardPage
		{
			get
			{
				try
				{
					return new Forms.WP_SiteRemote();
				}
				catch
				{
					// Any failure to build the wizard page is reported to COM as E_OUTOFMEMORY
					// (0x8007000E).
					throw new COMException(string.Empty, unchecked((int)0x8007000E));
				}
			}
		}

		/// <summary>
		/// Implementation of ISiteRemote.RegisterUIResource
		/// Does nothing.
		/// </summary>
		/// <param name="as_Name">Name of the UI resource.</param>
		/// <param name="as_PathTemplate">Path of the UI resource.</param>
		public void RegisterUIResource(string as_Name, string as_PathTemplate)
		{
		}

		/// <summary>
		/// Implementation of ISiteRemote.GetUIResource
		/// Returns an empty string as this will cause ISiteRemote.RegisterUIResource
		/// to be called again.
		/// </summary>
		/// <param name="as_Name">Name of the UI resource.</param>
		/// <param name="al_FallbackLanguage">Fallback language.</param>
		/// <returns>Path of the UI resource.</returns>
		public string GetUIResource(string as_Name, int al_FallbackLanguage)
		{
			return string.Empty;
		}

		/// <summary>
		/// Gets the name of the plugin used in the configuration.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return ms_DisplayName;
			}
		}

		/// <summary>
		/// Return true if the URL is part of the URLs to be tracked by the heatmap.
		/// </summary>
		/// <param name="as_Url">URL being queried.</param>
		/// <returns>Value indicating whether URL is to be tracked.</returns>
		public bool IsURLInHeatmap(string as_Url)
		{
			try
			{
				// The URL is passed through Uri so that the string compared with the heatmap list
				// is in normalized form. A string that cannot be parsed yields false.
				Uri k_Url = new Uri(as_Url);
				return mk_PluginData.IsURLInHeatmap(k_Url.ToString());
			}
			catch
			{
				// Ignore errors; all official good calls are valid URLs.
			}

			return false;
		}

		/// <summary>
		/// Initiate a heatmap screenshot request.
		/// </summary>
		/// <param name="as_Url">URL being captured.</param>
		public void StartScreenshot(string as_Url)
		{
			// Check that registration is a success; the server must be able to accept data.
			if (!IsRegistered || !mk_HeatMapTracker.EnsureValid())
			{
				return;
			}

			try
			{
				Uri k_Url = new Uri(as_Url);
				mk_HeatMapTracker.Face.MakeScreenshot(k_Url.ToString());
			}
			catch (Exception ex)
			{
				mk_HeatMapTracker.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send MakeScreenshot():" + ex.ToString(), DateTime.Now);
			}
		}

		/// <summary>
		/// Report a mouse click on a web page tracked with heatmaps.
		/// </summary>
		/// <param name="as_Url">URL of the web page.</param>
		/// <param name="ai_PosX">X position of the click.</param>
		/// <param name="ai_PosY">Y position of the click.</param>
		public void NewHitPoint(string as_Url, int ai_PosX, int ai_PosY)
		{
			// Check that registration is a success; the server must be able to accept data.
			if (!IsRegistered || !mk_HeatMapTracker.EnsureValid())
			{
				return;
			}

			try
			{
				Uri k_Url = new Uri(as_Url);
				mk_HeatMapTracker.Face.AddHitPoint(k_Url.ToString(), ai_PosX, ai_PosY);
			}
			catch (Exception ex)
			{
				mk_HeatMapTracker.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send AddHitPoint():" + ex.ToString(), DateTime.Now);
			}
		}

		/// <summary>
		/// Implementation of ISiteRemote2.ReadBlackboard
		/// </summary>
		/// <param name="as_Path">Path of the value to be read.</param>
		public string ReadBlackboardAsString(string as_Path)
		{
			// Any failed precondition is reported to the script caller as E_UNEXPECTED, not as an
			// empty result.
			if (!IsRegistered || string.IsNullOrEmpty(as_Path) || (mk_BlackboardService == null))
			{
				throw new COMException(string.Empty, unchecked((int)0x8000FFFF));
			}

			try
			{
				// The call runs through k_ReentranceProtector. When the service is unavailable the
				// result is an empty string. A missing key or a null value gives null.
				k_ReentranceProtector<string> k_Result = new k_ReentranceProtector<string>();
				k_Result.Run(() =>
					{
						if (mk_BlackboardService == null || !mk_BlackboardService.EnsureValid())
						{
							return string.Empty;
						}

						r_Expirable k_Value;
						bool b_OK = mk_BlackboardService.Face.TryGetItem(as_Path, out k_Value);
						if (!b_OK || k_Value.Value == null)
						{
							return null;
						}

						return k_Value.Value.ToString();
					});
				return k_Result.Result;
			}
			catch (Exception ex)
			{
				// The client is disposed so that the next call reconnects. The error is then
				// passed on to the COM caller as a COMException.
				mk_BlackboardService.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not get item {1} :" + ex.ToString(), DateTime.Now, as_Path);
				throw new COMException("Could not get item " + as_Path, ex);
			}
		}

		/// <summary>
		/// Implementation of ISiteRemote3.AttachBlackboardListener
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="pMethod"></param>
		/// <returns>Value indicated whether the operation is successful.</returns>
		public bool AttachBlackboardListener(string keyName, object pMethod)
		{
			if (!IsRegistered || string.IsNullOrEmpty(keyName) || (pMethod == null) || mk_BlackboardChangedService == null)
			{
				throw new COMException(string.Empty, unchecked((int)0x8000FFFF));
			}

			try
			{
				k_ReentranceProtector<bool> k_Result = new k_ReentranceProtector<bool>();
				k_Result.Run(() =>
					{
						if (mk_BlackboardChangedService == null || !mk_BlackboardChangedService.EnsureValid())
						{
							return false;
						}

						mk_BlackboardChangedService.SubscribeCallback(pMethod, keyName);
						return true;
					});
				return k_Result.Result;
			}
			catch (Exception ex)
			{
				mk_BlackboardChangedService.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not subscribe on blackboard item {1} :" + ex.ToString(), DateTime.Now, keyName);
				throw new COMException("Could not subscribe on item " + keyName, ex);
			}
		}

		/// <summary>
		/// Implementation of ISiteRemote2.DetachBlackboardListener
		/// </summary>
		/// <param name="keyName"></param>
		public void DetachBlackboardListener(string keyName)
		{
			// The result of Run is not used. Success means only that no exception was thrown.
			if (!IsRegistered || mk_BlackboardChangedService == null || !mk_BlackboardChangedService.EnsureValid() || string.IsNullOrEmpty(keyName))
			{
				throw new COMException(string.Empty, unchecked((int)0x8000FFFF));
			}

			try
			{
				k_ReentranceProtector<bool> k_Result = new k_ReentranceProtector<bool>();
				k_Result.Run(() =>
					{
						if (mk_BlackboardChangedService == null || !mk_BlackboardChangedService.EnsureValid())
						{
							return false;
						}

						mk_BlackboardChangedService.UnsubscribeCallback(keyName);
						return true;
					});
			}
			catch (Exception ex)
			{
				mk_BlackboardChangedService.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not unsubscribe on blackboard item {1} :" + ex.ToString(), DateTime.Now, keyName);
				throw new COMException("Could not unsubscribe on item " + keyName, ex);
			}
		}

		/// <summary>
		/// The watchdog client is created lazily on first use, so the IWatchdogProvider methods
		/// work without Initialize having created it. After a failed call it is disposed but kept,
		/// and EnsureValid reconnects on the next call.
		/// </summary>
		private bool ConnectWatchDog()
		{
			if (mk_WatchDog == null)
			{
				mk_WatchDog = new k_ServiceClientBase<IWatchdogService>(new EndpointAddress("net.pipe://localhost/SrcService/Watchdog"));
			}

			if (!mk_WatchDog.EnsureValid())
			{
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} WatchDog is null or invalid", DateTime.Now);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.AddConfigurationFromXml
		/// </summary>
		/// <param name="abs_ConfigurationName"></param>
		/// <param name="abs_XmlConfiration"></param>
		public void AddConfigurationFromXml(
			string abs_ConfigurationName,
			string abs_XmlConfiration)
		{
			if (!this.ConnectWatchDog())
			{
				return;
			}

			try
			{
				mk_WatchDog.Face.AddConfigurationFromXml(abs_ConfigurationName, abs_XmlConfiration);
			}
			catch (Exception ex)
			{
				mk_WatchDog.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send configuration ({1}) to WatchDog:" + ex.Message, DateTime.Now, abs_ConfigurationName);
			}
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.RemoveConfiguration
		/// </summary>
		/// <param name="abs_ConfigurationName"></param>
		public bool RemoveConfiguration(
			[In]
			[MarshalAs(UnmanagedType.BStr)]
			string abs_ConfigurationName)
		{
			if (this.ConnectWatchDog())
			{
				try
				{
					// After a communication error the method returns false, the same as when the
					// service is unreachable.
					return mk_WatchDog.Face.RemoveConfiguration(abs_ConfigurationName);
				}
				catch (Exception ex)
				{
					mk_WatchDog.Dispose();
					Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not remove configuration ({1}) from WatchDog:" + ex.Message, DateTime.Now, abs_ConfigurationName);
				}
			}

			return false;
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.IsWatchdogRunning
		/// </summary>
		public bool IsWatchdogRunning()
		{
			if (this.ConnectWatchDog())
			{
				try
				{
					return mk_WatchDog.Face.IsRunning();
				}
				catch (Exception ex)
				{
					mk_WatchDog.Dispose();
					Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not detect whether WatchDog running:" + ex.Message, DateTime.Now);
				}
			}

			return false;
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.PingWatchdog
		/// </summary>
		/// <param name="abs_Name"></param>
		/// <param name="ai_ProcessId"></param>
		public bool PingWatchdog(
			[In]
			[MarshalAs(UnmanagedType.BStr)]
			string abs_Name, [In]
			int ai_ProcessId)
		{
			if (this.ConnectWatchDog())
			{
				try
				{
					return mk_WatchDog.Face.Ping(abs_Name, ai_ProcessId);
				}
				catch (Exception ex)
				{
					mk_WatchDog.Dispose();
					Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not Ping(Name={1}; Id={2}) WatchDog:" + ex.Message, DateTime.Now, abs_Name, ai_ProcessId);
				}
			}

			return false;
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.StartWatchdog
		/// </summary>
		public void StartWatchdog()
		{
			if (!this.ConnectWatchDog())
			{
				return;
			}

			try
			{
				mk_WatchDog.Face.Start();
			}
			catch (Exception ex)
			{
				mk_WatchDog.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not start WatchDog:" + ex.Message, DateTime.Now);
			}
		}

		/// <summary>
		/// Implementation of IWatchdogProvider.StopWatchdog
		/// </summary>
		public void StopWatchdog()
		{
			if (!this.ConnectWatchDog())
			{
				return;
			}

			try
			{
				mk_WatchDog.Face.Stop();
			}
			catch (Exception ex)
			{
				mk_WatchDog.Dispose();
				Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not stop WatchDog:" + ex.Message, DateTime.Now);
			}
		}

		/// <summary>
		/// Receives log message events from GarmeVan.Logfile.
		/// </summary>
		/// <param name="al_SequenceNo">Sequence number of the log message.</param>
		/// <param name="ad_LocalTime">Message's timestamp (local).</param>
		/// <param name="aw_UtcOffset">Timezone difference to UTC.</param>
		/// <param name="aw_Type">Type of the log message (e.g. 1001)</param>
		/// <param name="aw_Level">Level of the message (e.g. 10, 20, 30, 40, 50)</param>
		/// <param name="as_Facility">Plugin that generated the message.</param>
		/// <param name="as_Text">Text of the message.</param>
		/// <param name="ak_Parameters">Parameters as IDispatch</param>
		private void OnLogMessage(
			int al_SequenceNo, DateTime ad_LocalTime,
			short aw_UtcOffset, short aw_Type,
			short aw_Level, string as_Facility,
			string as_Text, ref object ak_Parameters)
		{
			// Messages below Important are dropped before any COM parameter unpacking, so that
			// work is skipped for them.
			if (aw_Level < (short)e_LogLevel.Important)
			{
				return;
			}

			if (!IsRegistered)
			{
				return;
			}

			IDictionary<string, string> dict = DispatchToLogMessageParameters(ak_Parameters);

			switch (aw_Type)
			{
				// Logon events flagged with IgnoreTimeStamp=true (case-insensitive) are dropped
				// entirely. This includes the message log forwarding below, because the method
				// returns instead of breaking.
				case 1003:
					string s_IgnoreTimeStamp;
					if (dict != null
					    && dict.TryGetValue("IgnoreTimeStamp", out s_IgnoreTimeStamp)
					    && !string.IsNullOrEmpty(s_IgnoreTimeStamp)
					    && s_IgnoreTimeStamp.Equals("true", StringComparison.OrdinalIgnoreCase))
					{
						return;
					}

					this.TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Session_Logon);
					break;
				// These type codes are mapped to system activity events as shown here. The mapping
				// is positional. Changing it changes what the monitoring service records.
				case 1016: // SK Starting
					this.TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Power_StandByEntered);
					break;
				case 1017: // SK Ready
					this.TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Power_StandByLeft);
					break;
				case 1018: // SK Closing
					this.TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Screen_Powered);
					break;
				case 1019: // SK Closed
					this.TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Screen_Powersave);
					break;
				default:
					break;
			}

			// Every message at Important level or above reaches this point, whatever its type,
			// except the ignored logon case above.
			TrySendMessageLog(aw_Level, aw_Type, as_Facility, as_Text, dict);
		}

		/// <summary>
		/// Receives the screensaver start event from GarmeVan.
		/// </summary>
		private void OnScreenSaverBegin()
		{
			// Screensaver events use the Windows user as the source, while the other events use
			// the application name.
			TrySendSessionInfo(ms_FullUserName, e_SystemActivityEvent.ScreenSaver_Begin);
		}

		/// <summary>
		/// Receives the screensaver end event from GarmeVan.
		/// </summary>
		private void OnScreenSaverEnd()
		{
			TrySendSessionInfo(ms_FullUserName, e_SystemActivityEvent.ScreenSaver_End);
		}

		/// <summary>
		/// Receives activity events from the KioskPC (ISessionActivityEvents.OnActivity).
		/// </summary>
		/// <param name="ae_Event">Type of event to send.</param>
		/// <param name="ad_UtcTime">UTC timestamp of the event.</param>
		/// <param name="ak_Parameters">Parameters as IDispatch</param>
		private void OnActivity(SiteRemoteDllLib.e_SessionActivityEvent ae_Event, DateTime ad_UtcTime, ref object ak_Parameters)
		{
			// Initialize subscribes this handler to the kiosk object's session activity events and
			// Uninitialize unsubscribes it.
			switch (ae_Event)
			{
				case SiteRemoteDllLib.e_SessionActivityEvent.Reboot:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Operation_Reboot);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.Shutdown:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Operation_Shutdown);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.StandBy:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Power_StandByEntered);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.StandByResume:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Power_StandByLeft);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.MonitorOff:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Screen_Powersave);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.MonitorOn:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Screen_Powered);
					break;

				case SiteRemoteDllLib.e_SessionActivityEvent.Crashed:
					TrySendSessionInfo(ms_MonitoredApplication, e_SystemActivityEvent.Operation_Crash_Silent);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Structure to hold information used by k_EnergyManagerServiceClient.NotifySessionInfo and its callback.
		/// </summary>
		private class k_ActivityEventInfo
		{
			/// <summary>
			/// This is volatile because it is written on a thread-pool thread and polled in a tight
			/// loop on the caller's thread. Without volatile, the polling read could be hoisted out
			/// of the loop and never see the change.
			/// </summary>
			private volatile bool mb_Completed = false;

			/// <summary>
			/// Initializes a new instance of the k_ActivityEventInfo class.
			/// </summary>
			/// <param name="as_Source">Source to send.</param>
			/// <param name="ae_Event">Event to set.</param>
			public k_ActivityEventInfo(string as_Source, e_SystemActivityEvent ae_Event)
			{
				Source = as_Source;
				Event = ae_Event;
				Completed = false;
			}

			/// <summary>
			/// Gets the source for the activity event.
			/// </summary>
			public string Source
			{
				get;
				private set;
			}

			/// <summary>
			/// Gets the activity event.
			/// </summary>
			public e_SystemActivityEvent Event
			{
				get;
				private set;
			}

			/// <summary>
			/// Gets/sets a value indicating whether the WaitCallback method is finished.
			/// </summary>
			public bool Completed
			{
				get
				{
					return mb_Completed;
				}

				set
				{
					mb_Completed = value;
				}
			}
		}

		/// <summary>
		/// Sends an activity event to the EnergyManager service.
		/// </summary>
		/// <param name="as_Source">EnergyManager source (e.g. "SAPGUI"), may be null.</param>
		/// <param name="ae_Event">Type of event to send.</param>
		private void TrySendSessionInfo(string as_Source, e_SystemActivityEvent ae_Event)
		{
			// A null tracker means the client is not registered or has been uninitialized. In that
			// case the call returns immediately and does not wait.
			if (mk_AppTracker == null)
			{
				return;
			}

			///////////////////////////////////////////
			// Send activity to the EnergyManager service.
			///////////////////////////////////////////
			k_ActivityEventInfo k_Package = new k_ActivityEventInfo(as_Source, ae_Event);
			// The work item runs the named-pipe call off the calling thread, and the loop below
			// spins until the callback sets Completed. The callback sets it in a finally block, so
			// it is set on every path, including the early returns. This method therefore blocks
			// the caller for the whole connect and send, up to two attempts, while burning a CPU
			// core.
			ThreadPool.QueueUserWorkItem(SendSessionInfoCallback, k_Package);

			// Wait until message has been sent.
			// Communication with services here is queued into a different thread
			// otherwise the plugin will freeze during connect/send.
			do
			{
			} while (!k_Package.Completed);
		}

		/// <summary>
		/// Callback which sends an activiy event to the EnergyManager service.
		/// </summary>
		/// <param name="ak_ThreadContext">Redirected k_ActivityEventInfo structure.</param>
		private void SendSessionInfoCallback(object ak_ThreadContext)
		{
			// Completed is set in finally whatever happens here. Without that, TrySendSessionInfo
			// would spin forever on any exception or early return.
			k_ActivityEventInfo k_Source = (k_ActivityEventInfo)ak_ThreadContext;
			try
			{
				// A local copy is used as the lock object because Uninitialize sets mk_AppTracker
				// to null while holding the same lock. Locking the field directly could throw on
				// null or lock a different object.
				k_ServiceClientBase<IAppTrackerService> k_AppTracker = mk_AppTracker;
				if (k_AppTracker == null)
				{
					return;
				}

				lock (k_AppTracker)
				{
					// The field is checked again inside the lock because Uninitialize may have
					// disposed and nulled it between the copy above and taking the lock.
					if (mk_AppTracker == null || !mk_AppTracker.EnsureValid())
					{
						Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} AppTracker is null or invalid", DateTime.Now);

						return;
					}

					try
					{
						mk_AppTracker.Face.NotifyEvent(k_Source.Source, k_Source.Event);
					}
					catch (Exception ex)
					{
						// The failed channel is disposed first so that EnsureValid below has to
						// build a new one. The event is then tried exactly once more before being
						// dropped.
						mk_AppTracker.Dispose();
						Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send session info ({1}):" + ex.Message, DateTime.Now, k_Source.Event);
						try
						{
							if (mk_AppTracker.EnsureValid())
							{
								mk_AppTracker.Face.NotifyEvent(k_Source.Source, k_Source.Event);
							}
							else
							{
								Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not open interface:" + ex.Message, DateTime.Now);
							}
						}
						catch (Exception ex2)
						{
							mk_AppTracker.Dispose();
							Trace.TraceError("{0:dd.MM.yy hh:mm:ss fff} Could not send session (2 time) info ({1}):" + ex2.Message, DateTime.Now, k_Source.Event);
						}
					}
				}
			}
			finally
			{
				k_Source.Completed = true;
			}
		}

		private void TrySendMessageLog(
			short aw_Level, short aw_Type,
			string as_Facility, string as_Text,
			IDictionary<string, string> ak_Parameters)
		{
			// Returns without queueing when the client is not registered or has been
			// uninitialized.
			if (mk_MessageLog == null)
			{
				return;
			}

			ThreadPool.QueueUserWorkItem(
				SendMessageLogCallback,
				new SiteRemoteDll.ServiceClient.k_LogMessage(aw_Level, aw_Type, as_Facility, as_Text, ak_Parameters)
			);
		}

		private void SendMessageLogCallback(object ak_ThreadContext)
		{
			// The same pattern as SendSessionInfoCallback is used here. A local copy serves as the
			// lock object, and the field is checked again inside the lock because Uninitialize
			// nulls it under that lock. Unlike session info, log messages are queued without
			// waiting for them to be sent.
			SiteRemoteDll.ServiceClient.k_MessageLogServiceClient k_MessageLog = mk_MessageLog;
			if (k_MessageLog == null)
			{
				return;
			}

			lock (k_MessageLog)
			{
				if (mk_MessageLog == null || !mk_MessageLog.EnsureValid())
				{
					return;
				}

				SiteRemoteDll.ServiceClient.k_LogMessage k_LogMessageParams = (SiteRemoteDll.ServiceClient.k_LogMessage)ak_ThreadContext;
				mk_MessageLog.Write(k_LogMessageParams);
			}
		}

		#endregion interactions
	}
}
