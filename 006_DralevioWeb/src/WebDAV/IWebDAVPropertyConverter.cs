using System.Collections.Generic;
using System.Xml;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV {
	/// <summary>
	/// Interface for supporting custom properties.
	/// </summary>
	public interface IWebDAVPropertyConverter {
		/// <summary>
		/// XML namespace under which this converter's property elements are written.
		/// </summary>
		string Namespace { get; }
		/// <summary>
		/// Prefix paired with Namespace when the property elements are written.
		/// </summary>
		string Prefix { get; }

        /// <summary>
        /// Properties reported when a PROPFIND names no specific properties; may be empty. A name
        /// produced by ConvertPropertyToString should be accepted back by ParseProperty and
        /// TryParseProperty.
        /// </summary>
        IEnumerable<e_FileProperty> DefaultProperties { get; }

        /// <summary>
        /// Converts property specified by an value to a string that uniquelly identifies a property.
        /// </summary>
        string ConvertPropertyToString(e_FileProperty ae_Property);

		/// <summary>
		/// Parses the property name.
		/// </summary>
		/// <param name="as_Property">Property name.</param>
		/// <param name="ae_Property">Parsed value.</param>
		/// <returns>True if the property name was parsed.</returns>
        bool TryParseProperty(string as_Property, out e_FileProperty ae_Property);

        /// <summary>
        /// Converts the string that uniquelly identifies a property to a value argument.
        /// </summary>
        e_FileProperty ParseProperty(string as_Property);

		/// <summary>
		/// Tries to write property to XmlWriter.
		/// </summary>
		/// <param name="ak_Writer">XmlWriter to write to.</param>
		/// <param name="ae_Property">Property which value is to write.Is currently writed node.</param>
		/// <param name="ak_FileInfo">k_FileInfo of target resource.</param>
		/// <param name="ab_WriteNameOnly">Should only property name be writed (read-only response)?</param>
		/// <returns>True if converter can write given property.</returns>
        bool TryWriteProperty(XmlWriter ak_Writer, e_FileProperty ae_Property, k_FileInfo ak_FileInfo, bool ab_WriteNameOnly);

		/// <summary>
		/// Tries to set a property value.
		/// </summary>
		/// <param name="ak_FileInfo">k_FileInfo of target resource.</param>
		/// <param name="ae_Property">Property which value is to set.</param>
		/// <param name="as_Value">Value text to set.</param>
		/// <returns>True if converter can set given property.</returns>
        bool TrySetProperty(k_FileInfo ak_FileInfo, e_FileProperty ae_Property, string as_Value);

		/// <summary>
		/// Checks if given property is removable.
		/// </summary>
		/// <param name="ae_Property">Property name.</param>
		/// <returns>True if property is removable.</returns>
        bool IsRemovable(e_FileProperty ae_Property);

		/// <summary>
		/// Checks if given property is read-only.
		/// </summary>
		/// <param name="ae_Property">Property name.</param>
		/// <returns>True if property is read-only.</returns>
        bool IsReadonly(e_FileProperty ae_Property);
	}
}
