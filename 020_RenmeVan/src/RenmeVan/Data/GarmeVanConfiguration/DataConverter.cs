/*
 * Custom Json.NET converters for the configuration model. DoubleInvariantConverter only writes,
 * and it emits doubles as quoted invariant-culture text. NamedObjectListConverter<T> reads a JSON
 * array, or a single object, into a Dictionary<string,T>. It writes the dictionary's values back
 * as an array, and subclasses choose the key and concrete type for each element in AddObject.
 * CCGatewayConverter is that subclass for gateways. It looks up each element's "@clsid" in the
 * registry built by Gateway.LoadDevices and deserializes the element as the registered type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

using RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes; 

namespace RenmeVan.Data.GarmeVanConfiguration {
    /// <summary>
    /// CanConvert matches exactly typeof(double), so a double? property is not picked up through
    /// CanConvert.
    /// </summary>
    public class DoubleInvariantConverter : JsonConverter
    {
        public override JsonSchema GetSchema()
        {
            return new JsonSchema { Type = JsonSchemaType.Float };
        }

        /// <summary>
        /// With CanRead false, Json.NET reads doubles its default way, so the serializer never
        /// reaches ReadJson.
        /// </summary>
        public override bool CanRead
        { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(double);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
           throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Invariant formatting always uses '.' as the decimal point whatever the machine
            // culture; 1234.5 is written as the raw quoted text "1234.5".
            writer.WriteRawValue(@"""" + String.Format(CultureInfo.InvariantCulture, "{0}", value) + @"""");
        }
    }

    /// <summary>
    /// The base class handles traversal and writing; AddObject only decides the key and type for
    /// one buffered element.
    /// </summary>
    public abstract class NamedObjectListConverter<T> : JsonConverter
    {
        abstract protected void AddObject(Dictionary<string,T> result, JsonReader reader, JsonSerializer serializer, JObject objectContent);

        public override bool CanConvert( Type objectType )
        {
            return typeof(Dictionary<string,T>) == objectType;
        }

        /// <summary>
        /// existingValue is ignored and a fresh dictionary is always returned. A single object
        /// counts as a one-element list, and any other start token, such as null, gives an empty
        /// dictionary.
        /// </summary>
        public override object ReadJson( JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer )
        {
            var result = new Dictionary<string,T>();
            
            if( reader.TokenType == JsonToken.StartObject )
            {
                // The element is buffered as a JObject so AddObject can inspect fields like
                // "@clsid" and still deserialize the same content through subReader.
                var objectContent = serializer.Deserialize<JObject>( reader );
                using( var subReader = objectContent.CreateReader() )
                    AddObject( result, subReader, serializer, objectContent );
            }
            else if( reader.TokenType == JsonToken.StartArray )
            {
                // This steps past StartArray onto the first element, or onto EndArray when the
                // array is empty.
                reader.Read();
                while( reader.TokenType != JsonToken.EndArray )
                {
                    var objectContent = serializer.Deserialize<JObject>( reader );
                    // Deserialize leaves the reader on the element's EndObject; this Read moves to
                    // the next element or to EndArray, which ends the loop.
                    reader.Read();
                    using( var subReader = objectContent.CreateReader() )
                        AddObject( result, subReader, serializer, objectContent );
                }
            }
                
            return result;
        }

        /// <summary>
        /// Only values are written, not keys, since AddObject recovers each key from the content on
        /// read. A null or wrongly typed value gives an empty array.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dict = value as Dictionary<string,T>;

            writer.WriteStartArray();    
            if( dict != null )
            {
                // A node implementing ICustomConfigurationNode is written as its config JObject
                // instead of its own properties.
                foreach( var element in dict.Values )
    			    if ((object)element is ICustomConfigurationNode)
                        serializer.Serialize(writer, ((ICustomConfigurationNode)(object)element).config);
				    else
					    serializer.Serialize(writer, element); 
            }
            writer.WriteEndArray();
        }
    }

    public class CCGatewayConverter : NamedObjectListConverter<Gateway>
    {
        protected override void AddObject(Dictionary<string, Gateway> result, JsonReader reader, JsonSerializer serializer, JObject objectContent)
        {
            // A missing "@clsid" gives null, which matches no registered key, so the element is
            // dropped.
            var clsid = objectContent.Value<string>("@clsid");
            var GatewayDevices = Gateway.LoadDevices();
            foreach (var GatewayDevice in GatewayDevices)
            {
                // An unregistered clsid is skipped without error; a repeated clsid overwrites the
                // earlier entry.
                if (GatewayDevice.Key == clsid)
                {
                    // The prototype supplies only its runtime type. A new instance is built by its
                    // constructor, so constructor defaults apply first and the JSON values then
                    // overwrite them.
                    result[clsid] = serializer.Deserialize(reader, GatewayDevice.Value.GetType()) as Gateway;
                }
            }
        }
    }
   
}
