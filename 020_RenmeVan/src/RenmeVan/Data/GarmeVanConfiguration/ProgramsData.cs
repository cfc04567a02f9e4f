/*
 * Describes the programs a configuration can launch: a ProgramsData root holds FileData entries
 * and patcher settings, and each FileData carries run-as and startup credential blocks. Passwords
 * are kept in EncryptedPasswordString objects. The serialized password properties and the plain
 * passwordstring editors go through the same private object, so the order of the constructor's
 * assignments matters. Attributes from RenmeVan.Validation mark required fields, and
 * CustomRequiredIf keys the credential fields on their enabled flag.
 */
#region Using directives
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using RenmeVan.Validation;
#endregion
using System.ComponentModel.DataAnnotations;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class FileData 
    {
        public FileData()
        {
            autostart = false;
            filename = title = screenshotpath = description = "";
            runas = new RunasData();
            startup = new StartupData();
            additionalexe = new string[0];
        }

        /// <summary>
        /// Cache for ProgID; an empty string means no id has been generated yet.
        /// </summary>
        private string pid = "";

        [JsonProperty("@autostart")]
        public bool autostart { get; set; }
        
        [JsonProperty("@filename"), CustomRequired]
        public string filename { get; set; }

        [JsonProperty("@description")]
        public string description { get; set; }

        [JsonProperty("@title"), CustomRequired]
        public string title { get; set; }

        [JsonProperty("@screenshot-path")]
        public string screenshotpath { get; set; }

        [JsonProperty("runas")]
        public RunasData runas { get; set; }

        [JsonProperty("startup")]
        public StartupData startup { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves the property out when the array is null.
        /// </summary>
        [JsonProperty("additional-exe", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public String[] additionalexe { get; set; }


        [JsonIgnore]
        public String ProgID
        {
            get {
                // Generated on the first read and kept for this instance only. It is not
                // serialized, so a reloaded entry gets a different id.
                if (pid == "")
                {
                    pid = Guid.NewGuid().ToString();
                }
                return pid;
            }
        }

        [JsonIgnore]
        public String shortFilename
        {
            get
            {
                // A string of 49 chars or more is cut to 46 chars plus "...", which is 49 in all.
                // A 60-char filename becomes 49 chars, and a 48-char one is returned as is. A null
                // filename returns null.
                return (filename ?? "").Length >= 49 ? filename.Substring(0, 46) + "..." : filename;
            }
        }

        [JsonIgnore]
        public String shortDescription
        {
            get
            {
                // Same rule with a 46-char limit: the result is 43 chars plus "...".
                return (description ?? "").Length >= 46 ? description.Substring(0, 43) + "..." : description;
            }
        }

        [JsonIgnore]
        public String shortTitle
        {
            get
            {
                // Same rule with a 39-char limit: the result is 36 chars plus "...".
                return (title ?? "").Length >= 39 ? title.Substring(0, 36) + "..." : title;
            }
        }
    }

    public class PatcherData
    {
        public PatcherData()
        {
            enabled = true;
            updateurl = "http://www.kioskvendor.example/programpatcher/programpatcher.xml";
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@updateurl")]
        public string updateurl { get; set; }
    }

    public class ProgramsData
    {
        public ProgramsData()
        {
            this.autostartdelay = 10000;
            // Starts as an empty array, not null, so the list can be enumerated right away.
            this.file = new FileData[] { };
            this.patcher = new PatcherData();
            this.enabled = true;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("@autostart-delay")]
        public int autostartdelay { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(JsonArrayPropertyConverter))]
        public FileData[] file { get; set; }

        [JsonProperty("patcher")]
        public PatcherData patcher { get; set; }
    }

    public class RunasData
    {
        public RunasData()
        {
            enabled = false;
            username = "";
            password = new EncryptedPasswordString();
            // Relies on the line above having set _password, because passwordstring writes
            // _password.Value.
            passwordstring = "";
            domainname = "";
            temp = "";
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("username"), CustomRequiredIf("enabled", true)]
        public string username { get; set; }

        /// <summary>
        /// Second, unserialized accessor for username; both accessors read and write the same
        /// value.
        /// </summary>
        [JsonIgnore]
        public string username_dialog
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }


        /// <summary>
        /// Typed as string but stored as EncryptedPasswordString, so both directions go through
        /// that type's implicit conversions.
        /// </summary>
        [JsonProperty("password")]
        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        [JsonIgnore]
        public EncryptedPasswordString _password { get; set; }

        /// <summary>
        /// Plain-text editing view of the same stored password. It is not serialized itself;
        /// changes reach the JSON through the password property.
        /// </summary>
        [JsonIgnore, CustomRequiredIf("enabled", true)]
        public string passwordstring
        {
            get
            {
                return _password.Value;
            }
            set
            {
                _password.Value = value;
            }
        }

        [JsonProperty("domainname")]
        public string domainname { get; set; }

        [JsonIgnore]
        public string temp { get; set; }

    }

    public class StartupData
    {
        public StartupData()
        {
            enabled = false;
            password = new EncryptedPasswordString();
            // Assigns passwordstring_copy first, then passwordstring; both need the objects that
            // the password setter on the line above creates.
            passwordstring = passwordstring_copy = "";
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty("password")]
        public string password
        {
            get
            {
                return _password;
            }
            set
            {
                // Setting the serialized password also resets the copy, so after loading,
                // passwordstring and passwordstring_copy show the same stored value.
                _password = value;
                _password_copy = value;
            }
        }

        [JsonIgnore]
        private EncryptedPasswordString _password;

        /// <summary>
        /// Required when enabled is true, and also checked against a character pattern.
        /// </summary>
        [JsonIgnore]
        [CustomRequiredIf("enabled", true)]
        [CustomRegularExpression("^[0-9a-zA-z]*$", ErrorMessage = "18125")]
        public string passwordstring
        {
            get
            {
                return _password.Value;
            }
            set
            {
                _password.Value = value;
            }
        }

        /// <summary>
        /// Confirmation field that CustomCompare ties to passwordstring. It has its own backing
        /// object, so the two values can differ while they are being edited.
        /// </summary>
        [JsonIgnore]
        [CustomCompare("passwordstring")]
        public string passwordstring_copy { 
            get
            {
                return _password_copy.Value;
            }
            set
            {
                _password_copy.Value = value;
            }
        }
        [JsonIgnore]
        private EncryptedPasswordString _password_copy;
    }
}
