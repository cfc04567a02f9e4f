/*
 * Reads the current user's WinINet proxy configuration from the registry into an
 * InternetProxySettings. LoadForSystem returns a default instance (disabled, no addresses) when
 * the key or the ProxyServer value is missing. Any exception is traced and swallowed, and whatever
 * was filled in so far is returned. The ProxyServer string is split on semicolons: a single entry
 * without '=' is shared by every protocol, otherwise each "scheme=" entry is parsed into its own
 * field.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;

namespace Dralevio.Longinus.ConfigEditor.Common {
    public class InternetProxySettings {
        /// <summary>
        /// Taken from the ProxyEnable value; true for any nonzero number.
        /// </summary>
        public bool IsEnabled;
        /// <summary>
        /// True only when a single shared address was found and parsed successfully.
        /// </summary>
        public bool UseHttpForAll;
        public NetAddress Http;
        public NetAddress Https;
        public NetAddress Ftp;
        public NetAddress Socks;

        public static InternetProxySettings LoadForSystem() {
            InternetProxySettings settings = new InternetProxySettings();

            try {
                using (RegistryKey rkSettings = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings", false)) {
                    if (rkSettings == null)
                        return settings;

                    String szSettings = (String)rkSettings.GetValue("ProxyServer", null);

                    if (String.IsNullOrEmpty(szSettings))
                        return settings;

                    settings.IsEnabled = ((Int32)rkSettings.GetValue("ProxyEnable", 0) != 0);

                    String[] TrimmedItems = szSettings.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    // For example "proxy:8080" takes this branch and fills Http, Https, Ftp and
                    // Socks with the same address, while "http=proxy:80;https=proxy:443" does not.
                    if (TrimmedItems.Length == 1 && !TrimmedItems[0].Contains('=')) {
                        settings.UseHttpForAll = NetAddress.TryParse(TrimmedItems[0], out settings.Http);
                        
                        if (settings.UseHttpForAll)
                            settings.Https = settings.Ftp = settings.Socks = settings.Http;

                        return settings;
                    }

                    // Prefix matching is exact, so an "https=..." entry never matches "http=". For
                    // "http=proxy:80", Substring(5) yields "proxy:80", and the length check skips
                    // an entry with nothing after '='.
                    String szValue = TrimmedItems.FirstOrDefault(p => p.StartsWith("http="));

                    if (szValue != null && szValue.Length > 5)
                        NetAddress.TryParse(szValue.Substring(5), out settings.Http);

                    szValue = TrimmedItems.FirstOrDefault(p => p.StartsWith("https="));

                    if (szValue != null && szValue.Length > 6)
                        NetAddress.TryParse(szValue.Substring(6), out settings.Https);

                    szValue = TrimmedItems.FirstOrDefault(p => p.StartsWith("ftp="));

                    if (szValue != null && szValue.Length > 4)
                        NetAddress.TryParse(szValue.Substring(4), out settings.Ftp);

                    szValue = TrimmedItems.FirstOrDefault(p => p.StartsWith("socks="));

                    if (szValue != null && szValue.Length > 6)
                        NetAddress.TryParse(szValue.Substring(6), out settings.Socks);
                }
            }
            catch (Exception exc) {
                Trace.TraceInformation(exc.ToString());
            }

            return settings;
        }
    }
}
