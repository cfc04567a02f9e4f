using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Schema;
using System.Collections;
using RenmeVan.Data.GarmeVanConfiguration.Plugin.SiteCash_Plugin_Node.Device_Nodes;
using Newtonsoft.Json.Linq;

namespace RenmeVan.Data.GarmeVanConfiguration
{
    /// <summary>
    /// Writes booleans as quoted lowercase strings, for example "true". Reading is disabled, so
    /// input booleans go through the default handling.
    /// </summary>
    public class BooleanLowerCaseConverter : JsonConverter
    {
        public override JsonSchema GetSchema()
        {
            return new JsonSchema { Type = JsonSchemaType.Boolean };
        }

        //needed for serializing to detect that we have a boolean
        //just take it as string because we did not find a option to avoid writing '' around the string "false"/"true"
        //avoid xml requirement to set string to lower case
        //the string resulting from this method gets saved to the file, so it is not converted back later

        public override bool CanRead
        {
            get
            {
                return false;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(bool));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Written raw so the quotes are kept exactly and the value is not escaped a second
            // time.
            writer.WriteRawValue("\"" + value.ToString().ToLower() + "\"");
        }
    }

    //-----begin remove _arr property failure logic-----
    public class JsonArrayPropertyConverter : JsonConverter
    {
        /// <summary>
        /// Adds one JSON token to the list. A scalar of a non-primitive type is wrapped as
        /// {"#text": value} so it binds to a #text property. Tokens of other kinds, such as null,
        /// are skipped.
        /// </summary>
        protected virtual void AddTokenToList(JsonReader reader, JsonSerializer serializer, Type elementType, List<object> objList)
        {
            // Here we have to handle a few special cases:
            // - empty string initialized arrays sometimes come in as being a String type (usually when element type is an enum)
            switch (reader.TokenType)
            {
                case JsonToken.Boolean:
                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                                    if (elementType.IsPrimitive || elementType == typeof(string))
                                    {
                                        objList.Add(serializer.Deserialize(reader, elementType));
                                        break;
                                    }

                                    // The value was already unescaped by the reader, so
                                    // backslashes and quotes are escaped again before the JSON is
                                    // rebuilt.
                                    string jsonValue = "{\"#text\":\""
                                                        + ((reader.Value ?? "").ToString()
                                                                                .Replace("\\", "\\\\") // Escape backslashes in this (already deserialized) string
                                                                                .Replace("\"", "\\\""))
                                                        + "\"}";

                                    // Uses the default settings rather than the passed-in
                                    // serializer, so converters registered on that serializer do
                                    // not apply here.
                                    objList.Add(JsonConvert.DeserializeObject(jsonValue, elementType));
                                    break;
                                case JsonToken.StartObject:
                                    objList.Add(serializer.Deserialize(reader, elementType));
                                    break;
            }   
        }

        protected List<object> GetDeserializedList(JsonReader reader, JsonSerializer serializer, Type elementType)
        {
            var objList = new List<object>();

            // As long as we're not going backwards, we'll just append to the list we got
            var tokenType = reader.TokenType;
            // A single value that is not in an array is accepted as a one-element list.
            if (tokenType == JsonToken.StartArray)
            {
                reader.Read(); // Move on to the first item in the array

                while (reader.TokenType != JsonToken.EndArray)
                {
                    AddTokenToList(reader, serializer, elementType, objList);
                    reader.Read();
                }
            }
            else
            {
                AddTokenToList(reader, serializer, elementType, objList);
            }

            return objList;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsArray;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type elementType = objectType.GetElementType();

            List<object> objList = GetDeserializedList(reader, serializer, elementType);

            // The array's runtime type is the element type, so setting an item of another type
            // throws.
            Array objArray = Array.CreateInstance(elementType, objList.Count); // CreateInstance is used instead of object[] or similar so that we can have the expected item type
            for (int i = 0; i < objList.Count; i++)
            {
                objArray.SetValue(objList[i], i);
            }

            return objArray;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            IEnumerable objects = (IEnumerable)value;

            writer.WriteStartArray();
            foreach (object obj in objects)
            {
                // Custom configuration nodes write their config instead of the wrapper object.
                if (obj is ICustomConfigurationNode) {
                    serializer.Serialize(writer, (obj as ICustomConfigurationNode).config);
                } else {
                    serializer.Serialize(writer, obj);
                }
            }
            writer.WriteEndArray();
        }
    }

    public class CustomConfigObjectArrayConverter : JsonArrayPropertyConverter
    {
        protected override void AddTokenToList(JsonReader reader, JsonSerializer serializer, Type elementType, List<object> objList)
        {
            // Every element becomes a CustomConfigObject, whatever its JSON token kind or the
            // declared element type.
            objList.Add(CustomConfigObjectConverter.CreateFromJObject(reader, serializer));
        }
    }

    //just a wrapper for the CustomConfigObject
    //without retaining the type where it was parsed from ;)
    public class CustomConfigObjectConverter : JsonConverter
    {
        public static CustomConfigObject CreateFromJObject(JsonReader reader, JsonSerializer serializer)
        {
            return new CustomConfigObject(JObject.FromObject(serializer.Deserialize(reader)));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, (value as CustomConfigObject).ToJObject());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return CreateFromJObject(reader, serializer);
        }

        public override bool CanConvert(Type objectType)
        {
            // Claims every type, so this converter must only be attached directly to properties.
            return true;
        }
    }

    public class JsonListPropertyConverter : JsonArrayPropertyConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Throws InvalidOperationException for non-generic types, so it is only usable on
            // properties known to be generic.
            return objectType.GetGenericTypeDefinition() == typeof(List<>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type elementType = objectType.GetGenericArguments()[0];

            IList objList = (IList)Activator.CreateInstance(objectType);

            foreach (object obj in GetDeserializedList(reader, serializer, elementType))
            {
                objList.Add(obj);
            }

            return objList;
        }
    }
    //-----end remove _arr property failure logic-----
}
