// Registry seed of the sample kiosk installation: writes what the kiosk program's setup would,
// HKLM\SOFTWARE\DRALEVIO\GarmeVan\InstallDir (this folder) and, unless one is set already,
// HotKeyFile (the sample hot-key file). Mono's file registry; HKLM needs root.
// Run from the repository root: csharp stubs/GarmeVanInstallation/seed-registry.csx
using System.IO;
using Microsoft.Win32;
var installDir = Path.GetFullPath("stubs/GarmeVanInstallation") + Path.DirectorySeparatorChar;
var keyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan";
Registry.SetValue(keyName, "InstallDir", installDir);
if (Registry.GetValue(keyName, "HotKeyFile", null) == null)
    Registry.SetValue(keyName, "HotKeyFile", installDir + "HotKeys.xml");
