/*
 * Splits a dialled number into a country and the rest: it strips the input to digits, '.', '/' and
 * '*', then tries prefixes of one to four characters against the host's country codes.
 */
using System;
using System.Text.RegularExpressions;
using RenmeVan.Data.GarmeVanConfiguration;

namespace Web.Configuration.Controllers.Dialogs
{
    public class CountryResult
    {
        public CountryResult(string input)
        {

            input = input ?? "";

            var number = Regex.Replace(input, "[^.0-9/*]", string.Empty);

            var countries = MvcApplication.Host.Countries.countries;
            // A longer matching prefix overwrites a shorter one. With no match, address stays null
            // and countryid 0.
            for (int i = 1; i < 5; i++)
            {
                if (number.Length < i)
                    return;
                var c2 = '+' + number.Substring(0, i);

                // Stops before any prefix that contains '*'.
                if (c2.Contains("*"))
                    return;
                if (countries.Exists(x => x.code == c2))
                {
                    address = number.Substring(i);
                    countryid = countries.FindLast(x => x.code == c2).countryid;
                }
            }
        }

        public string address { get; set; }
        public int countryid { get; set; }
    }
}
