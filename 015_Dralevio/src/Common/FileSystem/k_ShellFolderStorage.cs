using System;
using System.Collections.Generic;
using System.Linq;

namespace Dralevio.Common.FileSystem
{
    /// <summary>
    /// The shell's property storage of a file. None of the properties of e_FileProperty is kept
    /// there (they all come from the file system or the request handlers), so no property is
    /// supported and nothing is read.
    /// </summary>
    public class k_ShellFolderStorage : IDisposable
    {
        public k_ShellFolderStorage(string as_PhysPath)
        {
        }

        public static bool IsPropertySupported(e_FileProperty ae_Property)
        {
            return false;
        }

        public IEnumerable<KeyValuePair<e_FileProperty, object>> GetValues(IEnumerable<e_FileProperty> ak_Properties)
        {
            return Enumerable.Empty<KeyValuePair<e_FileProperty, object>>();
        }

        public void Dispose()
        {
        }
    }
}
