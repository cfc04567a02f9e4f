/*
 * Maps four Windows file properties between WebDAV XML element names and k_FileInfo fields. Names
 * come from e_Property member names, and values cross the interface by casting e_Property to and
 * from e_FileProperty. Reading writes the attributes as hex and the times as RFC 1123 text to an
 * XmlWriter. Setting parses those same formats back, and attributes pass through a masked merge in
 * SetFileAttributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Dralevio.Common.FileSystem;
using System.Globalization;
using System.IO;

namespace Dralevio.Web.WebDAV {
    /// <summary>
    /// Implementaion of Win32 WebDAV attributes support.
    /// http://www.webdav.org/specs/draft-hopmann-collection-props-00.html
    /// </summary>
    public partial class Win32PropertyConverter : IWebDAVPropertyConverter {
        /// <summary>
        /// Internal typed enum
        /// </summary>
        internal enum e_Property : int {
            /// <summary>
            /// These numbers travel as e_FileProperty values through casts in every method below,
            /// and the member names are the XML element names, so renaming a member changes the
            /// name on the wire.
            /// </summary>
            Win32FileAttributes   = 2,
            Win32LastModifiedTime = 3,
            Win32CreationTime     = 4,
            Win32LastAccessTime   = 5,
        }

        #region Static Members (Private)
        #region Fields
        /// <summary>
        /// Defines the properties that can be retrieved and loaded in the default PROPFIND request.
        /// </summary>
        private static readonly IEnumerable<e_FileProperty> mk_DefaultProperties =
            new e_FileProperty[] { 
             };
        #endregion

        #region Methods (Utils)
        /// <summary>
        /// Sets the attributes of the source file
        /// </summary>
        /// <param name="ak_FileInfo">Source file system which holds an information about given file.</param>
        /// <param name="as_Attributes">The value for replacing properties</param>
        private static void SetFileAttributes(k_FileInfo ak_FileInfo, string as_Attributes) {
            // Value format -> "20:00"
            var colon = as_Attributes.IndexOf(':');

            // New attributes
            FileAttributes le_NewAttributes = (FileAttributes)(int)uint.Parse(colon != -1 ? as_Attributes.Substring(0, colon) : as_Attributes, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
            // With no attributes yet, the whole parsed value is stored and any mask after the
            // colon is ignored.
            if (ak_FileInfo.HasAttributes == false) {
                ak_FileInfo.Attributes = le_NewAttributes;
                return;
            }

            // Attributes mask
            FileAttributes attrib_mask = FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System;
            // Without a colon the mask stays ReadOnly|Hidden|System; a part that is not hex, or
            // longer than eight digits, makes uint.Parse throw.
            if (colon != -1) {
                attrib_mask = (FileAttributes)(int)uint.Parse(as_Attributes.Substring(colon + 1), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
            }

            // Only ReadOnly Hidden and System are supported
            attrib_mask &= FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System;
            // For the "20:00" form the mask parses to zero, so the existing attributes stay
            // unchanged.
            if (attrib_mask == (FileAttributes)0) {
                return;
            }
            // Only masked bits are replaced: for "21:3" over Hidden|Archive (0x22), (0x22 & ~0x3)
            // | (0x21 & 0x3) gives 0x21, so Hidden is cleared, ReadOnly is set and Archive is
            // kept.
            ak_FileInfo.Attributes = (ak_FileInfo.Attributes & ~attrib_mask) | (le_NewAttributes & attrib_mask);
            // For files, Normal is kept only when no other bit remains; for example, clearing
            // ReadOnly from a file with only ReadOnly leaves 0, which becomes Normal. Directories
            // skip this step.
            if (ak_FileInfo.IsFile) {
                if (ak_FileInfo.Attributes == 0) {
                    ak_FileInfo.Attributes |= FileAttributes.Normal;
                }
                else {
                    ak_FileInfo.Attributes &= ~FileAttributes.Normal;
                }
            }
        }
        #endregion
        #endregion

        #region Fields (Public)
        public static readonly string NS = "http://schemas.microsoft.com/repl/";
        public static readonly string Pre = "Repl";
        #endregion

        #region IWin32CompatibleWebDAVWebDAVSource Members
        
        /// <summary>
        /// TryWriteProperty passes both values to each element it writes.
        /// </summary>
        public string Namespace { get { return NS; } }
        public string Prefix { get { return Pre; } }

        public IEnumerable<e_FileProperty> DefaultProperties { get { return mk_DefaultProperties; } }

        /// <summary>
        /// A value that is not an e_Property member gives its number as text, not a name.
        /// </summary>
        public string ConvertPropertyToString(e_FileProperty ae_Property) {
            e_Property p = (e_Property)ae_Property;
            return p.ToString();
        }
        
        /// <summary>
        /// Case is ignored, and an unknown name throws ArgumentException instead of returning a
        /// failure.
        /// </summary>
        public e_FileProperty ParseProperty(string as_Property) {
            return (e_FileProperty)(e_Property)Enum.Parse(typeof(e_Property), as_Property, true);
        }
        
        public bool TryParseProperty(string as_Property, out e_FileProperty ae_Property) {
            e_Property le_Property;
            // Enum.TryParse also accepts numeric text such as "7", so IsDefined rejects numbers
            // outside the four members; the out value is still assigned when this returns false.
            bool lb_Parsed = Enum.TryParse(as_Property, true, out le_Property) && Enum.IsDefined(typeof(e_Property), le_Property);
            ae_Property = (e_FileProperty)le_Property;
            return lb_Parsed;
        }

        public bool TryWriteProperty(XmlWriter ak_Writer, e_FileProperty ae_Property, k_FileInfo ak_FileInfo, bool ab_WriteNameOnly) {
            // When ab_WriteNameOnly is set, the null value makes each case write an empty element
            // carrying only the name.
            switch ((e_Property)ae_Property) {
                case e_Property.Win32FileAttributes:
                    // Attributes are written as eight lowercase hex digits; ReadOnly|Archive
                    // (0x21) becomes "00000021", the form SetFileAttributes parses back.
                    ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace, 
                        ab_WriteNameOnly ? null : ((uint)ak_FileInfo.Attributes).ToString("x8", NumberFormatInfo.InvariantInfo));
                    break;

                case e_Property.Win32LastModifiedTime:
                    // The "r" pattern is RFC 1123 text ending in GMT; it does no time-zone
                    // conversion, so the Utc properties are used.
                    ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace,
                        ab_WriteNameOnly ? null : ak_FileInfo.LastWriteTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    break;

                case e_Property.Win32CreationTime:
                    ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace,
                        ab_WriteNameOnly ? null : ak_FileInfo.CreationTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    break;

                case e_Property.Win32LastAccessTime:
                    ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace,
                        ab_WriteNameOnly ? null : ak_FileInfo.LastAccessTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));
                    break;

                default:
                    // Unknown properties write nothing, so the caller can try another converter.
                    return false;
            }
            return true;
        }

        public bool TrySetProperty(k_FileInfo ak_FileInfo, e_FileProperty ae_Property, string as_Value) {
            // The cases cast e_Property to e_FileProperty so the incoming value is compared
            // without a conversion.
            switch (ae_Property) {
                case (e_FileProperty)e_Property.Win32FileAttributes: {
                    SetFileAttributes(ak_FileInfo, as_Value);
                    break;
                }

                case (e_FileProperty)e_Property.Win32CreationTime: {
                    // ParseExact with "r" accepts only the form TryWriteProperty emits; other text
                    // throws FormatException instead of returning false.
                    ak_FileInfo.CreationTimeUtc = DateTime.ParseExact(as_Value, "r", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    break;
                }

                case (e_FileProperty)e_Property.Win32LastAccessTime: {
                    ak_FileInfo.LastAccessTimeUtc = DateTime.ParseExact(as_Value, "r", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    break;
                }

                case (e_FileProperty)e_Property.Win32LastModifiedTime: {
                    ak_FileInfo.LastWriteTimeUtc = DateTime.ParseExact(as_Value, "r", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    break;
                }

                default: {
                    // Unknown properties leave ak_FileInfo untouched.
                    return false;
                }
            }
            return true;
        }

        public bool IsRemovable(e_FileProperty ae_Property) {
            // This returns false for any property, including ones this converter does not handle.
            return false;
        }

        public bool IsReadonly(e_FileProperty ae_Property) {
            return false;
        }
        #endregion
    }
}
