/*
 * Describes one printer's monitoring, job confirmation, pausing, charging, and job and page limits
 * as JSON with hyphenated keys. A second type keeps printers in an array that is read and written
 * through JsonArrayPropertyConverter. A new printer is monitored and charged with price 0.5, and
 * it is limited to 4 jobs and 8 pages.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PrinterData
    {
        public PrinterData()
        {
            name = "";
            monitorprinter = true;
            showprinterindialog = true;
            confirmjobs = true;
            keepprinterpaused = true;
            chargeforprinting = true;
            price = 0.5;
            enableforfreezone = false;
            limitjobs = true;
            maxjobs = 4;
            limitpages = true;
            maxpages = 8;
        }
        
        [JsonIgnore]
        public string _name {get;set;}

        /// <summary>
        /// The getter turns a null _name into "", so JSON always receives a string, while the
        /// public _name itself can still hold null.
        /// </summary>
        [JsonProperty]
        public string name { 
            get{ return _name ?? ""; }
            set{ _name = value; }
        }

        [JsonProperty("monitor-printer")]
        public bool monitorprinter { get; set; }

        [JsonProperty("show-printer-in-dialog")]
        public bool showprinterindialog { get; set; }

        [JsonProperty("confirm-jobs")]
        public bool confirmjobs { get; set; }

        [JsonProperty("keep-printer-paused")]
        public bool keepprinterpaused { get; set; }

        [JsonProperty("charge-for-printing")]
        public bool chargeforprinting { get; set; }
        
        [JsonProperty]
        public double price { get; set; }

        [JsonProperty("enable-for-free-zone")]
        public bool enableforfreezone { get; set; }

        [JsonProperty("limit-jobs")]
        public bool limitjobs { get; set; }

        [JsonProperty("max-jobs")]
        public int maxjobs { get; set; }

        [JsonProperty("limit-pages")]
        public bool limitpages { get; set; }

        [JsonProperty("max-pages")]
        public int maxpages { get; set; }
    }

    public class PrinterListData
    {
        public PrinterListData()
        {
            // The empty array means printer is not null after construction.
            printer = new RenmeVan.Data.GarmeVanConfiguration.PrinterData[] { };
        }
        
        /// <summary>
        /// Ignore omits the key only when printer is null, since null is the default for an array;
        /// an empty array is still passed to the converter.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public PrinterData[] printer { get; set; }
    }
}
