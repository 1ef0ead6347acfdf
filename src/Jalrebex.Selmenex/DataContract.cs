/*
 * Converts objects of any type T to and from XML with DataContractSerializer, working through
 * in-memory streams. DeserializeString encodes its input as UTF-8 and hands off to
 * DeserializeByteArray, so both read paths share one implementation.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Jalrebex.Selmenex
{
    /// <summary>
    /// DataContractSerializer reads and writes, as the backend exchanges them.
    /// </summary>
    public static class DataContract
    {
        public static T DeserializeString<T>(string xml)
        {
            return DeserializeByteArray<T>(Encoding.UTF8.GetBytes(xml));
        }

        public static T DeserializeByteArray<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }

        public static byte[] SerializeByteArray<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                // ToArray copies only the bytes written, whatever the stream's buffer capacity.
                return stream.ToArray();
            }
        }
    }
}
