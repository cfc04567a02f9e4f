/*
 * Holds the main password settings: the quit button, idle deactivation, the stored password, the
 * exit hotkey and a nested secondary password. The password is kept in two EncryptedPasswordString
 * wrappers. The JSON property password sets both wrappers from one string, while passwordstring
 * and passwordstring_copy expose each wrapper's Value, so CustomCompare can check an entry against
 * its repetition. ExitGarmeVan folds the quit button and hotkey state into a single number.
 */
using RenmeVan.Validation;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    using Newtonsoft.Json;
    
    public class PasswordData
    {
        [JsonIgnore]
        public EncryptedPasswordString _password;
        [JsonIgnore]
        private EncryptedPasswordString _password_copy;

        public PasswordData()
        {
            quitbutton = false;
            idledeactivate = false;
            deactivatetime = 60;
            // The password setter has to run before the passwordstring assignment below, because
            // it is what creates the two wrappers those properties write into.
            password = (string)(new EncryptedPasswordString());
            enablegeneralpassword = true;
            passwordstring = passwordstring_copy = "";
            hotkey = new PasswordHotkeyData();
            secondarypassword = new SecondaryPasswordData();
        }

        [JsonProperty("quit-button")]
        public bool quitbutton { get; set; }

        [JsonProperty("idle-deactivate")]
        public bool idledeactivate { get; set; }

        [CustomRequired]
        [JsonProperty("deactivate-time")]
        public int deactivatetime { get; set; }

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

        [JsonProperty("enable-general-password")]
        public bool enablegeneralpassword { get; set; }

        [JsonProperty]
        public PasswordHotkeyData hotkey { get; set; }

        [JsonProperty("secondary-password")]
        public SecondaryPasswordData secondarypassword { get; set; }

        /// <summary>
        /// The getter returns -1 when there is no hotkey, 1 when the quit button is on (whatever
        /// the hotkey state), 0 when the hotkey is off as well, and 2 otherwise; for example,
        /// quitbutton false with hotkey.enabled true gives 2. In the setter, 0 and 1 both disable
        /// the hotkey and reset it to Ctrl+Alt with key 119, and differ only in quitbutton. A value
        /// of 2 enables the hotkey and keeps its keys; any other value changes nothing.
        /// </summary>
        [JsonIgnore]
        public int ExitGarmeVan
        {
            get
            {
                if (hotkey == null)
                {
                    return -1;
                }
                if (quitbutton)
                {
                    return 1;
                }
                if (!quitbutton && !hotkey.enabled)
                {
                    return 0;
                }
                return 2;
            }
            set
            {
                switch (value)
                {
                    case 0:
                        {
                            quitbutton = false;
                            hotkey.enabled = false;
                            hotkey.alt = true;
                            hotkey.ctrl = true;
                            hotkey.text = 119;
                        }
                        break;
                    case 1:
                        {
                            quitbutton = true;
                            hotkey.enabled = false;
                            hotkey.alt = true;
                            hotkey.ctrl = true;
                            hotkey.text = 119;
                        }
                        break;
                    case 2:
                        {
                            quitbutton = false;
                            hotkey.enabled = true;
                        }
                        break;
                }
            }
        }

        [JsonIgnore]
        public string passwordstring
        {
            get { return _password.Value; }
            set { _password.Value = value; }
        }
        [CustomCompare("passwordstring")]
        [JsonIgnore]
        public string passwordstring_copy
        {
            get { return _password_copy.Value; }
            set { _password_copy.Value = value; }
        }
    }
}
