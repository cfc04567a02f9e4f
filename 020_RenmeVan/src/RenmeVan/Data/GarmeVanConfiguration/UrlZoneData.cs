/*
 * Models URL zones and their pricing. UrlZoneData adds a debit mode, name, percentage and
 * NoframecheckData to a UrlListData. TimeZoneData stores seven day flags in days, 24 PriceData
 * entries numbered 1 to 24, and one digit per hour in colors. Its JsonIgnore properties turn these
 * strings into arrays for the web page and into display text through StringTable.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    [JsonObject]
    public class NoframecheckData
    {
        public NoframecheckData()
        {
            overridealyways = true;
            text = true;
        }

        [JsonProperty("@override-alyways")]
        public bool overridealyways { get; set; }

        [JsonProperty("#text")]
        public bool text { get; set; }
        
        /// <summary>
        /// Two-state view of overridealyways: 0 sets it true and any other value sets it false. The
        /// getter returns only 0 or 1.
        /// </summary>
        [JsonIgnore]
        public int overridemode
        {
            get
            {
                return (overridealyways)? 0 : 1;
            }
            set
            {
                overridealyways = (value == 0);
            }
        }
    }

    public class PriceData
    {
        /// <summary>
        /// A parameterless instance gets no -1. TimeZoneData numbers its entries through the other
        /// constructor instead.
        /// </summary>
        public PriceData() : this(-1) {}

        public PriceData(int i)
        {
            no = i;
            text_string = "5.0"; // = default value
        }

        [JsonProperty("@no")]
        public int no { get; set; }

        [JsonProperty("#text")]
        public string text { get; set; }

        [JsonIgnore]
        public string text_string
        {
            get
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:n2}", text);
            }
            set
            {
                // Parses and stores text with the invariant culture, so "5.0" is stored as "5" and
                // "7.50" as "7.5". Text that is not a number throws FormatException.
                text = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    [JsonObject]
    public class TimeZoneData
    {
        public TimeZoneData()
        {
            // The defaults select no day and give every one of the 24 hours the colour digit 0.
            days = "0000000";
            price = new PriceData[24];
            for (int i = 0; i < 24; i++)
                price[i] = new PriceData(i+1); // = no
            colors = "000000000000000000000000"; // = default values
        }

        [JsonProperty]
        public string days { get; set; }

        [JsonProperty]
        public PriceData[] price { get; set; }

        [JsonProperty]
        public string colors { get; set; }

        //needed for webpage
        [JsonIgnore]
        public bool[] daydata
        {
            // Requires days to hold at least seven characters. Only '1' counts as set; any other
            // character reads as false.
            get
            {
                char[] chars = days.ToCharArray();
                bool[] bools = new bool[7];
                for (int i = 0; i < 7; i++)
                {
                    bools[i] = (chars[i] == '1');
                }
                return bools;
            }
            // Writes one digit per day, so {true,false,true,false,false,false,false} becomes
            // "1010000". value must have at least seven entries.
            set
            {
                string s = "";
                for (int i = 0; i < 7; i++)
                {
                    s += (value[i] ? 1 : 0) ;
                }
                days = s;
            }
        }

        [JsonIgnore]
        public int[] colordata
        {
            // Parses one character per hour, so colors needs 24 digits. A round trip through the
            // setter needs every entry to be a single digit from 0 to 9.
            get
            {
                int[] nums = new int[24];
                char[] chars = colors.ToCharArray();
                for (int i = 0; i < 24; i++)
                {
                    nums[i] = int.Parse(chars[i].ToString());
                }
                return nums;
            }
            set
            {
                string s = "";
                for (int i = 0; i < 24; i++)
                {
                    s += value[i];
                }
                colors = s;
            }
        }


        /// <summary>
        /// All days set and no days set each map to a single table entry. Otherwise each set day i
        /// adds entry 21215 + i, so "1010000" yields entries 21215 and 21217 joined by ", ".
        /// </summary>
        public override string ToString()
        {
            if (days == "1111111")
                return StringTable.Instance[21204];
            else if (days == "0000000")
                return StringTable.Instance[21230];
            else
            {
                char[] chars = days.ToCharArray();
                string s = ""; ;
                for (int i = 0; i < 7; i++)
                {
                    if (chars[i] == '1')
                    {
                        if (s != "")
                            s += ", ";
                        s += StringTable.Instance[21215 + i];
                    }
                }
                return s;
            }
        }
    }

    [JsonObject]
    public class UrlZoneData : UrlListData
    {
        public UrlZoneData()
        {
            debitmode = 0;
            name = "";
            noframecheck = new NoframecheckData();
            percentage = 5;
            freewhilezerobalance = false;
        }

        [JsonProperty("debit-mode")]
        public int debitmode { get; set; }

        [CustomRequired]
        [JsonProperty]
        public string name { get; set; }

        [JsonProperty]
        public NoframecheckData noframecheck { get; set; }

        [JsonProperty]
        public double percentage { get; set; }

        [JsonProperty("free-while-zero-balance")]
        public bool freewhilezerobalance { get; set; }

        [JsonIgnore]
        public string debittostring
        {
            get
            {
                string tmp = "";
                // Modes 1 and 2 start with a " {0} " placeholder for the caller to fill with
                // string.Format. Modes 0 and 3 return plain entries, and any other mode gives an
                // empty string.
                switch (debitmode)
                {
                    case 0:
                        tmp = StringTable.Instance[21124];
                        break;
                    case 1:
                        tmp = " {0} " + StringTable.Instance[21125];
                        break;
                    case 2:
                        tmp = " {0} " + StringTable.Instance[21126];
                        break;
                    case 3:
                        tmp = StringTable.Instance[21127];
                        break;
                }
                return tmp;
            }
        }
    }
}
