/*
 * Extension helpers that turn an object into a byte array and back with a
 * NetDataContractSerializer, through an in-memory stream.
 */
using System.IO;
using System.Runtime.Serialization;

namespace Telerik.JustCode.Common.Logging
{
    public static class NetDataContractSerializerExtensions
    {
        public static object ToObject(this NetDataContractSerializer serializer, byte[] serializedObject)
        {
            // A null serializer or null input yields null instead of an exception.
            if (serializer == null || serializedObject == null)
            {
                return null;
            }

            using (var memoryStream = new MemoryStream(serializedObject))
            {
                serializer = serializer ?? new NetDataContractSerializer();
                return serializer.Deserialize(memoryStream);
            }
        }

        public static byte[] ToByteArray(this NetDataContractSerializer serializer, object value)
        {
            if (serializer == null || value == null)
            {
                // Null serializer or null value gives a null array rather than serializing.
                return null;
            }

            byte[] serializedObject;

            using (var memoryStream = new MemoryStream())
            {
                serializer = serializer ?? new NetDataContractSerializer();

                serializer.Serialize(memoryStream, value);

                // ToArray copies the stream's contents, so the returned array remains usable after
                // the stream is disposed.
                serializedObject = memoryStream.ToArray();
            }

            return serializedObject;
        }
    }
}
