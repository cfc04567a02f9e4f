// Stand-in for the kiosk runtime's COM object SKSharedObjectsLib.XMLCrypt, which decrypts
// encrypted configuration files with the kiosk's key. The kiosk runtime is not here and neither is
// its key: HasKey() is false, so plain files are opened as they are, and Decrypt refuses.
using System;

namespace SKSharedObjectsLib
{
    public class XMLCrypt : IXMLCrypt
    {
        public bool HasKey()
        {
            return false;
        }

        public bool Decrypt(object pInput, out object pOutput)
        {
            throw new InvalidOperationException("No key for encrypted configuration files on this machine.");
        }
    }
}
