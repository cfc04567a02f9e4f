/*
 * Entry point of a desktop editor that shows its user interface as a web page inside MainForm. It
 * sets the UI culture from a registry locale, then shows only a login box to non-admins. For
 * admins it reads dialogSettings, builds the DataRoot scripting object, loads the icon, turns
 * kiosk security off and creates the form. Command-line arguments are handed to the page as
 * cookies before it navigates, or a built-in test page is shown when no URL is configured. The
 * closing handlers let page script veto closing, and security is turned back on once the form has
 * closed.
 */
using System;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;

using System.Configuration;
using Dralevio.Longinus.ConfigEditor.Configuration;
using Dralevio.Longinus.ConfigEditor.Web;
using Microsoft.Win32;
using System.Net;
using System.IO;
using Dralevio.Common;
using Dralevio.Longinus.ConfigEditor.GarmeVan;

namespace Dralevio.Longinus.ConfigEditor
{
	public static class Program
	{
        /// <summary>
        /// Set by the Load event; until then every close request is cancelled.
        /// </summary>
        private static bool _isFormLoaded;
        /// <summary>
        /// Shared by the event handlers, which run after Main has assigned it.
        /// </summary>
        private static MainForm _mainForm;
        // The configuration site's address for its cookies (ConfigServer serves it on this machine).
        private static readonly string SiteUrl = ConfigurationManager.AppSettings["SiteUrl"] ?? "http://localhost:8889/";

        private static System.Drawing.Icon LoadIcon(string iconPath, IEnvironmentDescription environment)
        {
            Uri iconUrl;
            if (!iconPath.Contains(":/") || (!Uri.TryCreate(iconPath, UriKind.RelativeOrAbsolute, out iconUrl)) || iconUrl.Scheme == "file")
            {
                iconPath = environment.ExpandPath(iconPath);
                return new System.Drawing.Icon(iconPath);
            }
            using (var webClient = new WebClient())
            {
                // The whole icon is downloaded into memory and wrapped in a read-only stream.
                return new System.Drawing.Icon(new MemoryStream(webClient.DownloadData(iconUrl), writable: false));
            }
        }

        /// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
        static void Main(string[] commandLineArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // 1033 is used when the registry value is absent.
            int localeId = GarmeVanUtilities.GetRootRegDWORD("LocaleID", 1033);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(localeId);

            // A non-admin gets only the login box: no main form, no registry write and no change
            // to security.
            if (!GarmeVanUtilities.CheckAdmin())
            {
                Loginbox lb = new Loginbox();
                lb.ShowDialog();
            }
            else
            {

                var settings = (DialogSettings)ConfigurationManager.GetSection("dialogSettings");
                var root = new DataRoot();

                // Written before MainForm and its browser are created, keyed by the executable
                // name.
                root.System.Registry.WriteValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer\MAIN\FeatureControl\FEATURE_BROWSER_EMULATION", "ConfigEditor.exe", 9999, RegistryView.Default);


                Uri url = settings.Url;
                if (url != null)
                {
                    // Relative and file URLs are rebuilt as absolute file URLs under the
                    // application directory; http URLs pass through unchanged.
                    if (!url.IsAbsoluteUri || url.Scheme == Uri.UriSchemeFile)
                        url = ToPathUrl(url, root.System.Environment);
                }

                string icon = settings.Icon;

                // Kiosk security is switched off after the icon is loaded and before the form
                // exists. Only OnMainFormClosed switches it back on.
                var iconToSet = (!string.IsNullOrEmpty(icon)) ? LoadIcon(icon, root.System.Environment) : Properties.Resources.App;
                GarmeVanUtilities.DisableSKSecurity();
                _mainForm = new MainForm(settings.MinSize, settings.MaxSize, iconToSet, settings.TopMost) { ScriptingRoot = root };
                root.Dialog = _mainForm;
                // Handlers are attached before Show, because Show raises Load and a missed Load
                // would leave every close cancelled.
                _mainForm.Load += OnMainFormLoad;
                _mainForm.FormClosing += OnMainFormClosing;
                _mainForm.FormClosed += OnMainFormClosed;
                _mainForm.Show();
                if (url != null)
                {
                    // Arguments only matter when a URL is configured, since the cookies are set
                    // before Navigate so the first page load can read them.
                    if (commandLineArgs.Length > 0)
                    {
                        var commmand = commandLineArgs[0];
                        if (commmand.StartsWith("skcmd:"))
                        {
                            // All arguments are joined, every "skcmd:" is removed and the result
                            // is URL-encoded, so ["skcmd:reset", "now"] becomes "reset+now".
                            _mainForm.SetCookie(SiteUrl, "Skcmd", System.Web.HttpUtility.UrlEncode(String.Join(" ", commandLineArgs).Replace("skcmd:", "")));
                        }
                        else
                        {
                            // Any other first argument is passed as a config to load, and the next
                            // navigation gets the "Password" hash.
                            _mainForm.SetCookie(SiteUrl, "LoadConfig", System.Web.HttpUtility.UrlEncode(commandLineArgs[0]));
                            _mainForm.NavHashForNextNavigate = "Password";
                        }

                    }
                    _mainForm.Navigate(url);
                }
                else
                    _mainForm.SetContent(GetDefaultContent());

                Application.Run(_mainForm);
            }
        }

		private static void OnMainFormLoad(object sender, EventArgs e)
		{
			_isFormLoaded = true;
		}

        private static void OnMainFormClosed(object sender, FormClosedEventArgs e)
        {
            GarmeVanUtilities.EnableSKSecurity();
        }

		/// <summary>
		/// A close goes ahead when forceClose is set, when there is no document, or when
		/// ConfirmClose returns null or false. It is cancelled before Load has fired or when the
		/// script returns true. Any exception, including a non-bool result failing the cast, lets
		/// the form close.
		/// </summary>
		private static void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			// allow external code to close the form directly
			if (_mainForm.forceClose)
				return;

			try
			{
				// A minimized window is restored first, so any prompt from ConfirmClose is
				// visible.
				if (_mainForm.WindowState == FormWindowState.Minimized)
					_mainForm.WindowState = FormWindowState.Normal;

				if (!_isFormLoaded)
				{
					e.Cancel = true;
					return;
				}

				var document = _mainForm.WebBrowserControl.Document;
				if (document == null)
					return;

				var result = document.InvokeScript("ConfirmClose");
				if (result != null)
					e.Cancel = (bool) result;
			}
			catch (Exception)
			{
				e.Cancel = false;
			}
		}

		private static Uri ToPathUrl(Uri url, IEnvironmentDescription env)
		{
			var path = env.ExpandPath(url.IsAbsoluteUri ? url.LocalPath : url.OriginalString);
			if (!System.IO.Path.IsPathRooted(path))
				path = System.IO.Path.Combine(env.AppDirectory, path);

			return new Uri("file://" + path.Replace('\\', '/'));
		}

		/// <summary>
		/// The fallback page's script reads window.external.System and window.external.Dialog, adds
		/// a button for each screen saver and can start and stop an app.
		/// </summary>
		private static string GetDefaultContent()
		{
			return @"<html>
	<head>
		<title>Test page</title>
		<script>
			var system = window.external.System;
			var environment = system.Environment;
			var fileSystem = system.FileSystem;

			var garmeVanPath = system.Environment.ExpandPath('$(ProgramFiles)\\GarmeVan');

			var dialog = window.external.Dialog;

			var screenSavers = system.ScreenSavers.All;
			var screenSaverActivators = system.ScreenSavers.AllActivators;
			//for (i = 0; i < screenSaverActivators.Count; ++i)
			//try
			//{
			//	alert(screenSaverActivators.item(i).DeviceName);
			//}
			//catch(e)
			//{
			//	alert('Error: ' + e);
			//}

			//var internetProxy = system.Network.InternetProxy;
			//alert(internetProxy.UseHttpForAll);
			//alert(internetProxy.IsEnabled);
			//alert(internetProxy.Http);

			//system.FileSystem.DownloadFile('http://wordpress.org/extend/plugins/about/readme.txt', '$(Temp)\\test.txt');
			//system.FileSystem.StartDocument('$(Temp)\\test.txt');

			var calc = null;

			function Config(id)
			{
				screenSavers.item(id).Run();
			}

			function OnLoad()
			{
				for (i = 0; i < screenSavers.Count; ++i)
					Savers.innerHTML += '<button onclick=\'Config(' + i + ');\'>' + screenSavers.item(i).Name + '</button><br />';
			}

			function StartClick()
			{
				calc = window.external.FileSystem.StartApp('$(System)\\calc.exe');
			}

			function StopClick()
			{
				if (calc != null)
					calc.Close();
				calc = null;
			}

		</script>
	</head>
	<body onload='OnLoad();'>
		<br />
		<div ID='Savers' />
		</div>
		<br />
		<button onclick='StartClick();'>Start calc</button>
		<button onclick='StopClick();'>Stop calc</button>
	</body>
</html>";
		}
    }
}
