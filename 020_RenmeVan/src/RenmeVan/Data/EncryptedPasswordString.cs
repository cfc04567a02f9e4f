/*
 * Holds a password only in encrypted form: Value encrypts on set and decrypts on get through
 * Utilities, while the implicit conversions pass the stored encrypted text through unchanged in
 * both directions.
 */
using System;
using Newtonsoft.Json;
using RenmeVan.Helper;

namespace RenmeVan.Data
{
    public class EncryptedPasswordString
    {
        public String Value
        {
            get
            {
                return Utilities.DecryptPassword(encryptedPassword);
            }
            set
            {
                encryptedPassword = Utilities.EncryptPassword(value);
            }
        }

        private String encryptedPassword;

        #region Implicit cast operators

        public static implicit operator EncryptedPasswordString(String value)
        {
            return new EncryptedPasswordString { encryptedPassword = value };
        }

        public static implicit operator String(EncryptedPasswordString passwordString)
        {
            return passwordString.encryptedPassword;
        }

        #endregion
    }
}
