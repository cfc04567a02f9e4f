/*
 * Builds currency formatting settings from the current user's Windows regional settings in the
 * registry and applies them to the current thread's UI culture. The constructor first settles the
 * locale, which installs a new CurrentUICulture. It then sets symbol, placement and digits, whose
 * setters write into that culture's NumberFormat. The separators and group sizes are read again on
 * every construction and are kept out of JSON. Json.NET runs the constructor before applying
 * stored values, so a stored locale, symbol, placement or digits then overrides the registry.
 */
#region Using Directives

using System;

using Dralevio.Client.Configuration.Common;

using Microsoft.Win32;

using Newtonsoft.Json;

#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class CurrencyData
    {
        [JsonIgnore]
        private string _isosymbol;
        [JsonIgnore]
        private string _symbol;
        [JsonIgnore]
        private int _placement;
        [JsonIgnore]
        private int _locale;
        [JsonIgnore]
        private int _localeFromRegistry;
        [JsonIgnore]
        private int _digits;

        public CurrencyData()
        {
            var registry = new SystemRegistry();

            var localeName = (string)registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "LocaleName", string.Empty);
            if (localeName != string.Empty)
            {
                var culture = new System.Globalization.CultureInfo(localeName);
                _localeFromRegistry = culture.LCID;
            }
            else
            {
                // Without a LocaleName, the 'Locale' value is parsed as hex text, so '00000407'
                // becomes 1031.
                _localeFromRegistry = HexToInt(registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "Locale", 0x00000400));
            }

            // A language id without a sublanguage gets the default one (0x400) before the culture
            // is built from it; an id with a sublanguage is kept.
            locale = (_localeFromRegistry & 0xFC00) == 0 ? _localeFromRegistry | 0x00000400 : _localeFromRegistry;
            // Reads back through the getter, so when the setter fell back to the registry id, this
            // line uses that id as well.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);

            symbol = (string) registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "sCurrency", "");
            // RegionInfo is built from the final locale id, so the ISO code follows that culture
            // and not the sCurrency text.
            isosymbol = new System.Globalization.RegionInfo(locale).ISOCurrencySymbol;
            // NumberFormatInfo.CurrencyPositivePattern accepts only 0 to 3, so a registry value
            // outside that range makes the placement setter throw.
            placement = HexToInt(registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "iCurrency", 3));
            digits = HexToInt(registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "iDigits", 3));
            decimalseperator = (string)registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "sDecimal", "");
            currencygroupseperator = (string)registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "sMonThousandSep", "");
            currencyseperator = (string)registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "sMonDecimalSep", "");
            
            var monGrouping = (string)registry.ReadValue(@"HKEY_CURRENT_USER\Control Panel\International", "sMonGrouping", "");
            // Grouping text such as '3;2;0' is split on ';' and each part is parsed, giving {3, 2,
            // 0}. A non-numeric part throws FormatException.
            var groupstr = monGrouping.Split(';');
            var groupints = new int[groupstr.Length];
            for (var i = 0; i < groupstr.Length; i++)
                groupints[i] = int.Parse(groupstr[i]);
            currencygroupsize = groupints;
        }

        /// <summary>
        /// Each assignment installs a fresh culture, which drops any symbol, placement and digits
        /// written into the previous one, so the locale must be set before them. An id with no
        /// culture raises CultureNotFoundException, and the registry id is used instead. Other
        /// exceptions, such as the one for a negative id, pass through.
        /// </summary>
        [JsonProperty]
        public int locale
        {
            get { return _locale; }
            set
            {
                try {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(value);
                    _locale = value;
                }
                catch (System.Globalization.CultureNotFoundException) {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(_localeFromRegistry);
                    _locale = _localeFromRegistry;
                }
                
            }
        }

        [JsonProperty]
        public string symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol = value;
            }
	    }

        [JsonProperty]
        public string isosymbol
        {
            get { return _isosymbol; }
            set { _isosymbol = value; }
	    }

        [JsonProperty]
        public int placement
        {
            get { return _placement; }
            set
            {
                _placement = value;
                System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencyPositivePattern = value;
            }
	    }

        [JsonProperty]
        public int digits
        {
            get { return _digits; }
            set
            {
                _digits = value;
                System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.CurrencyDecimalDigits = value;
            }
        }

        [JsonIgnore]
        public string decimalseperator { get; set; }

        [JsonIgnore]
        public string currencygroupseperator { get; set; }

        [JsonIgnore]
        public string currencyseperator { get; set; }

        [JsonIgnore]
        public int[] currencygroupsize { get; set; }

        private int HexToInt(object hex)
        {
            return int.Parse((string)hex, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
