/*
 * Builds the Windows service installer from command-line arguments and acts on install and
 * uninstall. The constructor turns each argument after the first into a lowercase key and value
 * pair in the install context. It then adds a process installer and a service installer in that
 * fixed order, which the two private properties rely on. Before install, a user name found among
 * those parameters switches the service to run under that account. After install the service is
 * started, and before uninstall it is stopped.
 */
using System;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Collections;

namespace ConfigServer
{
	[System.ComponentModel.RunInstaller(true)]
	public class k_ProjectInstaller : Installer
	{
		/// <summary>
		/// The parameterless form passes no arguments, so only the assembly path goes into the
		/// context.
		/// </summary>
		public   k_ProjectInstaller()                               : this( new string[0] )                                 { }
		public   k_ProjectInstaller( params string[] ak_Arguments )
		{
			var o_Context = new System.Configuration.Install.InstallContext();

			o_Context.Parameters.Add( "assemblypath", System.Reflection.Assembly.GetExecutingAssembly().Location );

			// Starts at 1 because argument 0 is the install or uninstall option chosen in Main.
			// For example, /user=svc becomes key user with value svc, and a bare -quiet becomes
			// quiet with an empty value. Text after a second equals sign is dropped. Adding the
			// same key twice, or passing assemblypath, makes Add throw.
			for ( int x = 1; x < ak_Arguments.Length; x += 1 )
			{
				var     str_Argument    = ak_Arguments[x];
				var     ak_Keyed        = str_Argument.Trim( '-', '/' ).Split( '=' );
				string  lpstr_ArgName   = ak_Keyed[0].ToLower();
				string  lpstr_ArgValue  = ak_Keyed.Length > 1 ? ak_Keyed[1] : string.Empty;

				o_Context.Parameters.Add( lpstr_ArgName, lpstr_ArgValue );
			}

			Context = o_Context;

			var     o_ProcessInstaller  = new ServiceProcessInstaller();

			o_ProcessInstaller.Account  = ServiceAccount.LocalSystem;
			o_ProcessInstaller.Username = null;
			o_ProcessInstaller.Password = null;

			Installers.Add( o_ProcessInstaller );

			var     o_ServiceInstaller  = new ServiceInstaller();

			o_ServiceInstaller.ServiceName = "garmevanconfig";
			o_ServiceInstaller.DisplayName = "GarmeVan Configuration Server";
			o_ServiceInstaller.Description = "DRALEVIO GarmeVan Configuration Server";
			o_ServiceInstaller.StartType   = ServiceStartMode.Automatic;

			Installers.Add( o_ServiceInstaller );
		}

		/// <summary>
		/// These index lookups are valid only because the constructor adds the process installer
		/// first and the service installer second.
		/// </summary>
		ServiceProcessInstaller   ServiceProcessInstaller  { get { return (ServiceProcessInstaller   )Installers[0]; } }
		ServiceInstaller          ServiceInstaller         { get { return (ServiceInstaller          )Installers[1]; } }

		protected override void OnBeforeInstall( IDictionary ak_SavedState )
		{
			string  lpstr_Username      = null;
			string  lpstr_Password      = null;
			string  lpstr_Dependencies  = null;
			foreach ( DictionaryEntry o_Param in Context.Parameters )
			{
				switch ( (string)o_Param.Key )
				{
					case "u":                                       //  Username = Value;
					case "user":
					case "username":
						{
							lpstr_Username      = (string)o_Param.Value;

							break;
						}

					case "p":                                       //  Password = Value;
					case "pwd":
					case "pass":
					case "password":
						{
							lpstr_Password      = (string)o_Param.Value;

							break;
						}

					case "depends":
					case "dependencies":
						{
							lpstr_Dependencies  = (string)o_Param.Value;

							break;
						}


					default:
						break;
				}
			}

			// Without a user name the account stays LocalSystem and any password given is ignored.
			if ( lpstr_Username != null )
			{
				//  Install the service under the specified account name and password.

				ServiceProcessInstaller.Account  = ServiceAccount.User;
				ServiceProcessInstaller.Username = lpstr_Username;
				ServiceProcessInstaller.Password = lpstr_Password;
			}

			base.OnBeforeInstall( ak_SavedState );
		}

		protected override void OnAfterInstall( IDictionary ak_SavedState )
		{
			base.OnAfterInstall( ak_SavedState );

			using ( var o_ServiceController = new ServiceController( ServiceInstaller.ServiceName ) )
			{
				o_ServiceController.Start();
			}
		}

		protected override void OnBeforeUninstall( System.Collections.IDictionary ak_SavedState )
		{
			using ( var o_ServiceController = new ServiceController( ServiceInstaller.ServiceName ) )
			{
				if ( o_ServiceController.Status != ServiceControllerStatus.Stopped )
				{
					o_ServiceController.Stop();
					// Refresh rereads the status after Stop. WaitForStatus throws a timeout
					// exception if the service has not reached Stopped within three seconds.
					o_ServiceController.Refresh();
					if
					(
						o_ServiceController.Status == ServiceControllerStatus.Running
					 ||	o_ServiceController.Status == ServiceControllerStatus.StopPending
					)
					{
						o_ServiceController.WaitForStatus( ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(3) );
					}
				}
			}

			base.OnBeforeUninstall( ak_SavedState );
		}
	}
}
