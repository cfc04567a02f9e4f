using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dralevio.Common.Serialization
{
    /// <summary>
    /// Turns a value into bytes and back.
    /// </summary>
    public interface ISerializer
    {
        byte[] Serialize(object ak_Value);
        object Deserialize(byte[] ak_Data);
    }

    /// <summary>
    /// Makes the serializers of one kind.
    /// </summary>
    public interface ISerializerFactory
    {
        ISerializer Create();
    }

    public sealed class k_SerializerFactory<T> : ISerializerFactory where T : ISerializer, new()
    {
        public static readonly k_SerializerFactory<T> Instance = new k_SerializerFactory<T>();

        public ISerializer Create()
        {
            return new T();
        }
    }

    /// <summary>
    /// Serializes with the BinaryFormatter, so a value must be [Serializable].
    /// </summary>
    public class k_FormatterBinarySerializer : ISerializer
    {
        private readonly BinaryFormatter mk_Formatter = new BinaryFormatter();

        public byte[] Serialize(object ak_Value)
        {
            using (MemoryStream lk_Stream = new MemoryStream())
            {
                mk_Formatter.Serialize(lk_Stream, ak_Value);
                return lk_Stream.ToArray();
            }
        }

        public object Deserialize(byte[] ak_Data)
        {
            using (MemoryStream lk_Stream = new MemoryStream(ak_Data))
                return mk_Formatter.Deserialize(lk_Stream);
        }
    }
}
