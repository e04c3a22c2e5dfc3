/*
 * Implements IDataInput over the reader that Input exposes, so callers can pull primitive values
 * and strings out of the AMF stream being decoded. Each primitive read goes straight to the
 * AMFBinaryReader and advances it. readObject instead hands control back to the Deserializer to
 * decode one complete AMF value. Byte order is a property of that reader, so setEndian affects
 * every later read made through it.
 */
using System;
using System.Text;
using Snowstorm.Serialization.Amf.Base;
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf.Amf3
{
	public class DataInput : IDataInput
	{
		private Input input;
		private Deserializer deserializer;
		private AMFBinaryReader buffer;

		public DataInput(Input input, Deserializer deserializer)
		{
			this.input = input;
			this.deserializer = deserializer;
			// The reader is taken from input once, at construction, and every read method uses it.
			this.buffer = input.getBuffer();
		}

		public ByteOrder getEndian()
		{
			return buffer.Order;
		}

		public void setEndian(ByteOrder endian)
		{
			buffer.Order = endian;
		}

		public Boolean readBoolean()
		{
			return buffer.ReadBoolean();
		}

		public byte readByte()
		{
			return buffer.ReadByte();
		}

		public void readBytes(byte[] bytes)
		{
			// Requests enough bytes to fill the whole array, starting at index 0.
			this.buffer.Read(bytes, 0, bytes.Length);
		}

		public void readBytes(byte[] bytes, int offset)
		{
			// Fills from offset to the end of the array; for example, offset 3 on a 10-byte array
			// requests 7 bytes.
			this.buffer.Read(bytes, offset, bytes.Length - offset);
		}

		public void readBytes(byte[] bytes, int offset, int length)
		{
			this.buffer.Read(bytes, offset, length);
		}

		public double readDouble()
		{
			return buffer.ReadDouble();
		}

		public float readFloat()
		{
			return buffer.ReadSingle();
		}

		public int readInt()
		{
			return buffer.ReadInt32();
		}

		public string readMultiByte(int length, string charSet)
		{
			// charSet is an encoding name resolved by Encoding.GetEncoding, which throws for names
			// it does not know. length counts bytes, not characters.
			Encoding encoding = Encoding.GetEncoding(charSet);
			byte[] result = buffer.ReadBytes(length);
			string value = encoding.GetString(result);
			return value;
		}

		public object readObject()
		{
			// Passes typeof(object) as the target, so the deserializer chooses the CLR type of the
			// decoded value.
			return deserializer.deserialize(input, typeof(object));
		}

		public short readShort()
		{
			return buffer.ReadInt16();
		}

		/// <summary>
		/// The byte is widened to short, so the result always lies between 0 and 255.
		/// </summary>
		public short readUnsignedByte()
		{
			return buffer.ReadByte();
		}

		public uint readUnsignedInt()
		{
			return buffer.ReadUInt32();
		}

		public int readUnsignedShort()
		{
			return buffer.ReadUInt16();
		}

		public string readUTF()
		{
			// A 16-bit unsigned byte count comes before the UTF-8 bytes, the layout writeUTF
			// produces; for example, a prefix of 5 is followed by 5 bytes of text.
			int length = buffer.ReadUInt16();
			string value = this.readUTFBytes(length);
			return value;
		}

		public string readUTFBytes(int length)
		{
			byte[] value = buffer.ReadBytes(length);
			// The bytes are always decoded as UTF-8, whatever encoding is otherwise in use.
			string result = AMF3.CHARSET.GetString(value);
			return result;
		}
	}
}
