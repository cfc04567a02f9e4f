using System;
using System.Windows;

namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// The program's start: the bootstrapper reads "configcatalog.xaml" from the working directory
    /// (the program's folder), makes the shell the main window and initialises the module; the
    /// views shut the application down with exit code 0.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static int Main()
        {
            var app = new App();
            new Bootstrapper().Run();
            return app.Run(app.MainWindow);
        }
    }
}
