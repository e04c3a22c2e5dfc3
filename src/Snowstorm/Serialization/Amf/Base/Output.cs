using System;
using System.Collections.Generic;
using Snowstorm.Serialization.Amf.Utils;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// The AMF3 output: the buffer written to and the three reference tables (strings, traits,
    /// objects) kept in the same order in which Amf3.Input fills its own when reading them back.
    /// </summary>
    public class Output
    {
        private const int MAX_U29 = 0x1FFFFFFF;

        private readonly AMFBinaryWriter buffer;
        private readonly Dictionary<string, int> stringReferences = new Dictionary<string, int>(StringComparer.Ordinal);
        private readonly Dictionary<object, int> traitsReferences = new Dictionary<object, int>();
        private readonly Dictionary<object, int> objectReferences = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private int traitsCount;
        private int objectCount;

        public Output(AMFBinaryWriter buffer)
        {
            this.buffer = buffer;
        }

        public AMFBinaryWriter getBuffer()
        {
            return buffer;
        }

        public void writeByte(byte value)
        {
            buffer.Write(value);
        }

        /// <summary>
        /// U29: 1 to 4 bytes, 7 bits each with a "more" high bit, the 4th byte keeping all 8 bits.
        /// </summary>
        public void writeAMF3Integer(int value)
        {
            value &= MAX_U29;
            if (value < 0x80)
            {
                buffer.Write((byte)value);
            }
            else if (value < 0x4000)
            {
                buffer.Write((byte)(((value >> 7) & 0x7F) | 0x80));
                buffer.Write((byte)(value & 0x7F));
            }
            else if (value < 0x200000)
            {
                buffer.Write((byte)(((value >> 14) & 0x7F) | 0x80));
                buffer.Write((byte)(((value >> 7) & 0x7F) | 0x80));
                buffer.Write((byte)(value & 0x7F));
            }
            else
            {
                buffer.Write((byte)(((value >> 22) & 0x7F) | 0x80));
                buffer.Write((byte)(((value >> 15) & 0x7F) | 0x80));
                buffer.Write((byte)(((value >> 8) & 0x7F) | 0x80));
                buffer.Write((byte)(value & 0xFF));
            }
        }

        public void writeDouble(double value)
        {
            buffer.Write(value);
        }

        /// <summary>
        /// A string without its type marker: the empty string is 0x01, a string already written is
        /// sent as its index, any other is sent inline (UTF-8 length, bytes) and gets the next index.
        /// </summary>
        public void writeString(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                writeAMF3Integer(0x01);
                return;
            }

            int index;
            if (stringReferences.TryGetValue(value, out index))
            {
                writeAMF3Integer(index << 1);
                return;
            }

            stringReferences.Add(value, stringReferences.Count);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
            writeAMF3Integer((bytes.Length << 1) | 1);
            buffer.Write(bytes);
        }

        /// <summary>
        /// Index of an object already written (same instance), or -1.
        /// </summary>
        public int getObjectReference(object value)
        {
            int index;
            return objectReferences.TryGetValue(value, out index) ? index : -1;
        }

        /// <summary>
        /// Gives the next object index to a value written inline. Values (e.g. dates) take an index
        /// as well but are never referred to.
        /// </summary>
        public void addObjectReference(object value)
        {
            if (!(value is ValueType))
                objectReferences.Add(value, objectCount);
            objectCount++;
        }

        /// <summary>
        /// Index of traits already written under that key, or -1.
        /// </summary>
        public int getTraitsReference(object key)
        {
            int index;
            return key != null && traitsReferences.TryGetValue(key, out index) ? index : -1;
        }

        /// <summary>
        /// Gives the next traits index to traits written inline; a null key takes its index without
        /// ever being referred to.
        /// </summary>
        public void addTraitsReference(object key)
        {
            if (key != null)
                traitsReferences.Add(key, traitsCount);
            traitsCount++;
        }
    }
}
