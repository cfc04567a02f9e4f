/*
 * Holds the MIME filter list, where each entry ties a content type string to a player name, an
 * enabled flag and an action code. The constructor fills in a default list. Because Json.NET
 * builds the object through that constructor before reading, input that has no filter key leaves
 * these defaults in place. The array is read and written through JsonArrayPropertyConverter.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class MimeFiltersData
    {
        /// <summary>
        /// Builds the default table grouped by player: "rss" for feed and XML types, then "video",
        /// "flash", "pdf" and "audio", and a single "application" entry at the end.
        /// </summary>
        public MimeFiltersData()
        {
            // Each spelling of a content type is its own row, so "text/xml", "text/xml;" and
            // "text/xml; charset=utf-8" are three separate entries. Charset names appear in both
            // cases as well, for example ISO-8859-1 and iso-8859-1. Every entry uses action 2
            // except the last one, which uses 1, and the "pdf" row is the only one that starts
            // disabled.
            filter = new FilterData[]
            {
                // Site Content Player RSS Files
                new FilterData() { enabled = true, player = "rss", content = "text/xml", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "text/xml;", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "text/xml; charset=utf-8", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "text/xml; charset=windows-1251", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "text/xml; charset=iso-8859-1", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "text/xml;charset=UTF-8", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/xml", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/xml; charset=windows-1251", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/xml; charset=ISO-8859-1", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/atom+xml; charset=utf-8", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/rss+xml; charset=UTF-8", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/rss+xml; charset=ISO-8859-1", action = 2 },
                new FilterData() { enabled = true, player = "rss", content = "application/rss+xml", action = 2 },

                // Internet Video Player
                // -- avi --
                new FilterData() { enabled = true, player = "video", content = "video/avi", action = 2 },
                // -- mpeg --
                new FilterData() { enabled = true, player = "video", content = "video/mpeg", action = 2 },
                new FilterData() { enabled = true, player = "video", content = "video/x-msvideo", action = 2 },
                new FilterData() { enabled = true, player = "video", content = "video/x-ms-wmv", action = 2 },
                // -- quicktime --
                new FilterData() { enabled = true, player = "video", content = "video/quicktime", action = 2 },
                // -- mpg --
                new FilterData() { enabled = true, player = "video", content = "video/x-mpeg", action = 2 },

                // Shockwave Flash
                new FilterData() { enabled = true, player = "flash", content = "application/x-shockwave-flash", action = 2 },

                // Enhanced PDF Document Viewer 
                new FilterData() { enabled = false, player = "pdf", content = "application/pdf", action = 2 },

                // Internet Audio Player
                // -- mp3 --
                new FilterData() { enabled = true, player = "audio", content = "audio/mpeg", action = 2 },
                new FilterData() { enabled = true, player = "audio", content = "audio/x-mpeg", action = 2 },
                new FilterData() { enabled = true, player = "audio", content = "audio/x-mpegurl", action = 2 },
                // -- wav --
                new FilterData() { enabled = true, player = "audio", content = "audio/x-wav", action = 2 },
                // -- wma --
                new FilterData() { enabled = true, player = "audio", content = "audio/x-ms-wma", action = 2 },
                // -- mid --
                new FilterData() { enabled = true, player = "audio", content = "audio/midi", action = 2 },
                // -- aif --
                new FilterData() { enabled = true, player = "audio", content = "audio/x-aiff", action = 2 },

                // Externe Anwendungen ausfuehren
                new FilterData() { enabled = true, player = "application", content = "application/x-ms-application", action = 1 }
            };
        }

        /// <summary>
        /// With DefaultValueHandling.Ignore, the property is left out of the output when it equals
        /// its default, which for this array type is null. An empty array is not null, so it is
        /// still written.
        /// </summary>
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public FilterData[] filter { get; set; }
    }
}
