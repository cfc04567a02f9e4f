/*
 * Runs as the Windows service that hosts an embedded web server, or installs and uninstalls itself
 * when launched with an option. Main picks the mode from the first argument. In service mode the
 * system calls OnStart, which reads the webServerSettings section, stores a fresh GUID in a
 * registry key under HKEY_LOCAL_MACHINE, starts the server and queues Request on the thread pool.
 * Request then calls the server once with that GUID in the query string. OnStop shuts the server
 * down, so OnStart must have run first, because the server field is set only there.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Net;
using Dralevio.Ralvofen.ConfigEditor;
using System.Windows.Forms;

using CassiniDev;
using Microsoft.Win32;

namespace ConfigServer
{
	//		https://technet.microsoft.com/en-us/library/ff730941.aspx

	class k_WindowsService : ServiceBase
	{
		EventLog    mk_EventLog;
        CassiniDevServer webServer;
        string guid;

		public   k_WindowsService()
		{
			ServiceName = "GarmeVan Configuration Service";

			CanStop             = true;
			CanPauseAndContinue = true;
			AutoLog             = true;

			mk_EventLog = new EventLog();
			// The event source is created in the Application log on first run, and creating it
			// needs administrative rights.
			if ( ! EventLog.SourceExists("GarmeVan Configuration Service") )
			{
				EventLog.CreateEventSource( "GarmeVan Configuration Service", "Application" );
			}
			mk_EventLog.Source  = "GarmeVan Configuration Service";

			// Unhandled Windows Forms thread exceptions are logged as warnings. The finally block
			// then calls Application.Exit even if logging fails.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
		}

		private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			try
			{
				mk_EventLog.WriteEntry(string.Format("Fatal error in WebSite Helper Service!\nMethod: {0}\nMessage: {1}\n,Stack Trace: {2}", e.Exception.TargetSite, e.Exception.Message, e.Exception.StackTrace), EventLogEntryType.Warning);
			}

			finally
			{
				Application.Exit();
			}
		}

		public static int Main( string[] ak_Arguments )
		{
			//  Is this the service run from the command line, to Install or Uninstall it?

			if ( ak_Arguments.Length > 0 )
			{
				// Option matching ignores case, so /Install and -INSTALL both select installation.
				// The whole argument array, option included, goes to the installer.
				string  lpstr_Option = ak_Arguments[0].ToLower();

				if ( lpstr_Option == "/install" || lpstr_Option == "-install" )
				{
					return InstallService( ak_Arguments );
				}

				if ( lpstr_Option == "/uninstall" || lpstr_Option == "-uninstall" )
				{
					return UninstallService( ak_Arguments );
				}
			}

			//	No install or uninstall option: run as a service started by the system.

			k_WindowsService  o_GarmeVan_ConfigurationServer = new k_WindowsService();
			// Run blocks until the service stops, so 0 is returned only after shutdown.
			Run( o_GarmeVan_ConfigurationServer );
                                      
			return 0;
		}

		protected override void OnStart( string[] ak_Args )
        {
            mk_EventLog.WriteEntry("GarmeVan Config Server Started", EventLogEntryType.Information);

            var config = (WebServerSettings)ConfigurationManager.GetSection("webServerSettings");

            mk_EventLog.WriteEntry("Starting up...", EventLogEntryType.Information);

            webServer = new CassiniDevServer();
            // A new GUID on each start means the value stored in the registry changes whenever the
            // service restarts.
            guid = Guid.NewGuid().ToString();
            // write guid in registry
            string registryPath = "SOFTWARE\\DRALEVIO\\GarmeVan\\WebConfig";
            // CreateSubKey opens the key, or creates it if it is absent.
            var key = Registry.LocalMachine.CreateSubKey(registryPath, RegistryKeyPermissionCheck.Default);
            mk_EventLog.WriteEntry("Writing Security GUID...", EventLogEntryType.Information);
            key.SetValue("guid_dralevio_config_editor", guid);
            key.Close();

            webServer.StartServer(config.AppPath, config.Port, "/", config.Address);
            webServer.Server.InitHost();

            ThreadPool.QueueUserWorkItem(Request);
        }

        protected void Request(object info)
        {
            var config = (WebServerSettings)ConfigurationManager.GetSection("webServerSettings");
            // The short pause gives the server started in OnStart time before the first call. Any
            // failure, including an unreachable address, is only logged.
            Thread.Sleep(100);
            mk_EventLog.WriteEntry("Making Initial Request...", EventLogEntryType.Information);
            try
            {
            System.Net.WebRequest request = System.Net.WebRequest.Create("http://" + config.Address + ":" + config.Port + "/Home/Index?guid=" + guid + "#");
            // The response body is discarded; only completing the request matters. A failed
            // request is logged as a warning.
            using(WebResponse response = request.GetResponse()) { }
            }
            catch (Exception e)
            {
                mk_EventLog.WriteEntry("Initial Request failed: " + e.Message, EventLogEntryType.Warning);
            }
        }    

		protected override void OnStop()
        {
            mk_EventLog.WriteEntry("GarmeVan Config Server Stopped", EventLogEntryType.Information);
            webServer.StopServer();
                                 
			base.OnStop();

		}
	
		static int InstallService( string[] ak_Arguments )
		{
			try
			{
				k_ProjectInstaller o_Installer = new k_ProjectInstaller( ak_Arguments );
				// Install receives an empty state dictionary. Success returns exit code 0, and any
				// exception is traced and turned into -1.
				o_Installer.Install( new Hashtable() );
				return 0;
			}
			catch ( Exception e )
			{
				Trace.TraceError( "Install error:\n{0}\nSource:\n{1}\nDetails:\n{2}", e.Message, e.Source, e.StackTrace );
				return -1;
			}
		}
	 
		static int UninstallService( string[] ak_Arguments )
		{
			try
			{
				k_ProjectInstaller o_Installer = new k_ProjectInstaller(ak_Arguments);
				o_Installer.Uninstall( null );
				return 0;
			}
			catch ( Exception e )
			{
				Trace.TraceError( "Uninstall error:\n{0}\nSource:\n{1}\nDetails:\n{2}", e.Message, e.Source, e.StackTrace);
				return -1;
			}
		}
	}
}
