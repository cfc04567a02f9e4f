namespace Dralevio.Longinus.ConfigEditor.GarmeVan
{
    using System;
    using System.Collections.Generic;
    using System.Security.Principal;
    using Dralevio.Client.Configuration.GarmeVan;
    using Microsoft.Win32;

    /// <summary>
    /// The kiosk's (GarmeVan's) registry key as the editor reads and writes it.
    /// </summary>
    public static class GarmeVanUtilities
    {
        private const string RootKeyName = @"HKEY_LOCAL_MACHINE\" + Utilities.SubKeyName;
        private const string ConfigMRUKeyName = Utilities.SubKeyName + @"\ConfigMRUList";

        public static int GetRootRegDWORD(string valueName, int defaultValue)
        {
            object value = Registry.GetValue(RootKeyName, valueName, null);
            return value is int ? (int)value : defaultValue;
        }

        /// <summary>
        /// True for a member of the administrators (root on Linux).
        /// </summary>
        public static bool CheckAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Tells the kiosk, through its key, to leave the desktop to the editor: 1 while the editor
        /// runs, 0 once it has closed.
        /// </summary>
        public static void DisableSKSecurity()
        {
            Registry.SetValue(RootKeyName, "SecurityDisabled", 1);
        }

        public static void EnableSKSecurity()
        {
            Registry.SetValue(RootKeyName, "SecurityDisabled", 0);
        }

        /// <summary>
        /// The configuration file used last; null when none is stored.
        /// </summary>
        public static string GetLastCfg()
        {
            var fileName = Registry.GetValue(RootKeyName, "LastCfg", null) as string;
            return string.IsNullOrEmpty(fileName) ? null : fileName;
        }

        public static void SetLastCfg(string fileName)
        {
            Registry.SetValue(RootKeyName, "LastCfg", fileName ?? "");
        }

        /// <summary>
        /// The recently used configuration files, most recent first (values "0", "1", ...).
        /// </summary>
        public static IEnumerable<string> GetConfigMRUList()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ConfigMRUKeyName))
            {
                if (key == null)
                    return null;
                var list = new List<string>();
                for (object value; (value = key.GetValue(list.Count.ToString())) != null; )
                    list.Add((string)value);
                return list;
            }
        }

        public static void SetConfigMRUList(IList<string> fileNames)
        {
            Registry.LocalMachine.DeleteSubKeyTree(ConfigMRUKeyName, false);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ConfigMRUKeyName))
            {
                for (int i = 0; i < fileNames.Count; i++)
                    key.SetValue(i.ToString(), fileNames[i]);
            }
        }
    }
}
