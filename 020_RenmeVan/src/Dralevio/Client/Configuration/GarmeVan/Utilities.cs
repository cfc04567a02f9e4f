using System;
using System.IO;
using Dralevio.Common;
using Microsoft.Win32;

namespace Dralevio.Client.Configuration.GarmeVan
{
    /// <summary>
    /// The kiosk installation (GarmeVan) as its registry key describes it.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The kiosk's registry key under HKEY_LOCAL_MACHINE.
        /// </summary>
        public const string SubKeyName = @"SOFTWARE\DRALEVIO\GarmeVan";

        /// <summary>
        /// The kiosk's folder: InstallDir of its key, else $(ProgramFiles)\GarmeVan. Sets the
        /// environment variable GarmeVanDir to it, unless set, so that paths with $(GarmeVanDir)
        /// expand.
        /// </summary>
        public static string EnsureGarmeVanDir(IEnvironmentDescription environment)
        {
            string dir = Environment.GetEnvironmentVariable("GarmeVanDir");
            if (string.IsNullOrEmpty(dir))
            {
                dir = GetRootRegString("InstallDir", null) ?? environment.ExpandPath(@"$(ProgramFiles)\GarmeVan");
                dir = dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\');
                Environment.SetEnvironmentVariable("GarmeVanDir", dir);
            }
            return dir;
        }

        /// <summary>
        /// A value of a subkey of the kiosk's key as text; the default when it is not there.
        /// </summary>
        public static string GetRegString(string subKey, string valueName, string defaultValue)
        {
            object value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\" + SubKeyName + (string.IsNullOrEmpty(subKey) ? "" : @"\" + subKey), valueName, null);
            return value != null ? Convert.ToString(value) : defaultValue;
        }

        /// <summary>
        /// A value of the kiosk's key as text; the default when it is not there.
        /// </summary>
        public static string GetRootRegString(string valueName, string defaultValue)
        {
            return GetRegString(null, valueName, defaultValue);
        }
    }
}
