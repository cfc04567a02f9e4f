using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Dralevio.Common.Net
{
    /// <summary>
    /// The dial-up (RAS) phone-book entries of the system. Windows only (rasapi32).
    /// </summary>
    public static class k_DialupHelper
    {
        private const int ERROR_BUFFER_TOO_SMALL = 603;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RASENTRYNAME
        {
            public int dwSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 257)]
            public string szEntryName;
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 261)]
            public string szPhonebookPath;
        }

        [DllImport("rasapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RasEnumEntries(string reserved, string lpszPhonebook, [In, Out] RASENTRYNAME[] lprasentryname, ref int lpcb, out int lpcEntries);

        /// <summary>
        /// The names of all entries of the user's and the common phone book.
        /// </summary>
        public static IEnumerable<string> GetAllConnections()
        {
            int li_Size = Marshal.SizeOf(typeof(RASENTRYNAME));
            RASENTRYNAME[] lk_Entries = new RASENTRYNAME[1];
            lk_Entries[0].dwSize = li_Size;
            int li_Bytes = li_Size, li_Count;
            int li_Error = RasEnumEntries(null, null, lk_Entries, ref li_Bytes, out li_Count);
            if (li_Error == ERROR_BUFFER_TOO_SMALL)
            {
                // The first call tells the size that all entries need.
                lk_Entries = new RASENTRYNAME[li_Bytes / li_Size];
                for (int i = 0; i < lk_Entries.Length; i++)
                    lk_Entries[i].dwSize = li_Size;
                li_Error = RasEnumEntries(null, null, lk_Entries, ref li_Bytes, out li_Count);
            }
            if (li_Error != 0)
                throw new Win32Exception(li_Error);
            List<string> lk_Names = new List<string>(li_Count);
            for (int i = 0; i < li_Count; i++)
                lk_Names.Add(lk_Entries[i].szEntryName);
            return lk_Names;
        }
    }
}
