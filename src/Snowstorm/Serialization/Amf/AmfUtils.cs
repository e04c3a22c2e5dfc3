using System.IO;
using Snowstorm.Serialization.Amf.Amf3;
using Snowstorm.Serialization.Amf.Base;
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf
{
    /// <summary>
    /// One AMF3 value to and from bytes.
    /// </summary>
    public static class AmfUtils
    {
        public static byte[] Serialize(object value)
        {
            using (var stream = new MemoryStream())
            using (var writer = new AMFBinaryWriter(stream))
            {
                new Serializer().serialize(new Output(writer), value);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The data is plain AMF3 (no AMF0 envelope), so the input is switched to AMF3 first.
        /// </summary>
        public static object Deserialize(byte[] data)
        {
            using (var reader = new AMFBinaryReader(new MemoryStream(data)))
            {
                var input = new Input(reader);
                input.enforceAMF3();
                return new Deserializer().deserialize(input, typeof(object));
            }
        }
    }
}
