/*
 * Sets up the MVC web application: routes, custom validation adapters and model binders at start,
 * plus a per-request gate. The gate lets a request through only when its guid parameter starts
 * with the value read from the registry in Init; other requests are redirected to 401.htm. A guid
 * that passes is written back as a cookie, so later requests carry it without repeating it in the
 * URL. Static helpers share one lazily created WebHost whose string table supplies localized text,
 * the current flag image and strings escaped for JavaScript. Other helpers read the tail of the
 * log file, list cultures as JavaScript object entries, map LCIDs to flag images found on disk,
 * and format rounded numbers with the culture's separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.Configuration;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Globalization;
using System.Xml.XPath;
using RenmeVan.Validation;
using RenmeVan.Binders;
using System.Text;
using Dralevio.Client.Configuration.GarmeVan;

namespace Web.Configuration
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801
    public partial class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// Routes are tried in the order they are added and the first match wins, so the three
        /// fixed-shape routes must stay ahead of the catch-all Default route; otherwise
        /// /Online/Search/abc would reach Default with abc as id instead of as SearchString.
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd handler resources are left to their handlers instead of being
            // routed to a controller.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapRoute(
                "Default3",
                // URL with parameters
                "Home/GetControl/{Control}",
                // Parameter defaults
                new { controller = "Home", action = "GetControl" }
            );
            
            routes.MapRoute(
                "Default2",
                // URL with parameters
                "Online/Search/{SearchString}",
                // Parameter defaults
                new { controller = "Online", action = "Search" }
            );
            routes.MapRoute(
                "Default4",
                // URL with parameters
                "Online/SearchOnline/{SearchString}",
                // Parameter defaults
                new { controller = "Online", action = "SearchOnline" }
            );
            routes.MapRoute(
                "Default",                                              // Route name
                "{controller}/{action}/{id}",                           // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }  // Parameter defaults
            );
        }

        /// <summary>
        /// Runs once per application domain; routes must exist before any request is routed, and
        /// the adapters and binders must be in place before any model is bound or validated.
        /// </summary>
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterRoutes(RouteTable.Routes);


            // Each registration ties a custom validation attribute to the validator class that MVC
            // builds when it finds that attribute on a model property.
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomRequiredAttribute),
                typeof(CustomRequiredValidator));
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomRequiredIfAttribute),
                typeof(CustomRequiredIfValidator));
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomRegularExpressionAttribute),
                typeof(CustomRegularExpressionValidator));
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomRangeAttribute),
                typeof(CustomRangeValidator));
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomStringLengthAttribute),
                typeof(CustomStringLengthValidator));
            // This attribute has no validator class of its own and goes through the generic
            // DataAnnotations adapter instead.
            DataAnnotationsModelValidatorProvider.RegisterAdapter(
                typeof(CustomWindowDefinitionAttribute),
                typeof(DataAnnotationsModelValidator<CustomWindowDefinitionAttribute>));

            // Replaces the binder used for every type not registered separately; the
            // ArrayModelBinder wraps a DictionaryModelBinder, while double values are bound by
            // DoubleModelBinder.
            ModelBinders.Binders.DefaultBinder = new ArrayModelBinder(new DictionaryModelBinder());
            ModelBinders.Binders.Add(typeof(double), new DoubleModelBinder());
           

        }


        /// <summary>
        /// Runs for each HttpApplication instance the runtime creates, so the handler hookup and
        /// the registry read happen once per instance, and each instance keeps its own guid.
        /// </summary>
        public override void Init()
        {
            this.BeginRequest += new EventHandler(MvcApplication_BeginRequest);

            // If the key or value is missing, the failure is swallowed and guid stays null, which
            // makes every request outside Help and 401.htm redirect.
            // One instance reads at a time: under Mono two keys opened at once may read no values.
            try
            {
                lock (typeof(MvcApplication))
                {
                    string register32Key = @"SOFTWARE\DRALEVIO\GarmeVan\WebConfig";
                    RegistryKey sk6Test = Registry.LocalMachine.OpenSubKey(register32Key);
                    // The lookup default is an empty string, which the request check rejects
                    // exactly as it rejects a null guid.
                    this.guid = (string)sk6Test.GetValue("guid_dralevio_config_editor", string.Empty);
                    sk6Test.Close();
                }
            }
            catch
            {
            }
            base.Init();
        }

        void MvcApplication_BeginRequest(object sender, EventArgs e)
        {
            // Every response is marked uncacheable, including redirects and responses that pass
            // the guid check.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            // content will be parsed as plain text, that's a fast way
            if (Request.FilePath.Contains("/Home/GetContent"))
                Response.ContentType = "text/plain";

            // Request.Params merges query string, form, cookies and server variables, so after one
            // accepted request the guid cookie set below satisfies this check by itself. The
            // request value only has to start with the stored guid. Passing true to Redirect ends
            // the response at once, so nothing further runs for a redirected request.
            if (string.IsNullOrEmpty(this.guid) || Request.Params["guid"] == null || !Request.Params["guid"].StartsWith(this.guid))
            {
                //don't redirect on 401.htm otherwise we'll have a endless redirect loop since this URL
                //is used for AeroWizard and in DralevioDialog for which the config has to be imported first of course
                //on Help directory because we can't load the config if a user views it via SK
                if (!Request.Url.AbsolutePath.StartsWith("/Help/")
                    && !string.Equals(Request.AppRelativeCurrentExecutionFilePath, "~/401.htm", StringComparison.OrdinalIgnoreCase))
                    Response.Redirect("~/401.htm", true);
            }
            else
            {
                // No expiry is set, so the cookie lasts only for the browser session, and it holds
                // the stored guid rather than the value the request sent.
                HttpCookie cookie = new HttpCookie("guid", guid);
                this.Response.SetCookie(cookie);
            }
        }


        /// <summary>
        /// Set once per instance in Init; stays null when the registry read fails.
        /// </summary>
        private string guid;
        /// <summary>
        /// Shared by all application instances; create and read it only through Host.
        /// </summary>
        private static WebHost webHost;
        /// <summary>
        /// Lazily creates one shared host and publishes its string table to RenmeVan.StringTable
        /// on first access, under a lock, so that two first requests at once share one host.
        /// </summary>
        public static WebHost Host
        {
            get
            {
                lock (typeof(MvcApplication))
                {
                    if (webHost == null)
                    {
                        webHost = new WebHost();
                        // Publishing inside the lock means no caller gets the host before the
                        // global string table points at its table.
                        RenmeVan.StringTable.Instance = webHost.StringTable;
                    }
                }
                return webHost;
            }
        }
        /// <summary>
        /// Each read goes through Host, so the first use of any string also creates the host.
        /// </summary>
        public static Dralevio.Common.Text.IStringTable StringTable
        {
            get
            {
                return Host.StringTable;
            }
        }

        /// <summary>
        /// Masks the active LCID down to its primary language so regional variants share one flag:
        /// 0x0C07 &amp; 0x3FF gives 0x07, the same as 0x0407 &amp; 0x3FF. Languages without a case
        /// fall back to the US flag, and Portuguese uses the br image.
        /// </summary>
        public static string CurrentFlag
        {
            get
            {
                switch (StringTable.ActiveLcid & 0x3ff)//& 0x3FF gets the primary language id
                {
                    case (int)Dralevio.Common.Localization.WindowsLanguage.German:
                        return Links.Content.images.flag_de_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.English:
                        return Links.Content.images.flag_us_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Spanish:
                        return Links.Content.images.flag_es_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.French:
                        return Links.Content.images.flag_fr_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Italian:
                        return Links.Content.images.flag_it_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Korean:
                        return Links.Content.images.flag_ko_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Dutch:
                        return Links.Content.images.flag_nl_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Polish:
                        return Links.Content.images.flag_pl_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Portuguese:
                        return Links.Content.images.flag_br_ico_png;
                    case (int)Dralevio.Common.Localization.WindowsLanguage.Russian:
                        return Links.Content.images.flag_rus_ico_png;
                }
                return Links.Content.images.flag_us_ico_png;
            }
        }

        /// <summary>
        /// Returns the last 15 lines of the log file, each ended with CRLF; all lines are read into
        /// memory first and the tail is cut from that list. A read failure yields the localized
        /// log-deleted text instead, and a missing file yields the string loaded by its id.
        /// </summary>
        public static string GetLogFileHeader()
        {
            string fileName = GetLogFilePath();
            string line;
            List<string> lines = new List<string>();
            StringBuilder lastLines = new StringBuilder();
            if (System.IO.File.Exists(fileName))
            {
                System.IO.StreamReader file = null;
                try
                {
                    file = new System.IO.StreamReader(fileName);
                    int linesToTake = 15;
                    while ((line = file.ReadLine()) != null)
                    {
                        lines.Add(String.Format("{0}\r\n", line));
                    }
                    for (int i = lines.Count - linesToTake; i < lines.Count; i++)
                    {
                        if (i < 0)
                        {
                            i = -1;
                            continue;
                        }
                        lastLines.Append(lines[i]);

                    }
                }
                catch (Exception)
                {
                    lastLines.Append(StringTable[(int)Dralevio.Common.StringID.LogFileDeleted]);
                }
                finally
                {
                    // Closed in finally so the file is released whether or not reading failed.
                    if (file != null)
                        file.Close();
                }
            }
            else
            {
                lastLines.Append(StringTable.Load(11416)); // - sFile not found/available
            }


            return lastLines.ToString();
        }

        /// <summary>
        /// GetLogFileHeader relies on this path; an empty result fails File.Exists and is reported
        /// as not found.
        /// </summary>
        public static string GetLogFilePath()
        {
            return Dralevio.Client.Configuration.GarmeVan.Utilities.GetRegString("Log", "Current", "");
        }

        /// <summary>
        /// Builds the body of a JavaScript object literal with one 'i&lt;LCID&gt;':'&lt;English
        /// name&gt;' entry per distinct LCID, joined by commas. The language-independent entry is
        /// added first, so a culture with the same LCID does not replace its label, and any later
        /// culture with an LCID already seen is skipped. LCID 1033 named English (United States)
        /// gives 'i1033':'English (United States)'.
        /// </summary>
        public static string GetCultures()
        {
            Dictionary<int, string> cultureDictionary = new Dictionary<int, string>();

            cultureDictionary.Add((int)Dralevio.Common.Localization.WindowsLanguage.LanguageIndependent,
                "Language independent");


            foreach (CultureInfo cultureInfo in System.Globalization.CultureInfo.GetCultures(CultureTypes.AllCultures))
            {
                string value;
                if (!cultureDictionary.TryGetValue(cultureInfo.LCID, out value))
                    cultureDictionary.Add(cultureInfo.LCID, cultureInfo.EnglishName);
            }
            List<string> cultures = new List<string>();
            foreach (KeyValuePair<int, string> cultureEntry in cultureDictionary)
            {
                // Backslashes are doubled before quotes are escaped, so the backslash added for a
                // quote is not doubled again: O'Brien becomes O\'Brien.
                cultures.Add("'i" + cultureEntry.Key + "':'" +
                    cultureEntry.Value.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
            }
            return String.Join(",", cultures);
        }

        /// <summary>
        /// Filled on the first read of FlagLanguages and never refreshed, so flag files added later
        /// are not seen until the application restarts.
        /// </summary>
        private static Dictionary<int, string> flagLanguages;
        public static Dictionary<int, string> FlagLanguages
        {
            get
            {
                if (flagLanguages == null)
                {
                    // Initialize the Flags
                    flagLanguages = new Dictionary<int, string>();
                    // Only PNGs whose file name parses as a whole number become entries, keyed by
                    // that number as an LCID; other files are skipped.
                    foreach (string filename in System.IO.Directory.GetFiles(
                        System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, @"Content\images\flags"), "*.png"))
                    {
                        int lcid;
                        if (Int32.TryParse(System.IO.Path.GetFileNameWithoutExtension(filename), out lcid))
                        {
                            // Stays null when the runtime knows no culture for the number, so
                            // callers must expect null display names.
                            string displayName = null;
                            try
                            {
                                //precisely, this might not be invariant but all flags are currently languages only,
                                //no countries, so we won't run into problems with this...
                                displayName = CultureInfo.GetCultureInfo(lcid).DisplayName;
                            }
                            catch
                            {
                            }
                            flagLanguages.Add(lcid, displayName);
                        }
                    }
                }
                return flagLanguages;
            }
        }

        /// <summary>
        /// Tries an exact LCID match, then the first flag with the same primary language (low ten
        /// bits), and otherwise returns -1 with a null name. For 3079 with only 1031.png on disk,
        /// 3079 is not a key, but 1031 &amp; 0x3FF and 3079 &amp; 0x3FF are both 7, so 1031 and its
        /// name are returned.
        /// </summary>
        public static KeyValuePair<int, string> GetFlagLanguageForLcid(int lcid)
        {
            string displayName;
            if (FlagLanguages.TryGetValue(lcid, out displayName))
                return new KeyValuePair<int, string>(lcid, displayName);
            else
                foreach (KeyValuePair<int, string> pair in FlagLanguages)
                    if ((pair.Key & 0x3ff) == (lcid & 0x3ff))
                        return pair;

            return new KeyValuePair<int, string>(-1, null);
        }

        /// <summary>
        /// A missing app setting becomes an empty string before expansion, and backslashes in the
        /// expanded path are doubled so it can sit inside a JavaScript string literal.
        /// </summary>
        public static string GetJavascriptPathFromConfig(string key)
        {
            string value = ConfigurationManager.AppSettings[key] ?? string.Empty;
            return Host.Environment.ExpandPath(value).Replace(@"\", @"\\");
        }
        /// <summary>
        /// Returns an empty string for an unknown id instead of throwing, and escapes backslashes
        /// before single quotes for use inside a single-quoted JavaScript string.
        /// </summary>
        public static string LoadStringIdForJavascript(int id)
        {
            string value;
            if (!StringTable.TryLoad(id, out value))
                return string.Empty;
            return value.Replace(@"\", @"\\").Replace(@"'", @"\'");
        }

        /// <summary>
        /// Rounds by scaling, so Math.Round's default round-half-to-even applies to the scaled
        /// value: 0.125 with 2 digits scales to 12.5, rounds to 12 and gives 0.12. With 0 digits
        /// the invariant text is returned without a separator.
        /// </summary>
        public static string RoundNumber(double value, int digits)
        {
            // round value
            double rounded_value = System.Math.Round(value * System.Math.Pow(10, digits)) / System.Math.Pow(10, digits);
            if (digits == 0)
                return rounded_value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);

            // convert it into a string
            // take separator for actual culture
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            // Takes the current culture's currency decimal separator, not its number decimal
            // separator.
            char sep = culture.NumberFormat.CurrencyDecimalSeparator.ToCharArray()[0];
            // Invariant formatting always uses '.', so the split can rely on it; a whole result
            // gives one part and leaves the decimal part empty.
            string[] number_parts = rounded_value.ToString(System.Globalization.NumberFormatInfo.InvariantInfo).Split(new char[] { '.' });
            string decimal_part = "";
            int precision = 0;
            if (number_parts.Length > 1)
            {
                decimal_part = number_parts[1];
                precision = number_parts[1].Length;
            }
            // Pads with zeros up to digits: 2.5 with 2 digits stays 2.5, its decimal part 5 has
            // precision 1, one zero is added, and a culture with a comma separator yields 2,50.
            for (int i = 0; i < (digits - precision); i++)
                decimal_part = decimal_part.ToString() + (0).ToString();

            return number_parts[0] + sep + decimal_part;
        }
    }
}
