/*
 * Boots the Unity-based composite application: modules come from a XAML catalog file opened
 * relative to the working directory, and the shell becomes the main window.
 */
using System.IO;
using System.Windows;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.UnityExtensions;

namespace QuaraFen.ScreensaverConfig
{
    public class Bootstrapper : UnityBootstrapper
    {
        protected override IModuleCatalog GetModuleCatalog()
        {
            ModuleCatalog catalog;
            using (System.IO.FileStream stream = System.IO.File.OpenRead("configcatalog.xaml"))
            {
                catalog = ModuleCatalog.CreateFromXaml(stream);
            }
            return catalog;
        }

        protected override DependencyObject CreateShell()
        {
            var shell = new Shell();

            // The views pass MainWindow as the wait dialog's owner, so it must point at the shell.
            Application.Current.MainWindow = shell;
            return shell;
        }
    }
}
