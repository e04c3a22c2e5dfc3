/*
 * Makes BinaryWriter's 16-, 32- and 64-bit integer and floating-point writes follow a byte order
 * that can be changed, with big-endian as the default. In big-endian mode each override encodes
 * the value into a small stack buffer with BinaryPrimitives and writes those raw bytes; in
 * little-endian mode it defers to the base writer. Changing Order affects only the writes made
 * after it.
 */
using System;
using System.Buffers.Binary;
using System.IO;

namespace Snowstorm.Serialization.Amf.Utils
{
    /// <summary>
    /// A BinaryWriter whose multi-byte numbers follow Order (big-endian by default, as AMF wants).
    /// </summary>
    public class AMFBinaryWriter : BinaryWriter
    {
        public AMFBinaryWriter(Stream stream)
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
        /// Single-byte writes such as Write(byte) and Write(bool) are not overridden, since byte
        /// order has no effect on a single byte.
        /// </summary>
        public override void Write(short value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            // Using a stack buffer avoids a heap allocation for every number written.
            Span<byte> bytes = stackalloc byte[2];
            BinaryPrimitives.WriteInt16BigEndian(bytes, value);
            // This call resolves to the span overload, which copies the raw bytes, not back to
            // this method, so there is no recursion.
            Write(bytes);
        }

        public override void Write(ushort value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[2];
            BinaryPrimitives.WriteUInt16BigEndian(bytes, value);
            Write(bytes);
        }

        public override void Write(int value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(bytes, value);
            // Writing 1 here emits 00 00 00 01, while the base writer would emit 01 00 00 00.
            Write(bytes);
        }

        public override void Write(uint value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(bytes, value);
            Write(bytes);
        }

        public override void Write(long value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[8];
            BinaryPrimitives.WriteInt64BigEndian(bytes, value);
            Write(bytes);
        }

        public override void Write(float value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteSingleBigEndian(bytes, value);
            Write(bytes);
        }

        public override void Write(double value)
        {
            if (!IsBigEndian) { base.Write(value); return; }
            Span<byte> bytes = stackalloc byte[8];
            BinaryPrimitives.WriteDoubleBigEndian(bytes, value);
            Write(bytes);
        }
    }
}
