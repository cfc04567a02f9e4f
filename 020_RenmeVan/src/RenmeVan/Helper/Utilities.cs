using System;
using System.Security.Cryptography;
using System.Text;

namespace RenmeVan.Helper
{
    /// <summary>
    /// Password encryption of the configuration file: the machine's data protection (the kiosk
    /// reads the file on the same machine), as Base64. An empty password stays empty.
    /// </summary>
    public static class Utilities
    {
        public static string EncryptPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return string.Empty;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }

        public static string DecryptPassword(string encryptedPassword)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
                return string.Empty;
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedPassword), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(data);
        }
    }
}
