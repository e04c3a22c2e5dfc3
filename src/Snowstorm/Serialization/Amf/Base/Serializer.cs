using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using allalor.common.typeregistry;
using Snowstorm.Serialization.Amf.Amf3;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// Writes one value in AMF3 so that Amf3.Input/Deserializer read it back:
    /// null, booleans, integers (29-bit, else as numbers), numbers, strings, dates, byte arrays,
    /// lists and arrays (dense arrays), dictionaries, ASObjects (dynamic objects), IExternalizable
    /// objects and any other object as a typed object whose sealed members are its public fields
    /// and read/write properties, named by its [RemoteClass] alias (else its full name).
    /// An object written twice is written once and then referred to, so shared and cyclic
    /// references survive.
    /// </summary>
    public class Serializer
    {
        // AMF3 type markers (see the AMF3 specification).
        private const byte MARKER_NULL = 0x01;
        private const byte MARKER_FALSE = 0x02;
        private const byte MARKER_TRUE = 0x03;
        private const byte MARKER_INTEGER = 0x04;
        private const byte MARKER_DOUBLE = 0x05;
        private const byte MARKER_STRING = 0x06;
        private const byte MARKER_DATE = 0x08;
        private const byte MARKER_ARRAY = 0x09;
        private const byte MARKER_OBJECT = 0x0A;
        private const byte MARKER_BYTEARRAY = 0x0C;
        private const byte MARKER_DICTIONARY = 0x11;

        private const int MIN_INTEGER = -(1 << 28);
        private const int MAX_INTEGER = (1 << 28) - 1;

        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public void serialize(Output output, object value)
        {
            if (value == null)
            {
                output.writeByte(MARKER_NULL);
            }
            else if (value is bool)
            {
                output.writeByte((bool)value ? MARKER_TRUE : MARKER_FALSE);
            }
            else if (value is string || value is char)
            {
                output.writeByte(MARKER_STRING);
                output.writeString(value.ToString());
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int
                     || value is uint || value is long || value is ulong)
            {
                writeInteger(output, value);
            }
            else if (value is float || value is double || value is decimal)
            {
                output.writeByte(MARKER_DOUBLE);
                output.writeDouble(Convert.ToDouble(value));
            }
            else if (value is DateTime)
            {
                output.writeByte(MARKER_DATE);
                output.addObjectReference(value);
                output.writeAMF3Integer(0x01);
                output.writeDouble((toUniversal((DateTime)value) - Epoch).TotalMilliseconds);
            }
            else if (!writeReference(output, value))
            {
                if (value is byte[])
                    writeByteArray(output, (byte[])value);
                else if (value is ASObject)
                    writeDynamicObject(output, (ASObject)value);
                else if (value is IDictionary)
                    writeDictionary(output, (IDictionary)value);
                else if (value is IList)
                    writeArray(output, (IList)value);
                else if (value is IExternalizable)
                    writeExternalizable(output, (IExternalizable)value);
                else
                    writeTypedObject(output, value);
            }
        }

        private static DateTime toUniversal(DateTime date)
        {
            // A date of unspecified kind is taken as UTC, as Input gives back UTC dates.
            return date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
        }

        private void writeInteger(Output output, object value)
        {
            bool fits = value is ulong
                ? (ulong)value <= MAX_INTEGER
                : Convert.ToInt64(value) >= MIN_INTEGER && Convert.ToInt64(value) <= MAX_INTEGER;
            if (fits)
            {
                output.writeByte(MARKER_INTEGER);
                output.writeAMF3Integer(Convert.ToInt32(value));
            }
            else
            {
                output.writeByte(MARKER_DOUBLE);
                output.writeDouble(Convert.ToDouble(value));
            }
        }

        /// <summary>
        /// Writes the marker and a reference when this object was written before.
        /// </summary>
        private bool writeReference(Output output, object value)
        {
            int index = output.getObjectReference(value);
            if (index < 0)
                return false;

            output.writeByte(markerOf(value));
            output.writeAMF3Integer(index << 1);
            return true;
        }

        private static byte markerOf(object value)
        {
            if (value is byte[]) return MARKER_BYTEARRAY;
            if (value is ASObject) return MARKER_OBJECT;
            if (value is IDictionary) return MARKER_DICTIONARY;
            if (value is IList) return MARKER_ARRAY;
            return MARKER_OBJECT;
        }

        private void writeByteArray(Output output, byte[] value)
        {
            output.writeByte(MARKER_BYTEARRAY);
            output.addObjectReference(value);
            output.writeAMF3Integer((value.Length << 1) | 1);
            output.getBuffer().Write(value);
        }

        private void writeArray(Output output, IList value)
        {
            output.writeByte(MARKER_ARRAY);
            output.addObjectReference(value);
            output.writeAMF3Integer((value.Count << 1) | 1);
            // No associative part: the empty name ends it at once.
            output.writeString(string.Empty);
            foreach (object item in value)
                serialize(output, item);
        }

        private void writeDictionary(Output output, IDictionary value)
        {
            output.writeByte(MARKER_DICTIONARY);
            output.addObjectReference(value);
            output.writeAMF3Integer((value.Count << 1) | 1);
            // Keys are not weakly held.
            output.writeByte(0x00);
            foreach (DictionaryEntry entry in value)
            {
                serialize(output, entry.Key);
                serialize(output, entry.Value);
            }
        }

        /// <summary>
        /// Traits: inline (count of sealed members, dynamic flag, class name, member names) the first
        /// time, then by index.
        /// </summary>
        private void writeTraits(Output output, object key, string className, bool dynamic, List<string> memberNames)
        {
            int index = output.getTraitsReference(key);
            if (index >= 0)
            {
                output.writeAMF3Integer((index << 2) | 0x01);
                return;
            }

            output.addTraitsReference(key);
            output.writeAMF3Integer((memberNames.Count << 4) | (dynamic ? 0x08 : 0x00) | 0x03);
            output.writeString(className);
            foreach (string memberName in memberNames)
                output.writeString(memberName);
        }

        private void writeDynamicObject(Output output, ASObject value)
        {
            output.writeByte(MARKER_OBJECT);
            output.addObjectReference(value);
            writeTraits(output, "dynamic:" + value.TypeName, value.TypeName, true, new List<string>());
            foreach (KeyValuePair<string, object> member in value)
            {
                if (string.IsNullOrEmpty(member.Key))
                    continue; // the empty name ends the dynamic members
                output.writeString(member.Key);
                serialize(output, member.Value);
            }
            output.writeString(string.Empty);
        }

        private void writeExternalizable(Output output, IExternalizable value)
        {
            output.writeByte(MARKER_OBJECT);
            output.addObjectReference(value);
            // The traits are always written inline (null key: never referred to); each inline
            // traits takes a place in the traits table, as Input counts them.
            output.addTraitsReference(null);
            output.writeAMF3Integer(0x07);
            output.writeString(TypeRegistry.GetClassName(value.GetType()));
            value.writeExternal(new DataOutput(output, this));
        }

        private void writeTypedObject(Output output, object value)
        {
            Type type = value.GetType();
            List<MemberInfo> members = getMembers(type);

            output.writeByte(MARKER_OBJECT);
            output.addObjectReference(value);
            writeTraits(output, type, TypeRegistry.GetClassName(type), false, members.ConvertAll(member => member.Name));
            foreach (MemberInfo member in members)
            {
                var field = member as FieldInfo;
                serialize(output, field != null ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value, null));
            }
        }

        /// <summary>
        /// Public instance fields, then public properties that can be read and written.
        /// </summary>
        private static List<MemberInfo> getMembers(Type type)
        {
            var members = new List<MemberInfo>();
            members.AddRange(type.GetFields(BindingFlags.Public | BindingFlags.Instance));
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.GetGetMethod() != null && property.GetSetMethod() != null)
                    members.Add(property);
            }
            return members;
        }
    }
}
