/*
 * Reads one type code from the stream and hands the value to the Input reader for that kind,
 * passing along the target type the caller wants. Composite readers get this Deserializer back, so
 * each nested member is read by another deserialize call, walking the value tree recursively.
 * Input owns the stream position.
 */
using System;
using Snowstorm.Serialization.Amf.Amf3;
using Snowstorm.Serialization.Amf.Exceptions;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// Reads one value: takes the normalized type code from Input.readDataType and calls the
    /// matching Input reader (which comes back here for the members of arrays, objects and
    /// dictionaries).
    /// </summary>
    public class Deserializer
    {
        // Codes returned by Input.readDataType in AMF3 mode (and, where they mean the same, AMF0).
        private const byte NULL = 0x01;
        private const byte BOOLEAN = 0x02;
        private const byte NUMBER = 0x03;
        private const byte STRING = 0x04;
        private const byte DATE = 0x05;
        private const byte ARRAY = 0x06;
        private const byte MIXED_ARRAY = 0x07;
        private const byte OBJECT = 0x09;
        private const byte BYTEARRAY = 0x10;
        private const byte VECTOR_INT = 0x3D;
        private const byte VECTOR_UINT = 0x3E;
        private const byte VECTOR_NUMBER = 0x3F;
        private const byte VECTOR_OBJECT = 0x40;
        private const byte DICTIONARY = 0x41;
        private const byte INTEGER = 0x70;

        public Deserializer()
        {
        }

        /// <summary>
        /// The stream must be positioned on a type marker: readDataType consumes it and the chosen
        /// reader consumes the body that follows.
        /// </summary>
        public object deserialize(Input input, Type target)
        {
            byte type = input.readDataType();
            switch (type)
            {
                case NULL:
                    return input.readNull(target);
                case BOOLEAN:
                    return input.readBoolean(target);
                case INTEGER:
                    return input.readInteger(target);
                case NUMBER:
                    return input.readNumber(target);
                case STRING:
                    return input.readString(target);
                case DATE:
                    return input.readDate(target);
                case ARRAY:
                    // Array, mixed array, object and dictionary readers receive this instance so
                    // they can read their members through deserialize in turn.
                    return input.readArray(this, target);
                case MIXED_ARRAY:
                    return input.readMap(this, target);
                case OBJECT:
                    return input.readObject(this, target);
                case BYTEARRAY:
                    return input.readByteArray(target);
                // Vector readers take no target, so their result type is whatever they produce,
                // regardless of what the caller asked for.
                case VECTOR_INT:
                    return input.readVectorInt();
                case VECTOR_UINT:
                    return input.readVectorUInt();
                case VECTOR_NUMBER:
                    return input.readVectorNumber();
                case VECTOR_OBJECT:
                    return input.readVectorObject();
                case DICTIONARY:
                    return input.readDictionary(this, target);
                // Any code not listed, such as 0x08 or 0x0A, ends the read with an exception; the
                // code prints as two hex digits, so 10 becomes "0x0A".
                default:
                    throw new DeserializationException(string.Format("Unsupported AMF data type (code 0x{0:X2}).", type));
            }
        }
    }
}
