using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;

namespace Dralevio.Common.Tools
{
    /// <summary>
    /// COM classes as the registry (HKEY_CLASSES_ROOT\CLSID) lists them.
    /// </summary>
    public static class Ole32Helper
    {
        /// <summary>
        /// The classes that name the component category under "Implemented Categories".
        /// </summary>
        public static IEnumerable<Guid> GetClassIdsByCategory(Guid ak_CategoryId)
        {
            List<Guid> lk_ClassIds = new List<Guid>();
            using (RegistryKey lk_Classes = Registry.ClassesRoot.OpenSubKey("CLSID"))
            {
                if (lk_Classes == null)
                    return lk_ClassIds;
                string ls_Category = ak_CategoryId.ToString("B");
                foreach (string ls_ClassId in lk_Classes.GetSubKeyNames())
                {
                    Guid lk_ClassId;
                    if (!Guid.TryParse(ls_ClassId, out lk_ClassId))
                        continue;
                    using (RegistryKey lk_Categories = lk_Classes.OpenSubKey(ls_ClassId + @"\Implemented Categories"))
                    {
                        if (lk_Categories != null && Array.Exists(lk_Categories.GetSubKeyNames(), ls_Name => string.Equals(ls_Name, ls_Category, StringComparison.OrdinalIgnoreCase)))
                            lk_ClassIds.Add(lk_ClassId);
                    }
                }
            }
            return lk_ClassIds;
        }

        /// <summary>
        /// The type to create for a class id. A managed COM server (registered with its "Class" and
        /// "CodeBase" or "Assembly" under InprocServer32) is its managed type, as the runtime loads
        /// it for COM; any other class is a COM type on Windows, and is not there elsewhere (null),
        /// since Mono cannot create COM objects.
        /// </summary>
        public static Type GetTypeFromCLSID(Guid ak_ClassId)
        {
            using (RegistryKey lk_Server = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + ak_ClassId.ToString("B").ToUpperInvariant() + @"\InprocServer32"))
            {
                string ls_Class = lk_Server == null ? null : lk_Server.GetValue("Class") as string;
                if (ls_Class != null)
                {
                    string ls_CodeBase = lk_Server.GetValue("CodeBase") as string;
                    Assembly lk_Assembly = ls_CodeBase != null ? Assembly.LoadFrom(new Uri(ls_CodeBase).LocalPath) : Assembly.Load((string)lk_Server.GetValue("Assembly"));
                    return lk_Assembly.GetType(ls_Class, true);
                }
            }
            return Environment.OSVersion.Platform == PlatformID.Win32NT ? Type.GetTypeFromCLSID(ak_ClassId, false) : null;
        }
    }
}
