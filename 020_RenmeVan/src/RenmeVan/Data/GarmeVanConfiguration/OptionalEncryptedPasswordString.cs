/*
 * A password text whose "@encrypted" flag decides how "#text" maps onto the wrapped
 * EncryptedPasswordString.
 */
using Newtonsoft.Json;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    public class OptionalEncryptedPasswordString
    {
        [JsonProperty("@encrypted")]
        public bool encrypted { get; set; }

        [JsonProperty("#text")]
        public string text
        {
            // When encrypted, the text comes from a cast; otherwise the stored Value is returned
            // as is. Json.NET applies properties in reading order, so a "#text" that appears
            // before "@encrypted" is handled under the flag's current value.
            get { return encrypted ? (string)EncryptedPasswordString : EncryptedPasswordString.Value; }
            // Encrypted mode replaces the whole object; plain mode writes into the existing one.
            set { if (encrypted) EncryptedPasswordString = (EncryptedPasswordString)value; else EncryptedPasswordString.Value = value; }
        }

        [JsonIgnore]
        public EncryptedPasswordString EncryptedPasswordString { get; set; }

        public OptionalEncryptedPasswordString()
        {
            encrypted = true;
            EncryptedPasswordString = new EncryptedPasswordString() { Value = "" };
        }

        public OptionalEncryptedPasswordString(string value)
        {
            EncryptedPasswordString = new EncryptedPasswordString() ;
            // encrypted is still false here, so value goes straight into Value; only afterwards is
            // the flag set to true.
            text = value;
            encrypted = true;
        }

        static public implicit operator OptionalEncryptedPasswordString(string value)
        {
            return new OptionalEncryptedPasswordString(value);
        }
    }
}
