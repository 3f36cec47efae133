/*
 * Converts objects to and from BinaryFormatter bytes, and reads a stream into a byte array, each
 * through a MemoryStream that is disposed before the method returns.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Common.Concrete
{
    /// <summary>
    /// Turns a [Serializable] object into bytes and back.
    /// </summary>
    public static class BinaryData
    {
        public static byte[] Serialize<T>(T data)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                // The cast throws InvalidCastException when the bytes hold an object that is not a
                // T.
                return (T) new BinaryFormatter().Deserialize(stream);
            }
        }

        public static byte[] ReadAsBytes(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                // Copies from the stream's current position to its end and leaves the source
                // stream open.
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
