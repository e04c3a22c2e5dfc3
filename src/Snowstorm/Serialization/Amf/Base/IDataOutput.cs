/*
 * Declares the writes paired with IDataInput's reads, so a body written with these calls in one
 * order can be read back with the matching reads in the same order; setEndian sets how multi-byte
 * numbers are laid out.
 */
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// What an IExternalizable writes its body with.
    /// </summary>
    public interface IDataOutput
    {
        ByteOrder getEndian();
        void setEndian(ByteOrder endian);
        void writeBoolean(bool value);
        void writeByte(byte value);
        void writeBytes(byte[] bytes);
        void writeBytes(byte[] bytes, int offset);
        void writeBytes(byte[] bytes, int offset, int length);
        void writeDouble(double value);
        void writeFloat(float value);
        void writeInt(int value);
        void writeMultiByte(string value, string encoding);
        void writeObject(object value);
        void writeShort(short value);
        void writeUnsignedInt(uint value);
        void writeUTF(string value);
        void writeUTFBytes(string value);
    }
}
