/*
 * Writes values to a BinaryWriter and reads them back from a BinaryReader with no type tags in the
 * stream, so every read must mirror its write exactly. OptzSerializer<T> handles one simple value
 * or enum. The collection and dictionary variants write an Int32 count and then each element
 * through it. Objects that implement IOptzSerializable go through OptzSerializerClass, which adds
 * a presence flag and a version, and the ClassKey and ClassValue variants use it for one side of a
 * dictionary. OptzPrimitives holds the binary form of each type and the count check that reads
 * rely on.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OptimizedSerialization
{
    /// <summary>
    /// Writes and reads one value of a simple type (numbers, bool, char, string, byte[], enums,
    /// DateTime). A string or byte array may be null: a flag or a length of -1 marks it.
    /// </summary>
    public static class OptzSerializer<T>
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T gets its own
        /// pair, built once in the static constructor. Both stay null for unsupported types, so the
        /// error comes from the first Write or Read rather than from type setup.
        /// </summary>
        private static readonly Action<BinaryWriter, T> s_Write;
        private static readonly Func<BinaryReader, T> s_Read;

        static OptzSerializer()
        {
            Type lType = typeof(T);
            if (lType.IsEnum)
            {
                Type lUnderlying = Enum.GetUnderlyingType(lType);
                // An enum is written as its underlying integer, so an enum based on byte takes one
                // byte. Reading turns the number back with Enum.ToObject, which also accepts
                // values the enum doesn't define.
                s_Write = (aW, aV) => OptzPrimitives.Write(aW, lUnderlying, Convert.ChangeType(aV, lUnderlying));
                s_Read = aR => (T)Enum.ToObject(lType, OptzPrimitives.Read(aR, lUnderlying));
            }
            else if (OptzPrimitives.IsSupported(lType))
            {
                // Values are boxed to object and dispatched by type on each call.
                s_Write = (aW, aV) => OptzPrimitives.Write(aW, lType, aV);
                s_Read = aR => (T)OptzPrimitives.Read(aR, lType);
            }
        }

        public static void Write(BinaryWriter aOutput, T aValue)
        {
            if (s_Write == null) throw new NotSupportedException("OptzSerializer does not handle " + typeof(T));
            s_Write(aOutput, aValue);
        }

        public static void Read(BinaryReader aInput, out T aValue)
        {
            if (s_Read == null) throw new NotSupportedException("OptzSerializer does not handle " + typeof(T));
            aValue = s_Read(aInput);
        }
    }

    /// <summary>
    /// A collection of simple items: the count (-1 for null), then each item.
    /// </summary>
    public static class OptzSerializer<TCollection, TItem> where TCollection : ICollection<TItem>, new()
    {
        public static void Write(BinaryWriter aOutput, TCollection aValue)
        {
            if (aValue == null)
            {
                // A null collection is written as a count of -1, which Read turns back into null.
                aOutput.Write(-1);
                return;
            }
            // List<int> { 5, 6 } gives a 4-byte count of 2 followed by two 4-byte ints, 12 bytes
            // in all.
            aOutput.Write(aValue.Count);
            foreach (TItem lItem in aValue)
            {
                OptzSerializer<TItem>.Write(aOutput, lItem);
            }
        }

        public static void Read(BinaryReader aInput, out TCollection aValue)
        {
            int lCount = OptzPrimitives.ReadCount(aInput);
            if (lCount < 0)
            {
                // For a reference collection type, the default is null.
                aValue = default(TCollection);
                return;
            }
            aValue = new TCollection();
            for (int i = 0; i < lCount; i++)
            {
                TItem lItem;
                OptzSerializer<TItem>.Read(aInput, out lItem);
                aValue.Add(lItem);
            }
        }
    }

    /// <summary>
    /// A dictionary of simple keys and values: the count (-1 for null), then each key and value.
    /// </summary>
    public static class OptzSerializer<TDictionary, TKey, TValue> where TDictionary : IDictionary<TKey, TValue>, new()
    {
        public static void Write(BinaryWriter aOutput, TDictionary aValue)
        {
            if (aValue == null)
            {
                aOutput.Write(-1);
                return;
            }
            // Entries are written in the dictionary's own enumeration order and added back in that
            // order.
            aOutput.Write(aValue.Count);
            foreach (KeyValuePair<TKey, TValue> lPair in aValue)
            {
                OptzSerializer<TKey>.Write(aOutput, lPair.Key);
                OptzSerializer<TValue>.Write(aOutput, lPair.Value);
            }
        }

        public static void Read(BinaryReader aInput, out TDictionary aValue)
        {
            int lCount = OptzPrimitives.ReadCount(aInput);
            if (lCount < 0)
            {
                aValue = default(TDictionary);
                return;
            }
            aValue = new TDictionary();
            for (int i = 0; i < lCount; i++)
            {
                TKey lKey;
                TValue lValue;
                OptzSerializer<TKey>.Read(aInput, out lKey);
                OptzSerializer<TValue>.Read(aInput, out lValue);
                // Add throws on a duplicate key, as Dictionary does, rather than overwriting the
                // entry.
                aValue.Add(lKey, lValue);
            }
        }
    }

    /// <summary>
    /// An IOptzSerializable object: a presence flag, its CurVersion, then its own fields.
    /// </summary>
    public static class OptzSerializerClass<T> where T : class, IOptzSerializable, new()
    {
        public static void Write(BinaryWriter aOutput, T aValue)
        {
            // The flag comes first, so a null object takes only that one byte.
            aOutput.Write(aValue != null);
            if (aValue == null)
            {
                return;
            }
            // The writer's CurVersion goes ahead of the fields so that Read can hand it to
            // ReadBinary along with the data.
            aOutput.Write(aValue.CurVersion);
            aValue.WriteBinary(aOutput);
        }

        public static void Read(BinaryReader aInput, out T aValue)
        {
            if (!aInput.ReadBoolean())
            {
                aValue = null;
                return;
            }
            int lVersion = aInput.ReadInt32();
            // The ReadBinary result of a fresh instance is cast to T and becomes the value read.
            aValue = (T)new T().ReadBinary(aInput, lVersion);
        }
    }

    /// <summary>
    /// A dictionary whose keys are IOptzSerializable objects and whose values are simple. Read adds
    /// the entries to the given dictionary (made when null).
    /// </summary>
    public static class OptzSerializerClassKey<TDictionary, TKey, TValue>
        where TDictionary : IDictionary<TKey, TValue>, new()
        where TKey : class, IOptzSerializable, new()
    {
        public static void Write(BinaryWriter aOutput, TDictionary aValue)
        {
            // There is no null marker here, so aValue must not be null.
            aOutput.Write(aValue.Count);
            foreach (KeyValuePair<TKey, TValue> lPair in aValue)
            {
                OptzSerializerClass<TKey>.Write(aOutput, lPair.Key);
                OptzSerializer<TValue>.Write(aOutput, lPair.Value);
            }
        }

        public static void Read(BinaryReader aInput, ref TDictionary aValue)
        {
            // A count of -1 passes ReadCount, and no entries are read.
            int lCount = OptzPrimitives.ReadCount(aInput);
            if (aValue == null)
            {
                aValue = new TDictionary();
            }
            for (int i = 0; i < lCount; i++)
            {
                TKey lKey;
                TValue lValue;
                OptzSerializerClass<TKey>.Read(aInput, out lKey);
                OptzSerializer<TValue>.Read(aInput, out lValue);
                // The indexer overwrites an entry already in the given dictionary instead of
                // throwing, and the entries it held before are kept; keys are matched by TKey's
                // own equality.
                aValue[lKey] = lValue;
            }
        }
    }

    /// <summary>
    /// A dictionary whose keys are simple and whose values are IOptzSerializable objects. Read adds
    /// the entries to the given dictionary (made when null).
    /// </summary>
    public static class OptzSerializerClassValue<TDictionary, TKey, TValue>
        where TDictionary : IDictionary<TKey, TValue>, new()
        where TValue : class, IOptzSerializable, new()
    {
        public static void Write(BinaryWriter aOutput, TDictionary aValue)
        {
            aOutput.Write(aValue.Count);
            foreach (KeyValuePair<TKey, TValue> lPair in aValue)
            {
                OptzSerializer<TKey>.Write(aOutput, lPair.Key);
                OptzSerializerClass<TValue>.Write(aOutput, lPair.Value);
            }
        }

        public static void Read(BinaryReader aInput, ref TDictionary aValue)
        {
            int lCount = OptzPrimitives.ReadCount(aInput);
            if (aValue == null)
            {
                aValue = new TDictionary();
            }
            for (int i = 0; i < lCount; i++)
            {
                TKey lKey;
                TValue lValue;
                OptzSerializer<TKey>.Read(aInput, out lKey);
                OptzSerializerClass<TValue>.Read(aInput, out lValue);
                // As with class keys, entries merge into the given dictionary, and a later entry
                // overwrites an earlier one with an equal key.
                aValue[lKey] = lValue;
            }
        }
    }

    /// <summary>The simple types and their binary form.</summary>
    internal static class OptzPrimitives
    {
        /// <summary>
        /// These are the types the static constructor of OptzSerializer&lt;T&gt; accepts directly;
        /// enums are handled there through their underlying type.
        /// </summary>
        public static bool IsSupported(Type aType)
        {
            return aType == typeof(bool) || aType == typeof(byte) || aType == typeof(sbyte) || aType == typeof(char)
                || aType == typeof(short) || aType == typeof(ushort) || aType == typeof(int) || aType == typeof(uint)
                || aType == typeof(long) || aType == typeof(ulong) || aType == typeof(float) || aType == typeof(double)
                || aType == typeof(decimal) || aType == typeof(string) || aType == typeof(byte[]) || aType == typeof(DateTime);
        }

        /// <summary>A count below -1 or beyond what is left of the stream means the data is damaged.</summary>
        public static int ReadCount(BinaryReader aInput)
        {
            int lCount = aInput.ReadInt32();
            Stream lStream = aInput.BaseStream;
            // Every element takes at least one byte, so a seekable stream with 5 bytes left can't
            // hold 6 elements and the read throws. A stream that can't seek gets only the check
            // for values below -1.
            if (lCount < -1 || (lStream.CanSeek && lCount > lStream.Length - lStream.Position))
            {
                throw new InvalidDataException("Invalid element count " + lCount);
            }
            return lCount;
        }

        public static void Write(BinaryWriter aOutput, Type aType, object aValue)
        {
            if (aType == typeof(string))
            {
                // A string is written as a bool flag and, when present, in BinaryWriter's
                // length-prefixed form.
                aOutput.Write(aValue != null);
                if (aValue != null) aOutput.Write((string)aValue);
            }
            else if (aType == typeof(byte[]))
            {
                byte[] lBytes = (byte[])aValue;
                // A byte array is written as its Int32 length, -1 for null, then the bytes.
                aOutput.Write(lBytes == null ? -1 : lBytes.Length);
                if (lBytes != null) aOutput.Write(lBytes);
            }
            else if (aType == typeof(bool)) aOutput.Write((bool)aValue);
            else if (aType == typeof(byte)) aOutput.Write((byte)aValue);
            else if (aType == typeof(sbyte)) aOutput.Write((sbyte)aValue);
            else if (aType == typeof(char)) aOutput.Write((char)aValue);
            else if (aType == typeof(short)) aOutput.Write((short)aValue);
            else if (aType == typeof(ushort)) aOutput.Write((ushort)aValue);
            else if (aType == typeof(int)) aOutput.Write((int)aValue);
            else if (aType == typeof(uint)) aOutput.Write((uint)aValue);
            else if (aType == typeof(long)) aOutput.Write((long)aValue);
            else if (aType == typeof(ulong)) aOutput.Write((ulong)aValue);
            else if (aType == typeof(float)) aOutput.Write((float)aValue);
            else if (aType == typeof(double)) aOutput.Write((double)aValue);
            else if (aType == typeof(decimal)) aOutput.Write((decimal)aValue);
            else if (aType == typeof(DateTime)) aOutput.Write(((DateTime)aValue).ToBinary());
            else throw new NotSupportedException("OptzSerializer does not handle " + aType);
        }

        public static object Read(BinaryReader aInput, Type aType)
        {
            if (aType == typeof(string)) return aInput.ReadBoolean() ? aInput.ReadString() : null;
            if (aType == typeof(byte[]))
            {
                int lLength = ReadCount(aInput);
                // ReadCount has already checked the length against the bytes left, so -1 means
                // null and any other length is read in full.
                return lLength < 0 ? null : aInput.ReadBytes(lLength);
            }
            if (aType == typeof(bool)) return aInput.ReadBoolean();
            if (aType == typeof(byte)) return aInput.ReadByte();
            if (aType == typeof(sbyte)) return aInput.ReadSByte();
            // ReadChar decodes with the reader's encoding, so the reader and writer must use the
            // same encoding.
            if (aType == typeof(char)) return aInput.ReadChar();
            if (aType == typeof(short)) return aInput.ReadInt16();
            if (aType == typeof(ushort)) return aInput.ReadUInt16();
            if (aType == typeof(int)) return aInput.ReadInt32();
            if (aType == typeof(uint)) return aInput.ReadUInt32();
            if (aType == typeof(long)) return aInput.ReadInt64();
            if (aType == typeof(ulong)) return aInput.ReadUInt64();
            if (aType == typeof(float)) return aInput.ReadSingle();
            if (aType == typeof(double)) return aInput.ReadDouble();
            if (aType == typeof(decimal)) return aInput.ReadDecimal();
            // The Int64 from DateTime.ToBinary is turned back with FromBinary, which restores the
            // Kind that was written.
            if (aType == typeof(DateTime)) return DateTime.FromBinary(aInput.ReadInt64());
            throw new NotSupportedException("OptzSerializer does not handle " + aType);
        }
    }
}
