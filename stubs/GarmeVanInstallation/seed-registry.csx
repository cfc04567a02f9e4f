// Registry seed of the sample kiosk installation: writes what the kiosk program's setup would,
// HKLM\SOFTWARE\DRALEVIO\GarmeVan\InstallDir (this folder) and, unless set already, HotKeyFile
// (the sample hot-key file), LocaleID (the kiosk's language, English) and the regional settings
// of HKCU\Control Panel\International that the configuration site's currency defaults read.
// Mono's file registry; HKLM needs root.
// Run from the repository root: csharp stubs/GarmeVanInstallation/seed-registry.csx
using System.IO;
using Microsoft.Win32;
var installDir = Path.GetFullPath("stubs/GarmeVanInstallation") + Path.DirectorySeparatorChar;
var keyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\DRALEVIO\GarmeVan";
Registry.SetValue(keyName, "InstallDir", installDir);
if (Registry.GetValue(keyName, "HotKeyFile", null) == null)
    Registry.SetValue(keyName, "HotKeyFile", installDir + "HotKeys.xml");
if (Registry.GetValue(keyName, "LocaleID", null) == null)
    Registry.SetValue(keyName, "LocaleID", "1033");
var international = @"HKEY_CURRENT_USER\Control Panel\International";
foreach (var value in new[] { "LocaleName=en-US", "Locale=00000409", "sCurrency=$", "iCurrency=0", "iDigits=2", "sDecimal=.", "sMonThousandSep=,", "sMonDecimalSep=.", "sMonGrouping=3;0" })
{
    var pair = value.Split(new[] { '=' }, 2);
    if (Registry.GetValue(international, pair[0], null) == null)
        Registry.SetValue(international, pair[0], pair[1]);
}
