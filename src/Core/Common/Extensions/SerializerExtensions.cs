using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.Common.Extensions
{
    /// <summary>
    /// Writes and reads an object as one string (the serializer's XML), as the modules store their
    /// data in the engine's data stream; a value that cannot be written or read is left out and logged.
    /// </summary>
    public static class SerializerExtensions
    {
        public static bool TrySerialize(this XmlObjectSerializer serializer, object value, Action<string> write)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    serializer.WriteObject(stream, value);
                    write(Encoding.UTF8.GetString(stream.ToArray()));
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex, "Cannot serialize " + value);
                return false;
            }
        }

        public static bool TryDeserialize<T>(this XmlObjectSerializer serializer, Func<string> read, ref T value)
        {
            string text = read();
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                {
                    value = (T)serializer.ReadObject(stream);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex, "Cannot deserialize " + typeof(T).Name);
                return false;
            }
        }
    }
}
