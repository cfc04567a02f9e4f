/*
 * Maps WebDAV property names within one XML namespace to numeric e_FileProperty ids and reads and
 * writes those properties on file info. An unknown name passed to ParseProperty is given a fresh
 * id from the shared cache, so ids stay distinct across all converters of that cache. Only ids at
 * or above e_FileProperty.Custom are written, set or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV
{
	public class CustomPropertyConverter : IWebDAVPropertyConverter
	{
		/// <summary>
		/// Name to id; the cache serializes this same dictionary when it is disposed.
		/// </summary>
		public readonly Dictionary<string, Int32> PropertyNames;
		readonly CustomPropertyConverterCache customPropertyConverterCache;

		public CustomPropertyConverter(CustomPropertyConverterCache customPropertyConverterCache, string prefix, string nameSpace, Dictionary<string, int> propertyNames)
		{
			this.customPropertyConverterCache = customPropertyConverterCache;
			Namespace = nameSpace;
			Prefix = prefix;
			PropertyNames = propertyNames;
		}

		public string Namespace { get; private set; }
		public string Prefix { get; private set; }

		public IEnumerable<e_FileProperty> DefaultProperties
		{
			get { return PropertyNames.Values.Select(val => (e_FileProperty) val); }
		}

		public string ConvertPropertyToString(e_FileProperty ae_Property)
		{
			// Reverse lookup by linear scan. When nothing matches, the default pair's Key is null,
			// so the enum's own name is used.
			return PropertyNames.FirstOrDefault(pair => pair.Value == (int)ae_Property).Key ?? ae_Property.ToString();
		}

		public e_FileProperty ParseProperty(string as_Property)
		{
			int id;
			if (!PropertyNames.TryGetValue(as_Property, out id))
			{
				// The new name is stored here, so later lookups and the saved file keep this id.
				id = customPropertyConverterCache.GetNextAvailableId();
				PropertyNames.Add(as_Property, id);
			}
			return (e_FileProperty) id;
		}

		public bool TryParseProperty(string as_Property, out e_FileProperty ae_Property)
		{
			int id;
			bool parsed = PropertyNames.TryGetValue(as_Property, out id);
			// On a miss id is 0; the out value only has meaning when true is returned.
			ae_Property = (e_FileProperty)id;
			return parsed;
		}

		public bool TryWriteProperty(XmlWriter ak_Writer, e_FileProperty ae_Property, k_FileInfo ak_FileInfo, bool ab_WriteNameOnly)
		{
			// Built-in properties and values absent from the file info return false and write
			// nothing.
			if (ae_Property < e_FileProperty.Custom || !ak_FileInfo.TryGet(ae_Property, out string val))
				return false;

			// With ab_WriteNameOnly, a null value is passed so the element carries only its name.
			ak_Writer.WriteElementString(Prefix, ConvertPropertyToString(ae_Property), Namespace, ab_WriteNameOnly ? null : val);
			return true;
		}

		public bool TrySetProperty(k_FileInfo ak_FileInfo, e_FileProperty ae_Property, string as_Value)
		{
			if (ae_Property < e_FileProperty.Custom)
				return false;

			// A null value removes the property instead of storing it.
			if (as_Value == null)
				ak_FileInfo.Remove(ae_Property);
			else ak_FileInfo.Set(ae_Property, as_Value);
			return true;
		}

		public bool IsRemovable(e_FileProperty ae_Property)
		{
			if (ae_Property < e_FileProperty.Custom)
				return false;
			return true;
		}

		public bool IsReadonly(e_FileProperty ae_Property)
		{
			return false;
		}
	}
}
