/*
 * Implements IDataOutput over the writer obtained from Output, so callers can emit primitive
 * values and strings into the AMF stream being built. writeObject passes a whole value to the
 * Serializer instead. Writes go to the AMFBinaryWriter in the order they are called, so a reader
 * must consume fields in the same sequence and with the same byte order. setEndian changes that
 * writer's Order for all later writes. Strings are encoded as UTF-8 unless writeMultiByte names
 * another encoding.
 */
using System.Text;
using Snowstorm.Serialization.Amf.Base;
using Snowstorm.Serialization.Amf.Utils;
using System;

namespace Snowstorm.Serialization.Amf.Amf3
{
	public class DataOutput : IDataOutput
	{
		private Output output;
		private Serializer serializer;
		private AMFBinaryWriter buffer;

		public DataOutput(Output output, Serializer serializer)
		{
			this.output = output;
			this.serializer = serializer;
			this.buffer = output.getBuffer();
		}

		public ByteOrder getEndian()
		{
			return buffer.Order;
		}

		public void setEndian(ByteOrder endian)
		{
			buffer.Order = endian;
		}

		/// <summary>
		/// The cast makes overload resolution use BinaryWriter's Write(byte) signature, so a single
		/// byte is written: 1 for true, 0 for false.
		/// </summary>
		public void writeBoolean(bool value)
		{
			((System.IO.BinaryWriter)this.buffer).Write(((byte)(value ? 1 : 0)));
		}

		public void writeByte(byte value)
		{
			((System.IO.BinaryWriter)this.buffer).Write(value);
		}

		public void writeBytes(byte[] bytes)
		{
			this.buffer.Write(bytes);
		}

		public void writeBytes(byte[] bytes, int offset)
		{
			// Writes from offset to the end of the array; for example, offset 3 on a 10-byte array
			// writes 7 bytes.
			this.buffer.Write(bytes, offset, bytes.Length - offset);
		}

		public void writeBytes(byte[] bytes, int offset, int length)
		{
			this.buffer.Write(bytes, offset, length);
		}

		public void writeDouble(double value)
		{
			this.buffer.Write(value);
		}

		public void writeFloat(float value)
		{
			this.buffer.Write(value);
		}

		public void writeInt(int value)
		{
			this.buffer.Write(value);
		}

		public void writeMultiByte(string value, string encoding)
		{
			// Encoding.GetEncoding throws for an unknown name. No length prefix is written, so the
			// reader must already know the byte count.
			System.Text.Encoding encoding1 = Encoding.GetEncoding(encoding);
			byte[] bytes = encoding1.GetBytes(value);
			buffer.Write(bytes);
		}

		public void writeObject(object value)
		{
			// Encodes value as one complete AMF value, using the state held by output.
			serializer.serialize(output, value);
		}

		public void writeShort(short value)
		{
			this.buffer.Write(value);
		}

		public void writeUnsignedInt(uint value)
		{
			this.buffer.Write(value);
		}

		public void writeUTF(string value)
		{
			byte[] bytes = AMF3.CHARSET.GetBytes(value);
			// Convert.ToUInt16 throws OverflowException above 65535 bytes, so an oversized string
			// fails rather than being truncated. The unchecked cast turns a count such as 40000
			// into the short -25536; its two bytes are the same unsigned count that readUTF reads
			// back.
			this.buffer.Write(unchecked((short)Convert.ToUInt16(bytes.Length)));
			this.buffer.Write(bytes);
		}

		public void writeUTFBytes(string value)
		{
			// Writes no length prefix, so the reader has to pass the byte count to readUTFBytes.
			this.buffer.Write(AMF3.CHARSET.GetBytes(value));
		}
	}
}
