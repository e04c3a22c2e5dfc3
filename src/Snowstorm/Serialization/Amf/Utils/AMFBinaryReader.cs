/*
 * Makes BinaryReader's 16-, 32- and 64-bit integer and floating-point reads follow a byte order
 * that can be changed, with big-endian as the default. In big-endian mode each override decodes a
 * fully read block of bytes with BinaryPrimitives; in little-endian mode it falls back to the base
 * reader. Changing Order between reads affects only the later calls.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace Snowstorm.Serialization.Amf.Utils
{
    /// <summary>
    /// A BinaryReader whose multi-byte numbers follow Order (big-endian by default, as AMF wants).
    /// </summary>
    public class AMFBinaryReader : BinaryReader
    {
        public AMFBinaryReader(Stream stream)
            : base(stream)
        {
            Order = ByteOrder.BIG_ENDIAN;
        }

        public ByteOrder Order { get; set; }

        private bool IsBigEndian
        {
            get { return Order == ByteOrder.BIG_ENDIAN; }
        }

        /// <summary>
        /// BinaryReader.ReadBytes returns a shorter array at the end of the stream instead of
        /// throwing, so the length check makes a truncated number fail with EndOfStreamException,
        /// as the base readers do.
        /// </summary>
        private ReadOnlySpan<byte> ReadFully(int count)
        {
            byte[] bytes = ReadBytes(count);
            if (bytes.Length < count)
                throw new EndOfStreamException();
            return bytes;
        }

        public override short ReadInt16()
        {
            // For the bytes 00 01, the big-endian path yields 1, while the base little-endian read
            // yields 256.
            return IsBigEndian ? BinaryPrimitives.ReadInt16BigEndian(ReadFully(2)) : base.ReadInt16();
        }

        public override ushort ReadUInt16()
        {
            return IsBigEndian ? BinaryPrimitives.ReadUInt16BigEndian(ReadFully(2)) : base.ReadUInt16();
        }

        public override int ReadInt32()
        {
            return IsBigEndian ? BinaryPrimitives.ReadInt32BigEndian(ReadFully(4)) : base.ReadInt32();
        }

        public override uint ReadUInt32()
        {
            return IsBigEndian ? BinaryPrimitives.ReadUInt32BigEndian(ReadFully(4)) : base.ReadUInt32();
        }

        public override long ReadInt64()
        {
            return IsBigEndian ? BinaryPrimitives.ReadInt64BigEndian(ReadFully(8)) : base.ReadInt64();
        }

        public override float ReadSingle()
        {
            return IsBigEndian ? BinaryPrimitives.ReadSingleBigEndian(ReadFully(4)) : base.ReadSingle();
        }

        public override double ReadDouble()
        {
            return IsBigEndian ? BinaryPrimitives.ReadDoubleBigEndian(ReadFully(8)) : base.ReadDouble();
        }
    }
}
