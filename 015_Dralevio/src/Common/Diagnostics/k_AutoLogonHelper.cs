/*
 * Reads and changes the Windows automatic logon settings, which are kept as string values under
 * the Winlogon key in HKEY_LOCAL_MACHINE. Enable and Disable only switch AutoAdminLogon.
 * WriteCredential and DeleteCredential handle the domain and user name values, and they pass the
 * password to k_LsaHelper.SetValue under the name DefaultPassword instead of leaving it in the
 * registry. ReadUserData reads back the domain and user, and TestLogon checks a credential set
 * with LogonUser. Each method opens and disposes the key itself, so the members share no state and
 * may be called in any order.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Diagnostics
{
    public static class k_AutoLogonHelper
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE; every member opens this same key.
        /// </summary>
        private const string AutoLogonKeyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";

        public static bool IsEnabled
        {
            get
            {
                // Opened read-only. A missing key means auto logon is off rather than an error.
                RegistryKey winLogonKey = Registry.LocalMachine.OpenSubKey(AutoLogonKeyName);
                if (winLogonKey == null)
                {
                    return false;
                }

                bool isEnabled;
                using (winLogonKey)
                {
                    // The value is read as a string, so only the exact text "1" counts as enabled.
                    // A missing value, or one stored as a number, gives null and therefore false.
                    var value = winLogonKey.GetValue("AutoAdminLogon") as string;
                    isEnabled = value == "1";
                }

                return isEnabled;
            }
        }

        public static void DeleteCredential()
        {
            // Opened writable because values are deleted. Even when the key is absent,
            // DefaultPassword is still passed to k_LsaHelper with null.
            RegistryKey winLogonKey = Registry.LocalMachine.OpenSubKey(AutoLogonKeyName, true);
            if (winLogonKey == null)
            {
                k_LsaHelper.SetValue("DefaultPassword", null);
                return;
            }

            string[] valueNames;
            using (winLogonKey)
            {
                // Names are checked first because RegistryKey.DeleteValue(string) throws when the
                // value does not exist.
                valueNames = winLogonKey.GetValueNames();
                if (valueNames.Contains("DefaultDomainName"))
                {
                    winLogonKey.DeleteValue("DefaultDomainName");
                }

                if (valueNames.Contains("DefaultUserName"))
                {
                    winLogonKey.DeleteValue("DefaultUserName");
                }

                if (valueNames.Contains("DefaultPassword"))
                {
                    winLogonKey.DeleteValue("DefaultPassword");
                }
            }

            k_LsaHelper.SetValue("DefaultPassword", null);
        }

        public static void Disable()
        {
            RegistryKey winLogonKey = Registry.LocalMachine.OpenSubKey(AutoLogonKeyName, true);
            if (winLogonKey == null)
            {
                return;
            }

            using (winLogonKey)
            {
                // Only AutoAdminLogon is reset; the stored domain, user name and password stay
                // until DeleteCredential runs.
                winLogonKey.SetValue("AutoAdminLogon", "0");
            }
        }

        public static void Enable()
        {
            // CreateSubKey opens the key writable and creates it if absent, so null means it could
            // not be opened for writing.
            RegistryKey winLogonKey = Registry.LocalMachine.CreateSubKey(AutoLogonKeyName);
            if (winLogonKey == null)
            {
                throw new InvalidOperationException(@"Unable to write to " + AutoLogonKeyName);
            }
            string[] valueNames;
            using (winLogonKey)
            {
                winLogonKey.SetValue("AutoAdminLogon", "1");
                valueNames = winLogonKey.GetValueNames();
                // Removing AutoLogonCount leaves no earlier count value behind once auto logon is
                // switched on.
                if (valueNames.Contains("AutoLogonCount"))
                {
                    winLogonKey.DeleteValue("AutoLogonCount");
                }

                winLogonKey.SetValue("DontDisplayLastUserName", "0");
            }
        }

        public static void WriteCredential(string domain, string userName, string password)
        {
            RegistryKey winLogonKey = Registry.LocalMachine.CreateSubKey(AutoLogonKeyName);
            if (winLogonKey == null)
            {
                throw new InvalidOperationException(@"Unable to write to " + AutoLogonKeyName);
            }
            string[] valueNames;
            using (winLogonKey)
            {
                // Snapshot of the value names, taken before any write. It is used only to decide
                // which old values to delete.
                valueNames = winLogonKey.GetValueNames();
                if (!string.IsNullOrEmpty(domain))
                {
                    winLogonKey.SetValue("DefaultDomainName", domain);
                }
                else
                {
                    // clean up if it exists pointlessly
                    if (valueNames.Contains("DefaultDomainName"))
                    {
                        winLogonKey.DeleteValue("DefaultDomainName");
                    }
                }

                winLogonKey.SetValue("DefaultUserName", userName);

                // override previous values if in use and not written
                if (valueNames.Contains("DefaultPassword"))
                {
                    winLogonKey.DeleteValue("DefaultPassword");
                }
            }

            // The password goes to k_LsaHelper under the same name DefaultPassword, after the
            // plain registry value of that name was removed above.
            k_LsaHelper.SetValue("DefaultPassword", password);
        }

        public static void ReadUserData(out string domain, out string userName)
        {
            domain = null;
            userName = null;

            RegistryKey winLogonKey = Registry.LocalMachine.OpenSubKey(AutoLogonKeyName, true);
            if (winLogonKey == null)
            {
                return;
            }

            using (winLogonKey)
            {
                domain = winLogonKey.GetValue("DefaultDomainName") as string;
                userName = winLogonKey.GetValue("DefaultUserName") as string;
            }
        }

        public static bool TestLogon(string domain, string userName, string password)
        {
            IntPtr token;
            // Logs on with type 2 and provider 0. On success the token is closed at once, since
            // only the outcome is needed.
            if (AdvApi32Lib.LogonUser(userName, domain, password, 2, 0, out token))
            {
                Kernel32Lib.CloseHandle(token);
                return true;
            }

            // Only error code 1326 makes the test return false. Any other failure code still
            // returns true.
            var error = Kernel32Lib.GetLastError();
            return error != 1326;
        }
    }
}
