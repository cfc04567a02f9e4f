/*
 * Supplies the default table of coin, note and token images for several currencies, serialized as
 * the 'image' array. A new instance holds entries for EUR, CAD, DKK, GBP, CHF, USD and the code
 * TK. Each entry ties an ISO code and a scaled value to a description, a coin-or-note flag and an
 * image path. The value alone does not pick out an entry, since 500 appears under EUR, CAD, GBP
 * and USD. Within one code, however, each value occurs only once, so the code and value together
 * identify a single entry.
 */
#region Using

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

#endregion

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Exposes a single serialized member, the image array. Because that array is public and
    /// mutable, callers can swap the whole table or change individual entries after construction.
    /// ImageData objects carry the five fields set in the constructor: isocode, value, desc, isNote
    /// and filename. Per currency the table holds 13 EUR, 8 CAD, 5 DKK, 8 GBP, 6 CHF, 8 USD and 5
    /// TK entries. Adding a currency means adding entries with a new isocode and the same value
    /// scale.
    /// </summary>
    public class CurrencyImagesData
    {
        /// <summary>
        /// Builds the defaults anew on every construction, so edits to one instance's entries never
        /// reach another instance or the next object Json.NET creates. Within each currency the
        /// entries run from the smallest value upward, with coins first and notes after. USD
        /// switches to notes from 1 Dollar on, and all TK entries are coins. Changing an amount
        /// here means keeping value, desc, isNote and the file path consistent with each other.
        /// </summary>
        public CurrencyImagesData()
        {
            // Each value is 10000 times the face amount in whole units. So '5 Cent' is 500, '1
            // Euro' is 10000 and '500 Euro' is 5000000, and the same scale holds for Pence,
            // Kronen, Franken and Dollar. isNote is true for every entry whose file sits under a
            // Notes folder and false for those under Coins. The five TK entries, valued 10000 to
            // 50000, all share one image placed directly under Images. Every filename begins with
            // the literal text $(GarmeVanPath), which nothing in this class expands.
            image = new ImageData[] { 
                        new ImageData() { isocode = "EUR", value = 500, desc = "5 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\5cteur.png" },
                        new ImageData() { isocode = "EUR", value = 1000, desc = "10 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\10cteur.png" },
                        new ImageData() { isocode = "EUR", value = 2000, desc = "20 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\20cteur.png" },
                        new ImageData() { isocode = "EUR", value = 5000, desc = "50 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\50cteur.png" },
                        new ImageData() { isocode = "EUR", value = 10000, desc = "1 Euro", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\1eur.png" },
                        new ImageData() { isocode = "EUR", value = 20000, desc = "2 Euro", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Euro\2eur.png" },
                        new ImageData() { isocode = "EUR", value = 50000, desc = "5 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\5eur.png" },
                        new ImageData() { isocode = "EUR", value = 100000, desc = "10 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\10eur.png" },
                        new ImageData() { isocode = "EUR", value = 200000, desc = "20 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\20eur.png" },
                        new ImageData() { isocode = "EUR", value = 500000, desc = "50 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\50eur.png" },
                        new ImageData() { isocode = "EUR", value = 1000000, desc = "100 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\100eur.png" },
                        new ImageData() { isocode = "EUR", value = 2000000, desc = "200 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\200eur.png" },
                        new ImageData() { isocode = "EUR", value = 5000000, desc = "500 Euro", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Euro\500eur.png" },
                        new ImageData() { isocode = "CAD", value = 500, desc = "5 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Canada\5cents.png" },
                        new ImageData() { isocode = "CAD", value = 1000, desc = "10 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Canada\10cents.png" },
                        new ImageData() { isocode = "CAD", value = 2500, desc = "25 Cent", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Canada\25cents.png" },
                        new ImageData() { isocode = "CAD", value = 10000, desc = "1 Dollar", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Canada\1dollar.png" },
                        new ImageData() { isocode = "CAD", value = 20000, desc = "2 Dollar", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Canada\2dollar.png" },
                        new ImageData() { isocode = "CAD", value = 50000, desc = "5 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Canada\5dollar.png" },
                        new ImageData() { isocode = "CAD", value = 100000, desc = "10 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Canada\10dollar.png" },
                        new ImageData() { isocode = "CAD", value = 200000, desc = "20 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Canada\20dollar.png" },
                        new ImageData() { isocode = "DKK", value = 50000, desc = "5 Kronen", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Denmark\5kronen.png" },
                        new ImageData() { isocode = "DKK", value = 100000, desc = "10 Kronen", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Denmark\10kronen.png" },
                        new ImageData() { isocode = "DKK", value = 200000, desc = "20 Kronen", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Denmark\20kronen.png" },
                        new ImageData() { isocode = "DKK", value = 500000, desc = "50 Kronen", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Denmark\50kronen.png" },
                        new ImageData() { isocode = "DKK", value = 1000000, desc = "100 Kronen", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Denmark\100kronen.png" },
                        new ImageData() { isocode = "GBP", value = 500, desc = "5 Pence", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\5pence.png" },
                        new ImageData() { isocode = "GBP", value = 1000, desc = "10 Pence", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\10pence.png" },
                        new ImageData() { isocode = "GBP", value = 2000, desc = "20 Pence", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\20pence.png" },
                        new ImageData() { isocode = "GBP", value = 5000, desc = "50 Pence", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\50pence.png" },
                        new ImageData() { isocode = "GBP", value = 10000, desc = "1 Pound", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\1pound.png" },
                        new ImageData() { isocode = "GBP", value = 20000, desc = "2 Pounds", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\England\2pounds.png" },
                        new ImageData() { isocode = "GBP", value = 50000, desc = "5 Pounds", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\England\5pound.png" },
                        new ImageData() { isocode = "GBP", value = 100000, desc = "10 Pounds", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\England\10pounds.png" },
                        new ImageData() { isocode = "CHF", value = 10000, desc = "1 Franken", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Switzerland\1franken.png" },
                        new ImageData() { isocode = "CHF", value = 20000, desc = "2 Franken", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Switzerland\2franken.png" },
                        new ImageData() { isocode = "CHF", value = 50000, desc = "5 Franken", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Switzerland\5franken.png" },
                        new ImageData() { isocode = "CHF", value = 100000, desc = "10 Franken", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Switzerland\10franken.png" },
                        new ImageData() { isocode = "CHF", value = 200000, desc = "20 Franken", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Switzerland\20franken.png" },
                        new ImageData() { isocode = "CHF", value = 500000, desc = "50 Franken", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Switzerland\50franken.png" },
                        new ImageData() { isocode = "USD", value = 500, desc = "5 Cents", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Usa\5cents.png" },
                        new ImageData() { isocode = "USD", value = 1000, desc = "10 Cents", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Usa\onedime.png" },
                        new ImageData() { isocode = "USD", value = 2500, desc = "25 Cents", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Coins\Usa\quarterdollar.png" },
                        new ImageData() { isocode = "USD", value = 10000, desc = "1 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Usa\1dollar.png" },
                        new ImageData() { isocode = "USD", value = 50000, desc = "5 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Usa\5dollar.png" },
                        new ImageData() { isocode = "USD", value = 100000, desc = "10 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Usa\10dollar.png" },
                        new ImageData() { isocode = "USD", value = 200000, desc = "20 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Usa\20dollar.png" },
                        new ImageData() { isocode = "USD", value = 500000, desc = "50 Dollar", isNote = true, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\Notes\Usa\50dollar.png" },
                        new ImageData() { isocode = "TK", value = 10000, desc = "Token", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\jeton.png" },
                        new ImageData() { isocode = "TK", value = 20000, desc = "Token", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\jeton.png" },
                        new ImageData() { isocode = "TK", value = 30000, desc = "Token", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\jeton.png" },
                        new ImageData() { isocode = "TK", value = 40000, desc = "Token", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\jeton.png" },
                        new ImageData() { isocode = "TK", value = 50000, desc = "Token", isNote = false, filename = @"$(GarmeVanPath)\SiteCash\Html\Images\jeton.png" }

            };
        }

        /// <summary>
        /// With IgnoreAndPopulate, Json.NET leaves a null array out when writing, and a non-null
        /// table is always written because it differs from null. On reading, an input with no
        /// 'image' member sets the property to null, so the constructor's built-in table does not
        /// remain after such input. A present 'image' member is read and written through
        /// JsonArrayPropertyConverter.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public ImageData[] image { get; set; }
    }
}
