using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Dralevio.Client.Configuration.Common
{
    public class SystemRegistry
    {
        private static RegistryHive GetHive(string baseKeyName)
        {
            baseKeyName = baseKeyName.ToUpper(CultureInfo.InvariantCulture);
            switch (baseKeyName)
            {
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    return RegistryHive.CurrentUser;
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return RegistryHive.LocalMachine;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    return RegistryHive.ClassesRoot;
                case "HKEY_USERS":
                case "HKU":
                    return RegistryHive.Users;
                case "HKEY_PERFORMANCE_DATA":
                case "HKPD":
                    return RegistryHive.PerformanceData;
                case "HKEY_CURRENT_CONFIG":
                case "HKCC":
                    return RegistryHive.CurrentConfig;
                case "HKEY_DYN_DATA":
                case "HKDD":
                    return RegistryHive.DynData;
                default:
                    throw new ArgumentException("Invalid base key name: " + baseKeyName, "baseKeyName");
            }
        }

        private static RegistryKey GetBaseKey(string keyName, RegistryView view, out string subKeyName)
        {
            if (keyName == null)
                throw new ArgumentNullException("keyName");
            int index = keyName.IndexOf('\\');
            subKeyName = index != -1 && index != keyName.Length ? keyName.Substring(index + 1) : string.Empty;
            string baseKeyName = index != -1 ? keyName.Substring(0, index) : keyName;

            RegistryHive hive = GetHive(baseKeyName);

            return RegistryKey.OpenBaseKey(hive, view);
        }
        
        /// <summary>
        /// Opens a registry key associated with key name <c>keyName</c>
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="writable">True is write access is requested</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey OpenKey(string keyName, [In, Optional, DefaultParameterValue(false)] bool writable, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            string subKeyName;
            RegistryKey baseKey = GetBaseKey(keyName, view,out subKeyName);
            return baseKey.OpenSubKey(subKeyName, writable);
        }

        /// <summary>
        /// Opens registry hive subkey
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="writable">True is write access is requested</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey OpenHiveKey(RegistryHive baseHive, string hiveKeyName, [In, Optional, DefaultParameterValue(false)] bool writable, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey baseKey = RegistryKey.OpenBaseKey(baseHive, view);
            return baseKey.OpenSubKey(hiveKeyName, writable);
        }

        /// <summary>
        /// Creates or opens (if already exists) a registry key associated with key name <c>keyName</c>
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey CreateKey(string keyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            string subKeyName;
            RegistryKey baseKey = GetBaseKey(keyName, view, out subKeyName);
            return baseKey.CreateSubKey(subKeyName);
        }

        /// <summary>
        /// Creates or opens (if already exists) a registry hive subkey
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey CreateHiveKey(RegistryHive baseHive, string hiveKeyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey baseKey = RegistryKey.OpenBaseKey(baseHive, view);
            return baseKey.CreateSubKey(hiveKeyName);
        }

        /// <summary>
        /// Returns registry value associated with given key and value names
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="valueName">Registry value name</param>
        /// <param name="defaultValue">Default value to return if the value doesn't exist</param>        
        /// <param name="view">Registry view to use</param>
        public object ReadValue(string keyName, [In, Optional, DefaultParameterValue("")] string valueName, [In, Optional, DefaultParameterValue(null)] object defaultValue, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenKey(keyName, false, view);
            if (registryKey == null)
                return defaultValue;
            using (registryKey)
            {
                return registryKey.GetValue(valueName, defaultValue);
            }
        }

        /// <summary>
        /// Returns registry hive value associated with given key and value names
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="valueName">Registry value name</param>
        /// <param name="defaultValue">Default value to return if the value doesn't exist</param>
        /// <param name="view">Registry view to use</param>
        public object ReadHiveValue(RegistryHive baseHive, string hiveKeyName, [In, Optional, DefaultParameterValue("")] string valueName, [In, Optional, DefaultParameterValue(null)] object defaultValue, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenHiveKey(baseHive, hiveKeyName, false, view);
            if (registryKey == null)
                return defaultValue;
            using (registryKey)
            {
                return registryKey.GetValue(valueName, defaultValue);
            }
        }

        /// <summary>
        /// Returns names of the registry key values associated with given key name
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="view">Registry view to use</param>
        public IEnumerable GetValueNames(string keyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenKey(keyName, false, view);
            if (registryKey == null)
                return null;
            using (registryKey)
            {
                return registryKey.GetValueNames().ToArrayList();
            }
        }

        /// <summary>
        /// Returns names of the registry hive key values associated with given key name
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="view">Registry view to use</param>
        public IEnumerable GetHiveValueNames(RegistryHive baseHive, string hiveKeyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenHiveKey(baseHive, hiveKeyName, false, view);
            if (registryKey == null)
                return null;
            using (registryKey)
            {
                return registryKey.GetValueNames().ToArrayList();
            }
        }

        /// <summary>
        /// Returns names of the subkeys of registry key associated with given key name
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="view">Registry view to use</param>
        public IEnumerable GetSubKeyNames(string keyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {            
            RegistryKey registryKey = OpenKey(keyName, false, view);
            if (registryKey == null)
                return null;
            using (registryKey)
            {
                return registryKey.GetSubKeyNames().ToArrayList();
            }
        }

        /// <summary>
        /// Returns names of the subkeys of registry hive key associated with given key name
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="view">Registry view to use</param>
        public IEnumerable GetHiveSubKeyNames(RegistryHive baseHive, string hiveKeyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenHiveKey(baseHive, hiveKeyName, false, view);
            if (registryKey == null)
                return null;
            using (registryKey)
            {
                return registryKey.GetSubKeyNames().ToArrayList();
            }
        }

        /// <summary>
        /// Creates or opens (if already exists) subkey with a given <paramref name="subKeyName"/> in the registry key <paramref name="keyName"/>
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="subKeyName">Name of the subkey to create</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey CreateSubKey(string keyName, string subKeyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            using (RegistryKey registryKey = CreateKey(keyName, view))
                return registryKey.CreateSubKey(subKeyName);
        }

        /// <summary>
        /// Creates or opens (if already exists) subkey with a given <paramref name="subKeyName"/> in the registry hive key <paramref name="hiveKeyName"/>
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="subKeyName">Name of the subkey to create</param>
        /// <param name="view">Registry view to use</param>
        public RegistryKey CreateHiveSubKey(RegistryHive baseHive, string hiveKeyName, string subKeyName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            using (RegistryKey registryKey = CreateHiveKey(baseHive, hiveKeyName, view))
                return registryKey.CreateSubKey(subKeyName);
        }

        /// <summary>
        /// Writes value <paramref name="value"/> to the registry value <paramref name="valueName"/>
        /// located in the <paramref name="keyName"/> registry key. The type of the written value
        /// will be determined automatically.
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="valueName">Name of the registry value to set</param>
        /// <param name="value">Value to set</param>
        /// <param name="view">Registry view to use</param>
        public void WriteValue(string keyName, string valueName, object value, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            using (RegistryKey registryKey = CreateKey(keyName, view))
                registryKey.SetValue(valueName, value);
        }

        /// <summary>
        /// Writes value <paramref name="value"/> to the registry value <paramref name="valueName"/>.
        /// located in the <paramref name="baseHive"/> registry hive, <paramref name="hiveKeyName"/> registry key.
        /// The type of the written value will be determined automatically.
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="valueName">Name of the registry value to set</param>
        /// <param name="value">Value to set</param>
        /// <param name="view">Registry view to use</param>
        public void WriteHiveValue(RegistryHive baseHive, string hiveKeyName, string valueName, object value, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            using (RegistryKey registryKey = CreateHiveKey(baseHive, hiveKeyName, view))
                registryKey.SetValue(valueName, value);
        }

        /// <summary>
        /// Writes value <paramref name="value"/> to the registry value <paramref name="valueName"/>
        /// located in the <paramref name="keyName"/> registry key. The type of the written value
        /// will be determined automatically.
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="valueName">Name of the registry value to set</param>
        /// <param name="value">Value to set</param>
        /// <param name="valueType">Registry value type</param>
        /// <param name="view">Registry view to use</param>
        public void WriteTypedValue(string keyName, string valueName, object value, RegistryValueKind valueType, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            using (RegistryKey registryKey = CreateKey(keyName, view))
                registryKey.SetValue(valueName, value, valueType);
        }

        /// <summary>
        /// Deletes the <paramref name="valueName"/> registry value located in key named <paramref name="keyName"/>.
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="valueName">Name of the registry value to delete</param>        
        /// <param name="view">Registry view to use</param>
        public bool DeleteValue(string keyName, string valueName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenKey(keyName, true, view);
            if (registryKey == null)
                return false;
            using (registryKey)
            {
                try
                {
                    registryKey.DeleteValue(valueName, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the <paramref name="valueName"/> registry value located in key named <paramref name="keyName"/>.
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="valueName">Name of the registry value to delete</param>        
        /// <param name="view">Registry view to use</param>
        public bool DeleteHiveValue(RegistryHive baseHive, string hiveKeyName, string valueName, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenHiveKey(baseHive, hiveKeyName, true, view);
            if (registryKey == null)
                return false;
            using (registryKey)
            {
                try
                {
                    registryKey.DeleteValue(valueName, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the <paramref name="subKeyName"/> subkey from the registry key numbed <paramref name="keyName"/>.
        /// </summary>
        /// <param name="keyName">Registry key name, e.g. HKEY_CURRENT_USER\Software\Microsoft\Windows</param>
        /// <param name="subKeyName">Name of the subkey to delete</param>
        /// <param name="recursively">Warning: Recursive operation. If <c>True</c>, all subkeys of <paramref name="subKeyName"/> and all their subkeys will be recursively deleted.</param>
        /// <param name="view">Registry view to use</param>
        public bool DeleteSubKey(string keyName, string subKeyName, [In, Optional, DefaultParameterValue(true)] bool recursively, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenKey(keyName, true, view);
            if (registryKey == null)
                return false;
            using (registryKey)
            {
                try
                {
                    if (recursively)
                        registryKey.DeleteSubKeyTree(subKeyName, true);
                    else
                        registryKey.DeleteSubKey(subKeyName, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the <paramref name="subKeyName"/> subkey from the registry hive key named <paramref name="hiveKeyName"/>.
        /// </summary>
        /// <param name="baseHive">Registry hive</param>
        /// <param name="hiveKeyName">Name of the registry key withing the hive (e.g. Software\Microsoft\Windows)</param>
        /// <param name="subKeyName">Name of the subkey to delete</param>
        /// <param name="recursively">Warning: Recursive operation. If <c>True</c>, all subkeys of <paramref name="subKeyName"/> and all their subkeys will be recursively deleted.</param>
        /// <param name="view">Registry view to use</param>
        public bool DeleteHiveSubKey(RegistryHive baseHive, string hiveKeyName, string subKeyName, [In, Optional, DefaultParameterValue(true)] bool recursively, [In, Optional, DefaultParameterValue(RegistryView.Default)] RegistryView view)
        {
            RegistryKey registryKey = OpenHiveKey(baseHive, hiveKeyName, true, view);
            if (registryKey == null)
                return false;
            using (registryKey)
            {
                try
                {
                    if (recursively)
                        registryKey.DeleteSubKeyTree(subKeyName, true);
                    else
                        registryKey.DeleteSubKey(subKeyName, true);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }
    }
}
