/*
 * AMF3 constants used when reading and writing AMF3 data: marker bytes, the integer range the
 * format can hold inline, the kinds of object traits and the UTF-8 charset. Several AMF0 names
 * follow with their AMF0 values. Those values overlap AMF3 markers, so a byte only has meaning
 * once the format being read is known.
 */
using System.Text;

namespace Snowstorm.Serialization.Amf.Amf3
{
	internal class AMF3
	{
		public static System.Text.Encoding CHARSET = System.Text.Encoding.UTF8;

		/// <summary>
		/// -(2^28) = -268435456. With MAX_INTEGER_VALUE = 2^28 - 1 = 268435455, this is the signed
		/// 29-bit range of the AMF3 integer type. Under the AMF3 format, values outside this range
		/// are sent as a TYPE_NUMBER double.
		/// </summary>
		public const long MIN_INTEGER_VALUE = -1 * ((long)1 << 28);
		public const long MAX_INTEGER_VALUE = ((long)1 << 28) - 1;

		public const int LONG_STRING_LENGTH = 65535;

		/// <summary>
		/// Marker bytes 0x00 to 0x0C are the core AMF3 value types.
		/// </summary>
		public const byte TYPE_UNDEFINED = 0x00;
		public const byte TYPE_NULL = 0x01;
		public const byte TYPE_BOOLEAN_FALSE = 0x02;
		public const byte TYPE_BOOLEAN_TRUE = 0x03;
		public const byte TYPE_INTEGER = 0x04;
		public const byte TYPE_NUMBER = 0x05;
		public const byte TYPE_STRING = 0x06;
		public const byte TYPE_XML_DOCUMENT = 0x07;
		public const byte TYPE_DATE = 0x08;
		public const byte TYPE_ARRAY = 0x09;
		public const byte TYPE_OBJECT = 0x0A;
		public const byte TYPE_XML = 0x0B;
		/// <summary>
		/// This is the same byte as TYPE_DICTIONARY below; in AMF0 this marker announces that an
		/// AMF3 value follows.
		/// </summary>
		public const byte TYPE_AMF3_OBJECT = 0x11;

		public const byte TYPE_BYTEARRAY = 0x0C;

		/// <summary>
		/// The typed-vector markers take 0x0D to 0x10.
		/// </summary>
		public const byte TYPE_VECTOR_INT = 0x0D;
		public const byte TYPE_VECTOR_UINT = 0x0E;
		public const byte TYPE_VECTOR_NUMBER = 0x0F;
		public const byte TYPE_VECTOR_OBJECT = 0x10;

		public const byte TYPE_DICTIONARY = 0x11;

		/// <summary>
		/// These are not marker bytes. Their values repeat 0x00 to 0x03, so they should only be
		/// compared in the context of an object header.
		/// </summary>
		public const byte TYPE_OBJECT_PROPERTY = 0x00;
		public const byte TYPE_OBJECT_EXTERNALIZABLE = 0x01;
		public const byte TYPE_OBJECT_VALUE = 0x02;
		public const byte TYPE_OBJECT_PROXY = 0x03;

		/// <summary>
		/// AMF0 values under AMF0 names. For example, TYPE_BOOLEAN equals TYPE_NULL and
		/// TYPE_REFERENCE equals TYPE_XML_DOCUMENT.
		/// </summary>
		public const byte TYPE_BOOLEAN = 0x01;
		public const byte TYPE_MOVIECLIP = 0x04;
		public const byte TYPE_REFERENCE = 0x07;
		public const byte TYPE_MIXED_ARRAY = 0x08;
		public const byte TYPE_END_OF_OBJECT = 0x09;
		public const byte TYPE_LONG_STRING = 0x0C;
		public const byte TYPE_UNSUPPORTED = 0x0D;
		public const byte TYPE_RECORDSET = 0x0E;
		public const byte TYPE_CLASS_OBJECT = 0x10;

		public const byte VALUE_TRUE = 0x01;
		public const byte VALUE_FALSE = 0x00;
	}
}
