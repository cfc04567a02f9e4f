using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data
{
    public class SafeUrl
    {
        /// <summary>
        /// Matching takes the first entry that is a prefix; no entry is a prefix of another, so
        /// order does not change the result.
        /// </summary>
        public static readonly List<String> protocols        = new List<String>() { "file://",  "http://",  "https://",  "ftp://" };
        public static readonly List<String> protocolsMin     = new List<String>() { "file://",  "http://",  "https://" };
        public static readonly List<String> protocolsPlus    = new List<String>() { "file://",  "http://",  "https://",  "ftp://", "*" };
		public static readonly List<String> protocolsExt     = new List<String>() { "file://",  "http://",  "https://",  "ftp://", "res://", "*" };
		public static readonly List<String> protocolsExtwoStar = new List<String>() { "file://",  "http://",  "https://",  "ftp://", "res://" };

        [JsonIgnore, CustomRequired]
        public String Protocol { get; set; }

        [JsonIgnore]
        private String _Path;
        [JsonIgnore, CustomRequired]
        public String Path
        {
            get
            {
                return _Path;
            }
            set
            {
                String foundProtocol = protocolsExtwoStar.Find(token => value.StartsWith(token));

                if (foundProtocol != null)
                {
                    Protocol = foundProtocol;
                    _Path = value.Remove(0, foundProtocol.Length);
                }
                else
                {
                    _Path = value;
                }
            }
        }

        public SafeUrl()
            : this(String.Empty)
        { }

        public SafeUrl(String value)
        {
            if (value == null)
            {
                value = String.Empty;
            }
            String foundProtocol = protocolsExt.Find(token => value.StartsWith(token));
            if (foundProtocol != null)
            {
                Protocol = foundProtocol;
                _Path = value.Remove(0, foundProtocol.Length);
            }
            else
            {
                this.Protocol = protocols[0];
                this._Path = value;
            }
        }

        public override String ToString()
        {
            return this.Protocol.Trim() + this.Path.Trim();
        }
    }
}
