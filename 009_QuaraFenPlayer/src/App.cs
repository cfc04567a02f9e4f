using System;
using System.Diagnostics;
using System.IO;
using Dralevio.Longinus.Server.Components.QuaraFen;
using Unity;
using QuaraFen.Player.Contracts.Desktop;
using QuaraFen.Player.Services;
using QuaraFen.Shared;

namespace QuaraFen.Player
{
    /// <summary>
    /// The player's start. Screen-saver switches: "/s" runs as the screen saver, "/p" as its
    /// preview, "/c" opens the screen-saver configuration program instead; "/activeXHandle:" means
    /// the ActiveX control (007) started it ("/port:" and "/id:" are read by the remote control).
    /// The exit code is the one the player shuts down with (1 asks the watchdog for a restart).
    /// </summary>
    public class App : System.Windows.Application
    {
        [STAThread]
        public static int Main()
        {
            // The catalog and the playables are read from the current directory, which neither the
            // ActiveX control's watchdog rule nor a screen-saver start sets.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var arguments = CommandLine.Arguments;
            if (arguments.ContainsKey("c"))
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuaraFen.ScreensaverConfig.exe"));
                return 0;
            }

            var app = new App();
            var bootstrapper = new Bootstrapper();
            bootstrapper.Run();

            var application = bootstrapper.Container.Resolve<IApplication>();
            application.IsScreensaver = ApplicationStartHelper.IsScreensaverMode = arguments.ContainsKey("s");
            application.IsPreview = ApplicationStartHelper.IsPreviewMode = arguments.ContainsKey("p");
            application.IsActiveX = arguments.ContainsKey("activexhandle");
            application.ActiveContentArea = application.IsScreensaver ? ContentArea.ScreensaverMainDisplay : ContentArea.MainDisplay;

            bootstrapper.Shell.Content = bootstrapper.MainRegion.GetView(null);
            return app.Run(bootstrapper.Shell);
        }
    }
}
