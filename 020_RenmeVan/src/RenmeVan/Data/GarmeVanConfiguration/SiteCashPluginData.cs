/*
 * Describes a plugin's settings and their nested parts as objects that Json.NET reads and writes.
 * These parts are receipt output, a print-price block and progress bar colours. The keys take the
 * form Json.NET's XML conversion uses: '@' for attributes and '#text' for element text. Each
 * constructor fills in defaults, so a new object is complete before any values are read into it.
 * Several stored values have a [JsonIgnore] companion that shows them as an invariant-culture
 * string, an HTML colour or an int mode, and converts on every get and set. LoadDevices uses
 * reflection to build one instance of each ISiteCashDevice type in this assembly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenmeVan.Validation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Media;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Receipt settings whose enabled flag gates the rest. Setting enabled to false resets type,
    /// condition and printer restriction, and while it is false the two int mode setters and
    /// printerrestricted drop what they are given. The plain receipttype and receiptcondition
    /// properties are not guarded.
    /// </summary>
    public class PaymentReceiptData
    {
        public PaymentReceiptData()
        {
            // Goes through the setter, so the disable branch also runs here.
            enabled = false;
            receipttype = ReceiptType.None;
            receiptcondition = ReceiptAction.None;
            try
            {
                // Indexing an empty InstalledPrinters collection throws; the catch leaves the
                // printer name empty instead.
                printername = PrinterSettings.InstalledPrinters[0];
            }
            catch (Exception)
            {
                printername = "";
            }
            traidername = "";
            traiderphone = "";
            traidertaxnumber = "";
            _printerrestricted = false;
        }

        public enum ReceiptType
        {
            None,
            Printer,
            Email,
        }

        public enum ReceiptAction
        {
            None,
            OnInpayment,
            OnLogout,
        }

        /// <summary>
        /// This is the serialized value, so reading JSON sets it directly and the reset in the
        /// enabled setter does not run.
        /// </summary>
        [JsonProperty("@enabled")]
        public bool _enabled { get; set; }
        [JsonIgnore]
        public bool enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                this._enabled = value;
                // Only disabling has a side effect; turning the flag on leaves type, condition and
                // restriction as they were.
                if (!_enabled)
                {
                    this.receipttype = ReceiptType.None;
                    this.receiptcondition = ReceiptAction.None;
                    this._printerrestricted = false;
                }
            }
        }

        [JsonProperty("receipt-type")]
        public ReceiptType receipttype { get; set; }
        /// <summary>
        /// Int view of receipttype for index-based binding: 0 None, 1 Printer, 2 Email. The number
        /// is cast as given.
        /// </summary>
        [JsonIgnore]
        public int receipttypemode
        {
            get
            {
                return (int)receipttype;
            }
            set
            {
                // Writes made while disabled are dropped, so enable first, then choose a type.
                if (_enabled)
                {
                    this.receipttype = (ReceiptType)value;
                }
            }
        }
        [JsonProperty("receipt-condition")]
        public ReceiptAction receiptcondition { get; set; }
        [JsonIgnore]
        public int receiptconditionmode
        {
            get
            {
                return (int)receiptcondition;
            }
            // Same gate as receipttypemode; 0 None, 1 OnInpayment, 2 OnLogout.
            set
            {
                if (_enabled)
                {
                    this.receiptcondition = (ReceiptAction)value;
                }
            }
        }
        [JsonProperty("printer-name")]
        public string printername { get; set; }
        [JsonProperty("traider-name")]
        public string traidername { get; set; }
        [JsonProperty("traider-phone")]
        public string traiderphone { get; set; }
        [JsonProperty("traider-taxnumber")]
        public string traidertaxnumber { get; set; }
        [JsonProperty("printer-restricted")]
        public bool printerrestricted
        {
            get
            {
                return _printerrestricted;
            }
            set
            {
                if (_enabled)
                {
                    _printerrestricted = value;
                }
            }
        }

        /// <summary>
        /// Private, so only the enabled reset and the guarded setter change it.
        /// </summary>
        [JsonIgnore]
        private bool _printerrestricted { get; set; }
    }

    [JsonObject]
    public class PrinterOnPriceData
    {
        public PrinterOnPriceData()
        {
            enabled = false;
            pdsuri = DefaultPdsUri;
            chargecoverpage = false;
            text_string = "0.5";
        }

        public const string DefaultPdsUri = "http://localhost:631";

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        /// <summary>
        /// Required, and checked against a scheme-prefixed URL pattern by the validation
        /// attributes.
        /// </summary>
        [JsonProperty("@pds-uri")]
        [CustomRequired]
        [CustomRegularExpression(@"((https?|ftp|gopher|telnet|file|notes|ms-help):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)")]
        public string pdsuri { get; set; }

        [JsonProperty("@charge-coverpage")]
        public bool chargecoverpage { get; set; }

        [JsonProperty("@price2")]
        public double price2
        {
            get
            {
                return (double)(this._price2 ?? this.text);
            }
            set
            {
                if (value >= 0)
                {
                    this._price2 = value;
                }
            }
        }

        [JsonProperty("#text")]
        public double text { get; set; }

        /// <summary>
        /// Editable string form of text, in invariant culture with two decimals and group
        /// separators: 0.5 shows as "0.50" and 1234.5 as "1,234.50". The setter parses with the
        /// same culture and throws FormatException on non-numeric text.
        /// </summary>
        [JsonIgnore]
        public string text_string
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", text);
            }
            set
            {
                text = Double.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Stays null until a non-negative price2 is assigned; the null is what makes price2 follow
        /// text.
        /// </summary>
        [JsonIgnore]
        private double? _price2 { get; set; }

        /// <summary>
        /// Same format and parsing as text_string; a parsed negative number reaches the price2
        /// setter and is dropped.
        /// </summary>
        [JsonIgnore]
        public string colorprice
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", price2);
            }
            set
            {
                price2 = Double.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// The two colours are stored as Win32 ints and edited as HTML strings.
    /// </summary>
    public class ProgressbarData
    {
        public ProgressbarData()
        {
            display = true;
            blockmode = false;
            gradient = true;
            color1 = 0x640000;
            color2 = 0xFFFF32;
        }
        [JsonProperty("@display")]
        public bool display { get; set; }
        [JsonProperty("@block-mode")]
        public bool blockmode { get; set; }
        [JsonProperty("@gradient")]
        public bool gradient { get; set; }
        [JsonProperty("@color1")]
        public int color1 { get; set; }
        [JsonProperty("@color2")]
        public int color2 { get; set; }

        /// <summary>
        /// ColorTranslator's Win32 form orders bytes as 0x00BBGGRR, so 0x0000FF is red and reads
        /// back as "#FF0000". The setter does the reverse, and FromHtml throws on text it cannot
        /// parse.
        /// </summary>
        [JsonIgnore]
        public string color1X
        {
            get
            {
                Color c = ColorTranslator.FromWin32(color1);
                return ColorTranslator.ToHtml(c);
            }
            set
            {
                Color c = ColorTranslator.FromHtml(value);
                color1 = ColorTranslator.ToWin32(c);
            }
        }

        /// <summary>
        /// Same conversion as color1X, applied to color2.
        /// </summary>
        [JsonIgnore]
        public string color2X
        {
            get
            {
                Color c = ColorTranslator.FromWin32(color2);
                return ColorTranslator.ToHtml(c);
            }
            set
            {
                Color c = ColorTranslator.FromHtml(value);
                color2 = ColorTranslator.ToWin32(c);
            }
        }
    }

    /// <summary>
    /// Top-level plugin settings under the fixed Clsid. The constructor creates every nested object
    /// and empty zone arrays, so none of them starts null.
    /// </summary>
    public class SiteCashPluginData : ComponentData
    {
        public const string Clsid = "476d1841-6b58-424f-a9e5-f024f0384ab1";
        public const string DefaultStatFile = @"$(GarmeVanPath)\SiteCash\SiteCash_AccMoney.dat";

        public SiteCashPluginData()
        {
            // Set default values for plugin setting fields
            this.name = "SiteCash";
            // Parsed through hourprice_string, so hourprice starts at 5.0.
            this.hourprice_string = "5";
            this.mediamailprice = new EnableAttributeDoubleContentData() { enabled = false, text = 0.5 };
            this.applicationprice = new EnableAttributeDoubleContentData() { enabled = false, text = 6 };
            // The multiplier starts enabled and the fixed price disabled, so applicationmode reads
            // 1 and applicationpriceenabled reads true.
            this.applicationmultiplier = new EnableAttributeDoubleContentData() { enabled = true, text = 100};
            this.downloadprice = new EnableAttributeDoubleContentData() { enabled = false, text = 0.5 };
            this.cdrecordingprice = new EnableAttributeDoubleContentData() { enabled = false, text = 2 };
            this.printeronprice = new PrinterOnPriceData();
            this.statfile = DefaultStatFile;
            this.warningseconds = new EnableAttributeIntContentData() { enabled = true, text = 30 };
            this.currency = new CurrencyData();
            this.statusformat = 0;
            this.timeformat = 2;
            this.showzoneinfo = true;
            this.progressbar = new ProgressbarData();
            this.adminmenu = new AdminMenuData();
            this.currencyimages = new CurrencyImagesData();
            this.paymentreceipt = new PaymentReceiptData();
            this.urlzone = new UrlZoneData[] { };
            this.timezone = new TimeZoneData[] { };
            this.devicedataint = new Dictionary<string, JObject>();
        }

        /// <summary>
        /// Scans the assembly that defines this class and creates a new instance of each type
        /// implementing ISiteCashDevice, in GetTypes order. Every call builds fresh objects.
        /// Activator.CreateInstance throws for a type without a public parameterless constructor.
        /// </summary>
        public static List<ISiteCashDevice> LoadDevices()
        {
            List<ISiteCashDevice> devices = new List<ISiteCashDevice>();

            var assembly = Assembly.GetAssembly(typeof(SiteCashPluginData));

            foreach (var type in assembly.GetTypes())
            {
                // Lookup by full name also finds the interface when it is inherited through a base
                // type.
                if (type.GetInterface(typeof(ISiteCashDevice).FullName) != null)
                {
                    ISiteCashDevice device = Activator.CreateInstance(type) as ISiteCashDevice;
                    devices.Add(device);
                }
            }

            return devices;
        }

        /// <summary>
        /// Private store behind devicedata; only the public property carries the JSON key and
        /// converter.
        /// </summary>
        private Dictionary<string, JObject> devicedataint { get; set; }

        [JsonProperty("@name")]
        public override string name { get; set; }
        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }


        /// <summary>
        /// Reads always return Clsid, and the empty setter discards assignments.
        /// </summary>
        public override string clsid
        {
            get
            {
                return Clsid;
            }
            set
            {
                
            }
        }

        [JsonProperty]
        public double hourprice { get; set; }

        [JsonIgnore]
        public string hourprice_string
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", hourprice);
            }
            set
            {
                hourprice = Double.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        [JsonProperty]
        public EnableAttributeDoubleContentData mediamailprice { get; set; }
        [JsonProperty]
        public EnableAttributeDoubleContentData applicationprice { get; set; }
        [JsonProperty]
        public EnableAttributeDoubleContentData applicationmultiplier { get; set; }
        /// <summary>
        /// Choice between the two application pricing entries: 0 is the fixed price, 1 the
        /// multiplier. The getter returns 1 whenever the price is off, even if both are off. The
        /// setter turns on only the chosen entry, and any other number turns both off.
        /// </summary>
        [JsonIgnore]
        public int applicationmode
        {
            get
            {
                return applicationprice.enabled ? 0 : 1;
            }
            set
            {
                this.applicationprice.enabled = (value == 0);
                this.applicationmultiplier.enabled = (value == 1);
            }
        }
        /// <summary>
        /// Master switch over both entries. Setting true keeps an existing choice, or else turns on
        /// the fixed price (mode 0). Setting false turns both off, after which applicationmode
        /// still reads 1, so check this flag first.
        /// </summary>
        [JsonIgnore]
        public bool applicationpriceenabled
        {
            get
            {
                return this.applicationprice.enabled || this.applicationmultiplier.enabled;
            }
            set
            {
                if (value)
                {
                    if (!applicationprice.enabled && !applicationmultiplier.enabled)
                    {
                        this.applicationprice.enabled = true;
                    }
                }
                else
                {
                    this.applicationprice.enabled = false;
                    this.applicationmultiplier.enabled = false;
                }
            }
        }
        [JsonProperty]
        public EnableAttributeDoubleContentData downloadprice { get; set; }
        [JsonProperty]
        public EnableAttributeDoubleContentData cdrecordingprice { get; set; }
        [JsonProperty]
        public PrinterOnPriceData printeronprice { get; set; }
        
        [JsonProperty("stat-file")]
        [CustomRequired]
        public string statfile { get; set; }
        [JsonProperty("warning-seconds")]
        public EnableAttributeIntContentData warningseconds { get; set; }
        [JsonProperty]
        public CurrencyData currency { get; set; }
        [JsonProperty]
        public int statusformat { get; set; }
        [JsonProperty]
        public int timeformat { get; set; }
        [JsonProperty("show-zoneinfo")]
        public bool showzoneinfo { get; set; }
        [JsonProperty]
        public ProgressbarData progressbar { get; set; }
        [JsonProperty("admin-menu")]
        public AdminMenuData adminmenu { get; set; }
        
        /// <summary>
        /// Per-device JSON objects keyed by string, read and written by SiteCashDeviceConverter; a
        /// null dictionary is left out of the output.
        /// </summary>
        [JsonProperty("device-data", DefaultValueHandling=DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(SiteCashDeviceConverter))]
        public Dictionary<string, JObject> devicedata
        {
            get
            {
                return devicedataint;
            }
            set
            {
                devicedataint = value;
            }
        }
        [JsonProperty("currency-images")]
        public CurrencyImagesData currencyimages { get; set; }
        [JsonProperty("payment-receipt")]
        public PaymentReceiptData paymentreceipt { get; set; }
        /// <summary>
        /// Zone arrays start empty, pass through JsonArrayPropertyConverter, and are omitted from
        /// the output when null.
        /// </summary>
        [JsonProperty("url-zone", DefaultValueHandling=DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public UrlZoneData[] urlzone { get; set; }
        [JsonProperty("time-zone", DefaultValueHandling=DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public TimeZoneData[] timezone { get; set; }
    }
}
