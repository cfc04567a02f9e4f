/*
 * Turns a JSON response stream into an object of a chosen type. When that fails, it reads the same
 * stream as a RestError body and throws its Description as an exception. A JsonDeserializer built
 * with a null type has no serializer, so every Deserialize call goes straight to the error path.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using QuaraFen.Shared.Logger;
using Serial=System.Runtime.Serialization;

namespace QuaraFen.Shared.Web
{
    [Serial.DataContract(Namespace = "")]
    public class RestError
    {
        [Serial.DataMember]
        public string StatusCode { get; set; }

        [Serial.DataMember]
        public string Description { get; set; }
    }
    public class JsonDeserializer
    {
        static DataContractJsonSerializer errorSerializer = new DataContractJsonSerializer(typeof (RestError));

        private DataContractJsonSerializer serializer;
        private Type resultType;

        public JsonDeserializer(Type objectType)
        {
            resultType = objectType;
            if (resultType != null)
                serializer = new DataContractJsonSerializer(resultType);
        }

        /// <summary>
        /// The stream must support seeking, because the error path rewinds it to position 0 after
        /// the typed read has consumed part of it.
        /// </summary>
        public object Deserialize(Stream responseStream)
        {
            if (serializer != null)
            {
                try
                {
                    return serializer.ReadObject(responseStream);
                }
                catch (Exception e)
                {
                    try
                    {
                        // If the body is not a RestError either, this throws, the empty catch
                        // swallows it, and the original read exception is thrown instead.
                        e = DeserializeException(responseStream);
                    }
                    catch
                    {
                    }
                    throw e;
                }
            }
            throw DeserializeException(responseStream);
        }

        public Type ResultType
        {
            get { return resultType; }
        }

        private Exception DeserializeException(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var error = (RestError)errorSerializer.ReadObject(stream);
            return new Exception(error.Description);
        }
    }
}
