/*
 * Holds printer settings and offers a flat printers view that merges the default printer and the
 * printer list into one array. Reading printers builds that array once and caches it in print.
 * Writing printers splits the array back into defaultprinter and printerlist.printer, so either
 * shape can be edited.
 */
#region Using directives
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PrintingData
    {
        public PrintingData()
        {
            showprintbutton = true;
            mode = 0;
            enablemonitoring = false;

            defaultprinter = new PrinterData();
            printerlist = new PrinterListData();
            pagesetup = new PageSetupData();
            printtemplates = new PrinttemplatesData();
        }

        [JsonProperty("show-print-button")]
        public bool showprintbutton { get; set; }

        [JsonProperty("mode")]
        public int mode { get; set; }

        [JsonProperty("enable-monitoring")]
        public bool enablemonitoring { get; set; }

        [JsonProperty("default-printer")]
        public PrinterData defaultprinter { get; set; }

        [JsonProperty("printer-list")]
        public PrinterListData printerlist { get; set; }

        [JsonProperty("page-setup")]
        public PageSetupData pagesetup { get; set; }

        [JsonProperty("printtemplates")]
        public PrinttemplatesData printtemplates { get; set; }

        /// <summary>
        /// Backing list for printers; it stays null until the first read or write, after which the
        /// getter reuses it.
        /// </summary>
        private List<PrinterData> print;
        [JsonIgnore]
        public PrinterData[] printers
        {
            get
            {
                // Built on the first read: element 0 is always defaultprinter, followed by any
                // printerlist entries.
                if (print == null)
                {
                    print = new List<PrinterData>();
                    print.Add(defaultprinter);
                    if (printerlist != null && printerlist.printer != null)
                    {
                        print.AddRange(printerlist.printer);
                    }
                }
                // ToArray hands out a new array on each call, so a caller editing it does not
                // change the cached list.
                return print.ToArray();
            }
            set
            {
                print = new List<PrinterData>();
                print.AddRange(value);
                // The first element becomes the default printer, and an empty array leaves a fresh
                // PrinterData. Example: [A, B, C] gives defaultprinter A and printerlist.printer
                // [B, C].
                defaultprinter = print.Count > 0 ? print.GetRange(0, 1)[0] : new PrinterData();
                if (print.Count > 1)
                {
                    if (printerlist == null)
                    {
                        printerlist = new PrinterListData();
                    }
                    printerlist.printer = print.GetRange(1, print.Count - 1).ToArray();
                }
                else if (printerlist != null)
                {
                    // A single printer empties an existing list, so [A] gives default A and an
                    // empty printerlist.printer.
                    printerlist.printer = new PrinterData[0];
                }
            }
        }
    }

    public class PrinttemplatesData
    {
        public PrinttemplatesData()
        {
            enabled = false;
            templatepath = "";
            preview = true;
        }

        [JsonProperty("enabled")]
        public bool enabled { get; set; }

        [JsonProperty("templatepath")]
        public string templatepath { get; set; }

        [JsonProperty("preview")]
        public bool preview { get; set; }
    }
}
