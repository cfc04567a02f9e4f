/*
 * Holds the secondary password and the actions it permits: quit, shutdown, reboot, logout and a
 * sitecashadmin flag. It keeps the same pair of password wrappers as PasswordData. Both are filled
 * together by the password setter and compared through passwordstring_copy.
 */
using Newtonsoft.Json;
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class SecondaryPasswordData
    {
        [JsonIgnore]
        public EncryptedPasswordString _password;
        [JsonIgnore]
        private EncryptedPasswordString _password_copy;
        public SecondaryPasswordData()
        {
            enabled = false;
            // As in PasswordData, the password setter runs first so that both wrappers exist
            // before their Value is cleared.
            password = (string)(new EncryptedPasswordString());
            passwordstring = passwordstring_copy = "";
            quit = false;
            // Shutdown and reboot start allowed; quit, logout and sitecashadmin start off.
            shutdown = true;
            reboot = true;
            logout = false;
            sitecashadmin = false;
        }

        [JsonProperty("@enabled")]
        public bool enabled { get; set; }

        [JsonProperty]
        public string password
        {
            get { return (string)_password; }
            set
            {
                _password = (EncryptedPasswordString)value;
                _password_copy = (EncryptedPasswordString)value;
            }
        }

        /// <summary>
        /// The password is required only while enabled is true, so a disabled secondary password
        /// may stay empty.
        /// </summary>
        [CustomRequiredIf("enabled", true)]
        [JsonIgnore]
        public string passwordstring
        {
            get { return _password.Value; }
            set { _password.Value = value; }
        }

        [JsonProperty]
        public bool quit { get; set; }

        [JsonProperty]
        public bool shutdown { get; set; }

        [JsonProperty]
        public bool reboot { get; set; }

        [JsonProperty]
        public bool logout { get; set; }

        [JsonProperty]
        public bool sitecashadmin { get; set; }

        [JsonIgnore]
        [CustomCompare("passwordstring")]
        public string passwordstring_copy
        {
            get { return _password_copy.Value; }
            set { _password_copy.Value = value; }
        }
    }
}
