/*
 * Reads facts from Windows PE image files on disk. GetArchitecture parses the DOS and PE headers
 * directly with a BinaryReader and maps the COFF Machine field to e_ProcessorArchitecture, while
 * GetStringResource maps the file as a data-only module and reads a string-table entry through the
 * Win32 loader. The nested header structs mirror the on-disk layout byte for byte.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Tools
{
    internal static class PEImageHelper
    {
        /// <summary>
        /// Machine field values from the COFF file header, matched by GetArchitecture.
        /// </summary>
        private const UInt16 IMAGE_FILE_MACHINE_I386 = 0x014c;
        private const UInt16 IMAGE_FILE_MACHINE_IA64 = 0x0200;
        private const UInt16 IMAGE_FILE_MACHINE_AMD64 = 0x8664;
        private const UInt16 IMAGE_FILE_MACHINE_ALPHA = 0x0184;
        private const UInt16 IMAGE_FILE_MACHINE_ARM = 0x01C0;
        private const UInt16 IMAGE_FILE_MACHINE_POWERPC = 0x01F0;
        private const UInt16 IMAGE_FILE_MACHINE_ALPHA64 = 0x0284;
        private const UInt16 IMAGE_FILE_MACHINE_CEE = 0xC0EE;
        private const UInt16 IMAGE_DOS_SIGNATURE = 0x5A4D;

        private static void ByteArrayToStructure<T>(byte[] bytes, out T result)
            where T : struct
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, ptr, bytes.Length);
                result = (T) Marshal.PtrToStructure(ptr, typeof (T));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Sequential with Pack = 1 so offsets match the file: the 30 UInt16 fields before it take
        /// 60 bytes, putting e_lfanew at 0x3C, the offset GetArchitecture seeks to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct _IMAGE_DOS_HEADER
        {
            // Part I

            public UInt16 e_magic; // Magic cookie - must be MZ
            public UInt16 e_cblp; // Bytes on last page of file
            public UInt16 e_cp; // Pages in file
            public UInt16 e_crlc; // Relocations
            public UInt16 e_cparhdr; // Size of header in paragraphs
            public UInt16 e_minalloc; // Minimum extra paragraphs needed
            public UInt16 e_maxalloc; // Maximum extra paragraphs needed
            public UInt16 e_ss; // Initial (relative) SS value
            public UInt16 e_sp; // Initial SP value
            public UInt16 e_csum; // Checksum
            public UInt16 e_ip; // Initial IP value
            public UInt16 e_cs; // Initial (relative) CS value
            public UInt16 e_lfarlc; // File address of relocation table
            public UInt16 e_ovno; // Overlay number
            // Part II

            public UInt16 e_res0;
            public UInt16 e_res1;
            public UInt16 e_res2;
            public UInt16 e_res3;
            // Reserved words
            public UInt16 e_oemid; // OEM identifier (for e_oeminfo)
            public UInt16 e_oeminfo; // OEM information; e_oemid specific
            public UInt16 e_res2_0;
            public UInt16 e_res2_1;
            public UInt16 e_res2_2;
            public UInt16 e_res2_3;
            public UInt16 e_res2_4;
            public UInt16 e_res2_5;
            public UInt16 e_res2_6;
            public UInt16 e_res2_7;
            public UInt16 e_res2_8;
            public UInt16 e_res2_9;
            // Reserved words
            public Int32 e_lfanew; // File address of new exe header
        }

        /// <summary>
        /// Follows the four-byte signature in _IMAGE_NT_HEADERS; Machine is its first field, which
        /// is why GetArchitecture reads a UInt16 straight after the signature.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct _IMAGE_FILE_HEADER
        {
            public UInt16 Machine;
            public UInt16 NumberOfSections;
            public UInt32 TimeDateStamp;
            public UInt32 PointerToSymbolTable;
            public UInt32 NumberOfSymbols;
            public UInt16 SizeOfOptionalHeader;
            public UInt16 Characteristics;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct _IMAGE_NT_HEADERS
        {
            public UInt32 Signature;
            public _IMAGE_FILE_HEADER FileHeader;
        }

        /// <summary>
        /// Reads three values only: e_lfanew at 0x3C, the signature at that offset and the Machine
        /// word after it. A file too short for these reads throws EndOfStreamException, while a
        /// wrong signature gives Unknown. Example: e_lfanew 0x80 with bytes 50 45 00 00 64 86 there
        /// yields AMD64.
        /// </summary>
        public static e_ProcessorArchitecture GetArchitecture(string physPath)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(physPath)))
            {
                Stream stream = reader.BaseStream;
                stream.Seek(0x3C, SeekOrigin.Begin);
                Int32 peOffset = reader.ReadInt32();
                stream.Seek(peOffset, SeekOrigin.Begin);
                UInt32 peHead = reader.ReadUInt32();
                if (peHead != 0x00004550) // "PE\0\0", little-endian
                {
                    return e_ProcessorArchitecture.Unknown;
                }

                UInt16 architecture = reader.ReadUInt16();

                switch (architecture)
                {
                    case IMAGE_FILE_MACHINE_I386:
                        return e_ProcessorArchitecture.Intel;

                    case IMAGE_FILE_MACHINE_IA64:
                        return e_ProcessorArchitecture.IA64;

                    case IMAGE_FILE_MACHINE_AMD64:
                        return e_ProcessorArchitecture.AMD64;

                    case IMAGE_FILE_MACHINE_ALPHA:
                        return e_ProcessorArchitecture.Alpha;

                    case IMAGE_FILE_MACHINE_ALPHA64:
                        return e_ProcessorArchitecture.Alpha64;

                    case IMAGE_FILE_MACHINE_POWERPC:
                        return e_ProcessorArchitecture.PPC;

                    case IMAGE_FILE_MACHINE_ARM:
                        return e_ProcessorArchitecture.ARM;

                    // Managed-only (CEE) images and any unlisted machine value are reported as
                    // Unknown.
                    case IMAGE_FILE_MACHINE_CEE:
                    default:
                        return e_ProcessorArchitecture.Unknown;
                }
            }
        }

        /// <summary>
        /// Returns null when the module cannot be loaded or the id has no string entry.
        /// </summary>
        public static string GetStringResource(string physPath, int id)
        {
            // These flags map the file for resource access without running its entry point or
            // resolving its imports.
            IntPtr hInst = Kernel32Lib.LoadLibraryEx(physPath, IntPtr.Zero,
                Kernel32Lib.LoadLibraryExFlags.DONT_RESOLVE_DLL_REFERENCES |
                Kernel32Lib.LoadLibraryExFlags.LOAD_LIBRARY_AS_DATAFILE);
            if (hInst == IntPtr.Zero) return null;
            try
            {
                const int MAX_ID = 1024;
                StringBuilder sb = new StringBuilder(MAX_ID);
                int result = User32Lib.LoadString(hInst, (uint)id, sb, sb.Capacity + 1);
                if (result == 0) return null;
                // LoadString returns the count of characters copied, and setting Length trims the
                // builder to exactly those.
                sb.Length = result;
                return sb.ToString();
            }
            finally
            {
                // Runs on every path after a successful load, including the null return for a
                // missing string.
                Kernel32Lib.FreeLibrary(hInst);
            }
        }
    }
}
