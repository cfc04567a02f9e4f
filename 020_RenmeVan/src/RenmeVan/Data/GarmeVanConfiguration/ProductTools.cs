/*
 * Supplies option lists for configuration drop-downs, fixed names and paths for the application,
 * its plug-ins, files and registry keys, a way to work out enabled features from a configuration
 * XML document, and a browser zone record that is saved as JSON. Each list item pairs a display
 * Key with a stored Value. Most list getters build a new list on every read, so StringTable labels
 * are looked up at that moment; ISOCurrencyCode builds its list once and caches it.
 * MakeConfiguredFeatures binds the "s" prefix to the configuration namespace, runs the XPath
 * constants against the document and adds one flag for each path that matches. BrowserZoneData
 * sets defaults in its constructor, and its Newtonsoft.Json attributes then decide which of those
 * values are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Microsoft.Win32;

using System.Runtime.InteropServices;
using Newtonsoft.Json;
using RenmeVan.Helper;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Static holder of Key/Value option sets for drop-down controls, where Key is the text shown
    /// and Value is what gets stored. The three lists kept in static fields are built once when the
    /// type is first used. The list properties build a new list each time they are read.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Key is the digit as text and Value is the same number, so the choices run from 0 to 2
        /// with no gaps.
        /// </summary>
        public static IEnumerable<DropDownIntItem> DecimalPlaces = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key= "0",
                                Value=0 
                            },
                             new DropDownIntItem
                            { 
                                Key= "1",
                                Value=1 
                            },
                             new DropDownIntItem
                            { 
                                Key= "2",
                                Value=2 
                            }
                        };

        /// <summary>
        /// Choices are 0 to 3, with each Key being the Value written as text.
        /// </summary>
        public static IEnumerable<DropDownIntItem> Placement = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key= "0",
                                Value=0 
                            },
                             new DropDownIntItem
                            { 
                                Key= "1",
                                Value=1 
                            },
                             new DropDownIntItem
                            { 
                                Key= "2",
                                Value=2 
                            },
                             new DropDownIntItem
                            { 
                                Key= "3",
                                Value=3 
                            }
                        };

        /// <summary>
        /// Each choice uses the same text for Key and Value. The last choice stores the three
        /// letters "TAB", not a tab character, so any code that reads this value gets the word and
        /// not the whitespace.
        /// </summary>
        public static IEnumerable<DropDownStringItem> SeparatorSign = new List<DropDownStringItem>()
                        {
                            new DropDownStringItem
                            { 
                                Key= " ",
                                Value=" " 
                            },
                             new DropDownStringItem
                            { 
                                Key= ";",
                                Value=";" 
                            },
                             new DropDownStringItem
                            { 
                                Key= ",",
                                Value="," 
                            },
                             new DropDownStringItem
                            { 
                                Key= ":",
                                Value=":" 
                            },
                            new DropDownStringItem
                            { 
                                Key= "TAB",
                                Value="TAB" 
                            }
                        };

        /// <summary>
        /// Overwritten on every read of LogLevel and then returned at once. It keeps only the list
        /// that was built last.
        /// </summary>
        private static IEnumerable<DropDownIntItem> _logLevel;
        /// <summary>
        /// Values go up in steps of 10 from 0 to 50. Each label is a localized word with the number
        /// added in brackets. For example, the entry with Value 20 shows the text for id 11407
        /// followed by " (20)".
        /// </summary>
        public static IEnumerable<DropDownIntItem> LogLevel
        {
            get
            {
                // The list is built again on every read, so the labels follow whatever text
                // StringTable returns at that moment, and each caller gets its own new list.
                _logLevel = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key= StringTable.Instance.Load(11405) + " (0)",
                                Value=0 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(11406) + " (10)",
                                Value=10 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(11407) + " (20)",
                                Value=20 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(11408) + " (30)",
                                Value=30 
                            },
                              new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(11409) + " (40)",
                                Value=40 
                            },
                              new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(11410) + " (50)",
                                Value=50 
                            }
                        };
                return _logLevel;
            }
        }

        /// <summary>
        /// Overwritten and returned on each read of CharSet, the same way as the other rebuilt
        /// lists.
        /// </summary>
        private static IEnumerable<DropDownIntItem> _charSet;
        /// <summary>
        /// Each Value is the numeric code page for the encoding named in its Key; for example,
        /// "Unicode (UTF-8)" stores 65001. ISO-8859-8 does not appear, so the Values jump from
        /// 28597 to 28599.
        /// </summary>
        public static IEnumerable<DropDownIntItem> CharSet
        {
            get
            {
                _charSet = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key= "Unicode (UTF-7)",
                                Value=65000 
                            },
                             new DropDownIntItem
                            { 
                                Key="Unicode (UTF-8)",
                                Value=65001 
                            },
                             new DropDownIntItem
                            { 
                                Key="Western European (ISO-8859-1)",
                                Value=28591 
                            },
                             new DropDownIntItem
                            { 
                                Key="Central European (ISO-8859-2)",
                                Value=28592 
                            },
                              new DropDownIntItem
                            { 
                                Key="Latin 3 (ISO-8859-3)",
                                Value=28593 
                            },
                              new DropDownIntItem
                            { 
                                Key="Baltic (ISO-8859-4)",
                                Value=28594 
                            },
                              new DropDownIntItem
                            { 
                                Key="Cyrillic (ISO-8859-5)",
                                Value=28595 
                            },
                              new DropDownIntItem
                            { 
                                Key="Arabic (ISO-8859-6)",
                                Value=28596 
                            },
                              new DropDownIntItem
                            { 
                                Key="Greek (ISO-8859-7)",
                                Value=28597 
                            },
                              new DropDownIntItem
                            { 
                                Key="Turkish (ISO-8859-9)",
                                Value=28599 
                            },
                              new DropDownIntItem
                            { 
                                Key="Latin 9 (ISO-8859-15)",
                                Value=28605 
                            }
                        };
                return _charSet;
            }
        }

        /// <summary>
        /// Declared as a List, not an IEnumerable. Each read of PrintingBehaviour replaces it with
        /// a new list.
        /// </summary>
        private static List<DropDownIntItem> _printingBehaviour;
        /// <summary>
        /// Display order and stored values do not match: the entries appear in the order 2, 1, 3,
        /// 0. Code that selects by position and code that selects by Value therefore pick different
        /// items.
        /// </summary>
        public static IEnumerable<DropDownIntItem> PrintingBehaviour
        {
            get
            {
                _printingBehaviour = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                // Only the Keys are localized through StringTable. The stored
                                // Values stay fixed no matter the language.
                                Key = StringTable.Instance.Load(12800),
                                Value=2 
                            },
                             new DropDownIntItem
                            { 
                                Key = StringTable.Instance.Load(12801),
                                Value=1 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(12802),
                                Value=3 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance.Load(12803),
                                Value=0 
                            }
                        };
                return _printingBehaviour;
            }
        }

        /// <summary>
        /// Replaced with a new list each time PaymentDeviceType is read.
        /// </summary>
        private static IEnumerable<DropDownStringItem> _paymentDeviceType;
        /// <summary>
        /// Stores device-type names as plain strings. The first choice stores an empty string, so
        /// choosing it saves no device type.
        /// </summary>
        public static IEnumerable<DropDownStringItem> PaymentDeviceType
        {
            get
            { 
                _paymentDeviceType = new List<DropDownStringItem>()
                        {
                            new DropDownStringItem
                            { 
                                // Labels come from consecutive StringTable ids 21016 to 21022, one
                                // for each stored device-type string in list order.
                                Key = StringTable.Instance.Load(21016),
                                Value="" 
                            },
                             new DropDownStringItem
                            { 
                                Key = StringTable.Instance.Load(21017),
                                Value="BillAcceptor" 
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance.Load(21018),
                                Value="CoinAcceptor" 
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance.Load(21019),
                                Value="CreditCard" 
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance.Load(21020),
                                Value="Interface"
                            },
                            new DropDownStringItem
                            { 
                                Key=StringTable.Instance.Load(21021),
                                Value="Others"
                            },
                            new DropDownStringItem
                            { 
                                Key=StringTable.Instance.Load(21022),
                                Value="SmartCard"
                            }
                        };
                return _paymentDeviceType;
            } 
        }

        /// <summary>
        /// Replaced with a new list each time PaymentModeType is read.
        /// </summary>
        private static IEnumerable<DropDownIntItem> _paymentModeType;
        /// <summary>
        /// Labels are read through the StringTable indexer rather than Load. The ids are not in
        /// Value order: Value 1 uses 21116 and Value 2 uses 21115.
        /// </summary>
        public static IEnumerable<DropDownIntItem> PaymentModeType
        {
            get
            {
                _paymentModeType = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key = StringTable.Instance[21114],
                                Value=0 
                            },
                             new DropDownIntItem
                            { 
                                Key = StringTable.Instance[21116],
                                Value=1 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance[21115],
                                Value=2 
                            },
                             new DropDownIntItem
                            { 
                                Key=StringTable.Instance[21120],
                                Value=3
                            }
                        };
                return _paymentModeType;
            } 
        }

        /// <summary>
        /// Replaced with a new list each time CurrencySymbol is read.
        /// </summary>
        private static IEnumerable<DropDownStringItem> _currencySymbol;
        /// <summary>
        /// Apart from the first entry, Key and Value are the same localized string, so the stored
        /// value is the symbol text in the current language, not a code. Id 21432 is not used.
        /// </summary>
        public static IEnumerable<DropDownStringItem> CurrencySymbol
        {
            get
            {
                _currencySymbol = new List<DropDownStringItem>()
                        {
                            new DropDownStringItem
                            { 
                                // The first choice is a single space, not an empty string, and it
                                // is stored as that space.
                                Key= " ",
                                Value=" " 
                            },
                             new DropDownStringItem
                            { 
                                Key = StringTable.Instance[21428],
                                Value=StringTable.Instance[21428] 
                            },
                             new DropDownStringItem
                            { 
                                Key = StringTable.Instance[21429],
                                Value=StringTable.Instance[21429]
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance[21430],
                                Value=StringTable.Instance[21430]
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance[21431],
                                Value=StringTable.Instance[21431]
                            },
                             new DropDownStringItem
                            { 
                                Key=StringTable.Instance[21433],
                                Value=StringTable.Instance[21433]
                            },
                              new DropDownStringItem
                            { 
                                Key=StringTable.Instance[21434],
                                Value=StringTable.Instance[21434]
                            },
                              new DropDownStringItem
                            { 
                                Key=StringTable.Instance[21435],
                                Value=StringTable.Instance[21435]
                            }
                        };
                return _currencySymbol;
            } 
        }

        /// <summary>
        /// Cache for ISOCurrencyCode. It stays null until the first read, and setting it to null
        /// makes the next read build the list again.
        /// </summary>
        private static List<DropDownStringItem> icc;
        /// <summary>
        /// Lists the distinct ISO currency codes of every culture the runtime knows, sorted, with
        /// an empty choice first. Unlike the other lists, it is built only once.
        /// </summary>
        public static IEnumerable<DropDownStringItem> ISOCurrencyCode
        {
            get
            {
                // This check is what caches the list: the culture scan below runs only while the
                // field is null.
                if (icc == null)
                {
                    icc = new List<DropDownStringItem>();
                    // AllCultures also returns neutral cultures, which have no region, so some
                    // entries in this array cannot produce a RegionInfo.
                    System.Globalization.CultureInfo[] CInfoList =
                        System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures);
                    for (int i = 0; i < CInfoList.Length; i++)
                    {
                        try
                        {
                            // Building a RegionInfo from the LCID of a neutral or invariant
                            // culture throws. The empty catch skips that culture, so one bad entry
                            // does not stop the scan.
                            System.Globalization.RegionInfo R = new System.Globalization.RegionInfo(CInfoList[i].LCID);
                            string value = R.ISOCurrencySymbol;
                            DropDownStringItem item = new DropDownStringItem
                            {
                                Key = value,
                                Value = value
                            };
                            // Many regions share a currency, for example the many cultures that
                            // use EUR. An item is added only when DropDownStringItemComparer finds
                            // no equal item already in the list, so each code appears once.
                            if (!icc.Contains(item, new DropDownStringItemComparer()))
                            {
                                icc.Add(item);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Sorts with the default ordering of DropDownStringItem, before the blank
                    // entry is added.
                    icc.Sort();
                    // The blank choice is added after sorting, so it always stays at index 0 and
                    // is not moved into the sorted order.
                    icc.Insert(0, new DropDownStringItem { Key = "", Value = "" });
                }
                return icc;
            }
            // The cast means only a List<DropDownStringItem> can be assigned; any other
            // IEnumerable throws InvalidCastException. Assigning null makes the next get scan the
            // cultures again.
            set { icc = (List<DropDownStringItem>)value; }
        }

        /// <summary>
        /// Replaced with a new list each time TimeFormat is read.
        /// </summary>
        private static IEnumerable<DropDownIntItem> _timeFormat;
        /// <summary>
        /// Offers three ways to show the same length of time. Value 0 shows it as a clock reading,
        /// and Values 1 and 2 show it as "60" followed by localized unit words.
        /// </summary>
        public static IEnumerable<DropDownIntItem> TimeFormat
        {
            get
            {
                _timeFormat = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                // The clock-style sample "01:00:00" is fixed text and is not
                                // localized.
                                Key= "01:00:00",
                                Value=0 
                            },
                             new DropDownIntItem
                            { 
                                Key="60 " + StringTable.Instance[21469],
                                Value=1 
                            },
                             new DropDownIntItem
                            { 
                                Key="60 " + StringTable.Instance[21468] + " 00 " + StringTable.Instance[21470],
                                Value=2 
                            }
                        };
                return _timeFormat;
            } 
        }


        /// <summary>
        /// Replaced with a new list each time ZoomRates is read.
        /// </summary>
        private static IEnumerable<DropDownIntItem> _zoomRates;
        /// <summary>
        /// Runs from the largest zoom to the smallest. Each Value is the percentage shown in its
        /// Key, so "125%" stores 125.
        /// </summary>
        public static IEnumerable<DropDownIntItem> ZoomRates
        {
            get
            {
                _zoomRates = new List<DropDownIntItem>()
                        {
                            new DropDownIntItem
                            { 
                                Key="400%",
                                Value=400 
                            },
                             new DropDownIntItem
                            { 
                                Key="200%",
                                Value=200 
                            },
                             new DropDownIntItem
                            { 
                                Key="150%",
                                Value=150
                            },
                             new DropDownIntItem
                            { 
                                Key="125%",
                                Value=125
                            },
                             new DropDownIntItem
                            { 
                                Key="100%",
                                Value=100
                            },
                              new DropDownIntItem
                            { 
                                Key="75%",
                                Value=75
                            },
                              new DropDownIntItem
                            { 
                                Key="50%",
                                Value=50
                            }
                        };
                return _zoomRates;
            } 
        }
    }

    /// <summary>
    /// Holds constant names used to find the application's files, registry keys and plug-ins, and
    /// works out the features turned on by a configuration document.
    /// </summary>
    public static class GarmeVanTools
    {
        public const string ApplicationName = "GarmeVan";

        #region GarmeVan plug-in names

        /// <summary>
        /// These plug-in names are also written as literals inside the SiteCam, SiteCash, SiteCoach
        /// and SitePhone XPath constants below, so changing one of them means changing the matching
        /// path as well.
        /// </summary>
        public const string ContentFilterPluginName = "SiteCoach";

        public const string PaymentPluginName = "SiteCash";

        public const string TelephonyPluginName = "SitePhone";

        public const string WatchdogPluginName = "SiteDog";

        public const string WebcamPluginName = "SiteCam";

        #endregion

        /// <summary>
        /// This is the name of the environment variable that DefConfigDirectory refers to as
        /// %GarmeVanPath%.
        /// </summary>
        public const string ProductDirVariableName = "GarmeVanPath";

        /// <summary>
        /// Written with a %ProgramFiles% placeholder, so it only becomes a real path after
        /// environment variables are expanded.
        /// </summary>
        public const string DefProductDirectory = @"%ProgramFiles%\GarmeVan";

        public const string AppFileName = "GarmeVan.exe";

        public const string ConfigName = "GarmeVan";

        /// <summary>
        /// Works out to "GarmeVan.SetConfig" because it is built from ConfigName.
        /// </summary>
        public const string ConfigSetMethodName = ConfigName + ".SetConfig";

        /// <summary>
        /// Depends on the product-directory variable named by ProductDirVariableName, so that
        /// variable must be defined before this path can be expanded.
        /// </summary>
        public const string DefConfigDirectory = @"%GarmeVanPath%\Config";

        /// <summary>
        /// Works out to "GarmeVan.skcfg".
        /// </summary>
        public const string DefConfigFileName = ConfigName + ".skcfg";

        /// <summary>
        /// A path under HKEY_LOCAL_MACHINE, without the hive name in front.
        /// </summary>
        public const string SubKeyName = @"SOFTWARE\DRALEVIO\GarmeVan";

        /// <summary>
        /// The same key as SubKeyName with "HKEY_LOCAL_MACHINE\" added in front, the form needed by
        /// APIs that take a full key name.
        /// </summary>
        public const string RegKeyName = @"HKEY_LOCAL_MACHINE\" + SubKeyName;

        /// <summary>
        /// A child key, under the product key, that is named ConfigMRUList.
        /// </summary>
        public const string ConfigMRURegKeyName = RegKeyName + @"\ConfigMRUList";

        /// <summary>
        /// LogSubKeyName is the Log subkey without the hive, and LogRegKeyName below is the same
        /// path with the hive name in front.
        /// </summary>
        public const string LogSubKeyName = SubKeyName + @"\Log";

        public const string LogRegKeyName = @"HKEY_LOCAL_MACHINE\" + LogSubKeyName;

        /// <summary>
        /// Every XPath here uses the "s" prefix. It only resolves when an XmlNamespaceManager binds
        /// "s", as MakeConfiguredFeatures does. XPath compares strings exactly, so a value such as
        /// "True" does not match 'true'.
        /// </summary>
        private const string RootPath = @"/s:garmevan-configuration";

        /// <summary>
        /// Matches only when the email element has an enabled attribute that is exactly 'true'. If
        /// the element is missing, or the attribute is missing or has any other value, nothing
        /// matches.
        /// </summary>
        private const string EMailPath = @"/s:garmevan-configuration/s:email[@enabled='true']";

        private const string ShutdownPath = @"/s:garmevan-configuration/s:global/s:shutdown[@enabled='true']";

        private const string RebootPath = @"/s:garmevan-configuration/s:global/s:reboot[@enabled='true']";

        /// <summary>
        /// This predicate checks the text of a child element, not an attribute: the printing
        /// element matches when its enable-monitoring child reads 'true'.
        /// </summary>
        private const string PrintingPath = @"/s:garmevan-configuration/s:printing[s:enable-monitoring='true']";

        /// <summary>
        /// Like PrintingPath, but tests the show-print-button child element.
        /// </summary>
        private const string PrintingPath2 = @"/s:garmevan-configuration/s:printing[s:show-print-button='true']";

        private const string WatchdogPath = @"/s:garmevan-configuration/s:security[s:watchdog='true']";

        private const string KeyBlockingPath = @"/s:garmevan-configuration/s:security[s:keyblocking='true']";

        /// <summary>
        /// Has no predicate, so any window element under windowmanager counts, whatever its
        /// attributes say.
        /// </summary>
        private const string WindowBlockingPath = @"/s:garmevan-configuration/s:windowmanager/s:window";

        /// <summary>
        /// Tests an attribute spelled "enable", while the email, shutdown, reboot and plugin paths
        /// test "enabled".
        /// </summary>
        private const string TouchScreenPath = @"/s:garmevan-configuration/s:touchscreen[@enable='true']";

        /// <summary>
        /// The plug-in is chosen by its name attribute and must also have enabled='true'. A plugin
        /// element with only a matching name is not enough.
        /// </summary>
        private const string SiteCamPath = @"/s:garmevan-configuration/s:plugin[@name='SiteCam' and @enabled='true']";

        private const string SiteCashPath = @"/s:garmevan-configuration/s:plugin[@name='SiteCash' and @enabled='true']";

        private const string SiteCoachPath = @"/s:garmevan-configuration/s:plugin[@name='SiteCoach' and @enabled='true']";

        private const string SitePhonePath = @"/s:garmevan-configuration/s:plugin[@name='SitePhone' and @enabled='true']";

        #region Features

        /// <summary>
        /// Starts with UserRestriction, WindowsShell and Browser, which are always returned, and
        /// adds one more flag for each XPath that finds a node. For example, a document with an
        /// email element where enabled='true' and a SiteCam plugin where enabled='true' returns the
        /// base three flags plus EMailClient and VideoMail. The document must have a root element,
        /// because a null DocumentElement throws at the first SelectSingleNode.
        /// </summary>
        public static ClientProductFeatures MakeConfiguredFeatures(XmlDocument configDoc)
        {
            // The manager uses the document's own NameTable, which is what lets the "s" prefix in
            // the path constants resolve against this document.
            XmlNamespaceManager ns = new XmlNamespaceManager(configDoc.NameTable);
            // Elements outside this namespace URI never match, even if their local names are
            // correct, so a configuration file without the namespace gets only the base flags.
            ns.AddNamespace("s", "urn:schemas-garmevan-com:configuration");

            XmlElement rootElem = configDoc.DocumentElement;

            // These three flags are included whatever the document contains.
            ClientProductFeatures result =
                    ClientProductFeatures.UserRestriction |
                    ClientProductFeatures.WindowsShell |
                    ClientProductFeatures.Browser;

            // Each path starts from the document root, so it runs from the top no matter which
            // element it is called on. The root element must be garmevan-configuration in the "s"
            // namespace for any path to match.
            if (rootElem.SelectSingleNode(EMailPath, ns) != null)
            {
                result |= ClientProductFeatures.EMailClient;
            }
            if (rootElem.SelectSingleNode(WatchdogPath, ns) != null)
            {
                result |= ClientProductFeatures.AppMonitoring;
            }
            if (rootElem.SelectSingleNode(KeyBlockingPath, ns) != null)
            {
                result |= ClientProductFeatures.InputMonitoring;
            }
            if (rootElem.SelectSingleNode(WindowBlockingPath, ns) != null)
            {
                result |= ClientProductFeatures.DesktopMonitoring;
            }
            // Both shutdown and reboot add the same SystemMaintenance flag, so either one alone is
            // enough and having both adds nothing more.
            if (rootElem.SelectSingleNode(ShutdownPath, ns) != null ||
                    rootElem.SelectSingleNode(RebootPath, ns) != null)
            {
                result |= ClientProductFeatures.SystemMaintenance;
            }
            if (rootElem.SelectSingleNode(PrintingPath, ns) != null)
            {
                result |= ClientProductFeatures.PrinterManagement;
            }

            if (rootElem.SelectSingleNode(TouchScreenPath, ns) != null)
            {
                result |= ClientProductFeatures.TouchScreenKeyboard;
            }
            if (rootElem.SelectSingleNode(SiteCashPath, ns) != null)
            {
                result |= ClientProductFeatures.PaymentOperations;
            }
            if (rootElem.SelectSingleNode(SiteCoachPath, ns) != null)
            {
                result |= ClientProductFeatures.InternetContentFilter;
            }
            if (rootElem.SelectSingleNode(SiteCamPath, ns) != null)
            {
                result |= ClientProductFeatures.VideoMail;
            }
            // The flags are independent and combined with bitwise OR, so the order of these checks
            // does not change the result.
            if (rootElem.SelectSingleNode(SitePhonePath, ns) != null)
            {
                result |= ClientProductFeatures.Telephony;
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// A browser zone record that is saved with Newtonsoft.Json. The property names are lower case,
    /// and they are written that way to the JSON.
    /// </summary>
    public class BrowserZoneData
    {
        /// <summary>
        /// Sets defaults before deserialization fills in values, so a field missing from the JSON
        /// keeps these values. The language property is left null.
        /// </summary>
        public BrowserZoneData()
        {
            // The default zone name is looked up when the object is constructed, so it comes out
            // in whatever language StringTable is using at that time.
            zonename = StringTable.Instance[70411];
            skinname = @"Default Skin";
            // Starts as an empty array, not null. The serializer's Ignore handling only skips a
            // null array, so this empty array is still written.
            url = new PlainUrlData[0];
        }

        /// <summary>
        /// Marks the property to be serialized explicitly; the JSON key is the lowercase property
        /// name.
        /// </summary>
        [JsonProperty]
        public string zonename { get; set; }

        [JsonProperty]
        public string skinname { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves out the property when it equals the default for its
        /// type, which is null for an array. A filled array or an empty one is still written, and
        /// reading and writing go through JsonArrayPropertyConverter.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public PlainUrlData[] url { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public int[] language { get; set; }
    }
}
