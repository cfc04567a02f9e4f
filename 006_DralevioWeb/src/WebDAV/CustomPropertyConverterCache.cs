/*
 * Keeps one CustomPropertyConverter per namespace plus the id counter they all draw from, loading
 * both from an XML file at construction and writing them back on Dispose. If the file is missing
 * it starts empty. Otherwise it rebuilds each converter and raises the counter to the highest
 * stored id, so newly issued ids never collide with saved ones. Changes are persisted only when
 * Dispose runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Dralevio.Common.FileSystem;

namespace Dralevio.Web.WebDAV
{
	public class CustomPropertyConverterCache : IDisposable
	{
		private readonly string storagePath;
		readonly IFileSystem fileSystem;
		int maxId;
		readonly Dictionary<string, CustomPropertyConverter> converters;

		public CustomPropertyConverterCache(IFileSystem fileSystem, string storagePath)
		{
			this.fileSystem = fileSystem;
			this.storagePath = storagePath;
			// Interlocked.Increment returns the incremented value, so the first id issued is
			// Custom + 2.
			maxId = (int)e_FileProperty.Custom + 1;	// pad one for legacy property names
			if (!this.fileSystem.Exists(this.storagePath))
			{
				converters = new Dictionary<string, CustomPropertyConverter>();
				return;
			}

			CustomPropertyConvertersData deserializedData;
			using(var readStream = fileSystem.OpenRead(storagePath))
				deserializedData = (CustomPropertyConvertersData)new XmlSerializer(typeof(CustomPropertyConvertersData)).Deserialize(readStream);

			converters = new Dictionary<string, CustomPropertyConverter>(deserializedData.Converters.Length);
			foreach (var deserializedDatum in deserializedData.Converters)
			{
				var converter = new CustomPropertyConverter(this, deserializedDatum.Prefix, deserializedDatum.Namespace, 
					deserializedDatum.PropertyNames.ToDictionary(pair => pair.Name, pair => pair.PropertyKey));
				// Max throws on an empty sequence, hence the count check.
				if (converter.PropertyNames.Count != 0)
					maxId = Math.Max(maxId, converter.PropertyNames.Max(prop => prop.Value));
				// Add throws if the file holds two converters with the same namespace.
				converters.Add(converter.Namespace, converter);
			}
		}

		public int GetNextAvailableId()
		{
			// Atomic, so concurrent ParseProperty calls on different converters get distinct ids.
			return Interlocked.Increment(ref maxId);
		}

		public CustomPropertyConverter EnsureConverter(string nameSpace)
		{
			CustomPropertyConverter converter;
			lock (converters)
			{
				if (!converters.TryGetValue(nameSpace, out converter))
					converters.Add(nameSpace, converter = new CustomPropertyConverter(this, null, nameSpace, new Dictionary<string, int>()));
			}
			return converter;
		}

		public bool TryGetConverter(string nameSpace, out CustomPropertyConverter converter)
		{
			lock (converters)
			{
				return converters.TryGetValue(nameSpace, out converter);
			}
		}

		public void Dispose()
		{
			// The snapshot is taken under the lock; the file write happens after it is released.
			var valueToStore = new CustomPropertyConvertersData();
			lock (converters)
			{
				valueToStore.Converters = converters.Values.Select(converter => new CustomPropertyConvertersData.Converter
				{
					Namespace = converter.Namespace,
					Prefix = converter.Prefix,
					PropertyNames = converter.PropertyNames.Select(prop => new CustomPropertyConvertersData.Converter.PropertyName
					{
						Name = prop.Key,
						PropertyKey = prop.Value
					}).ToArray()
				}).ToArray();
			}
			// FileMode.Create truncates any existing file before the new content is written.
			using(var writeStream = fileSystem.Open(storagePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
				new XmlSerializer(typeof(CustomPropertyConvertersData)).Serialize(writeStream, valueToStore);
		}

		/// <summary>
		/// Stored files are read and written with this root name, so changing it makes existing
		/// files unreadable.
		/// </summary>
		[XmlRoot("Convertes")]
		public class CustomPropertyConvertersData
		{
			[XmlArray("Converters")]
			[XmlArrayItem("Converter")]
			public Converter[] Converters;
			[XmlRoot]
			public class Converter
			{
				[XmlAttribute]
				public string Namespace;
				[XmlAttribute]
				public string Prefix;
				[XmlArray("PropertyNames")]
				[XmlArrayItem("Name")]
				public PropertyName[] PropertyNames;
				[XmlRoot]
				public class PropertyName
				{
					/// <summary>
					/// The id is stored as an attribute and the property name as the element's
					/// text.
					/// </summary>
					[XmlAttribute]
					public int PropertyKey;
					[XmlText]
					public string Name;
				}
			}
		}
	}
}
