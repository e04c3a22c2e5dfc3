/*
 * Declares the primitive reads an externalizable object's body is built from, with a settable byte
 * order for multi-byte values and readObject for nested values.
 */
using System;
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// What an IExternalizable reads its body with.
    /// </summary>
    public interface IDataInput
    {
        ByteOrder getEndian();
        void setEndian(ByteOrder endian);
        Boolean readBoolean();
        byte readByte();
        void readBytes(byte[] bytes);
        void readBytes(byte[] bytes, int offset);
        void readBytes(byte[] bytes, int offset, int length);
        double readDouble();
        float readFloat();
        int readInt();
        string readMultiByte(int length, string charSet);
        object readObject();
        short readShort();
        /// <summary>
        /// An unsigned byte comes back as short, which is wide enough for 0 to 255 without a sign.
        /// </summary>
        short readUnsignedByte();
        uint readUnsignedInt();
        int readUnsignedShort();
        string readUTF();
        string readUTFBytes(int length);
    }
}
