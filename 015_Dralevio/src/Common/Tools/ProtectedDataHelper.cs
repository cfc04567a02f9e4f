/*
 * Round-trips strings through Windows DPAPI with machine scope: Protect turns UTF-16 bytes into
 * encrypted Base64 and Unprotect reverses each step. Any account on the same computer can decrypt;
 * data from another computer throws CryptographicException, and malformed Base64 throws
 * FormatException.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Dralevio.Common.Tools
{
    public static class ProtectedDataHelper
    {
        public static string Unprotect(string protected64String)
        {
            byte[] protectedData = Convert.FromBase64String(protected64String);
            byte[] unprotected = ProtectedData.Unprotect(protectedData, null,
                DataProtectionScope.LocalMachine);
            return Encoding.Unicode.GetString(unprotected);
        }

        public static string Protect(string unprotectedString)
        {
            byte[] unprotected = Encoding.Unicode.GetBytes(unprotectedString);
            byte[] protectedData = ProtectedData.Protect(unprotected, null,
                DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(protectedData);
        }
    }
}
