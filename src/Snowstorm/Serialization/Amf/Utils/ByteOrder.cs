namespace Snowstorm.Serialization.Amf.Utils
{
    /// <summary>
    /// Byte order of the multi-byte numbers read and written by AMFBinaryReader/AMFBinaryWriter.
    /// AMF itself is big-endian.
    /// </summary>
    public sealed class ByteOrder
    {
        public static readonly ByteOrder BIG_ENDIAN = new ByteOrder("BIG_ENDIAN");
        public static readonly ByteOrder LITTLE_ENDIAN = new ByteOrder("LITTLE_ENDIAN");

        private readonly string name;

        private ByteOrder(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
