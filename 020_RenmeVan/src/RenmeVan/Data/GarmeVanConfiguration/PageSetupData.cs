/*
 * Holds page header and footer text plus four margins, stored as integers in thousandths and
 * written to JSON under hyphenated keys. Each margin has a paired string property for editing. On
 * read it divides by 1000 and formats two decimals with the invariant culture; on write it parses,
 * multiplies by 1000 and rounds. Because the string shows only two decimals, reading one and
 * writing it back drops the third digit: 1234 reads as "1.23" and writes back as 1230.
 */
using System;
using Newtonsoft.Json;
using System.Globalization;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class PageSetupData
    {
        /// <summary>
        /// Starts with empty texts and zero margins, so every key has a value when the object is
        /// serialized before anything is set.
        /// </summary>
        public PageSetupData()
        {
            header = "";
            footer = "";
            margintop = 0;
            marginbottom = 0;
            marginleft = 0;
            marginright = 0;
        }
        
        [JsonProperty]
        public string header { get; set; }
        
        [JsonProperty]
        public string footer { get; set; }
        
        /// <summary>
        /// Stored in thousandths of the unit that margintop_string shows, so 1500 appears there as
        /// "1.50".
        /// </summary>
        [JsonProperty("margin-top")]
        public int margintop { get; set; }
        
        [JsonProperty("margin-bottom")]
        public int marginbottom { get; set; }
        
        [JsonProperty("margin-left")]
        public int marginleft { get; set; }
        
        [JsonProperty("margin-right")]
        public int marginright { get; set; }

        [JsonIgnore]
        public string margintop_string
        {
            get
            {
                // Both branches of the conditional become double, so zero formats as "0.00". The
                // "n2" format adds group separators, so 1234567 gives "1,234.57", which the
                // setter's Double.Parse accepts again.
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", margintop == 0 ? margintop : margintop / 1000.0 ); 
            }
            // Double.Parse throws on null or non-numeric text, and margintop then keeps its old
            // value.
            set
            {
                // The value is rounded to the nearest whole thousandth after multiplying by 1000.
                this.margintop = (int)Math.Round(Double.Parse(value, CultureInfo.InvariantCulture) * 1000);
            }
        }

        [JsonIgnore]
        public string marginbottom_string
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", marginbottom == 0 ? marginbottom : marginbottom / 1000.0 ); 
            }
            set
            {
                this.marginbottom = (int)Math.Round(Double.Parse(value, CultureInfo.InvariantCulture) * 1000);
            }
        }

        [JsonIgnore]
        public string marginleft_string
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", marginleft == 0 ? marginleft : marginleft / 1000.0 ); 
            }
            set
            {
                this.marginleft = (int)Math.Round(Double.Parse(value, CultureInfo.InvariantCulture) * 1000);
            }
        }
        [JsonIgnore]
        public string marginright_string
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:n2}", marginright == 0 ? marginright : marginright / 1000.0 ); 
            }
            set
            {
                this.marginright = (int)Math.Round(Double.Parse(value, CultureInfo.InvariantCulture) * 1000);
            }
        }
    }
}
