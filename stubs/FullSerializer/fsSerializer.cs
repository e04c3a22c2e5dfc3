// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FullSerializer.Internal;

namespace FullSerializer
{
    /// <summary>
    /// Turns objects into fsData and back. A type with a direct converter is written by it; other
    /// types are handled here: primitives, strings, enums (by name), lists, arrays, sets,
    /// dictionaries (an object when the keys are strings, enums or numbers, else a list of
    /// {"Key","Value"}) and plain objects (their serialized members, see fsMetaType). When a value's
    /// type differs from the declared one, its type name is kept under "$type" so it reads back as
    /// the same type.
    /// </summary>
    public class fsSerializer
    {
        public const string TypeKey = "$type";

        private readonly Dictionary<Type, fsDirectConverter> m_DirectConverters = new Dictionary<Type, fsDirectConverter>();

        /// <summary>
        /// Starts with the direct converters that the program lists in
        /// FullSerializer.fsConverterRegistrar.Converters (a static List&lt;Type&gt;), if it has one.
        /// </summary>
        public fsSerializer()
        {
            foreach (Type converterType in RegisteredConverterTypes())
                AddConverter((fsBaseConverter)Activator.CreateInstance(converterType, true));
        }

        private static IEnumerable<Type> RegisteredConverterTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type registrar = assembly.GetType("FullSerializer.fsConverterRegistrar", false);
                if (registrar == null)
                    continue;
                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                MemberInfo member = (MemberInfo)registrar.GetField("Converters", flags) ?? registrar.GetProperty("Converters", flags);
                object list = member is FieldInfo field ? field.GetValue(null) : (member as PropertyInfo)?.GetValue(null);
                if (list is IEnumerable<Type> types)
                    foreach (Type type in types)
                        yield return type;
            }
        }

        /// <summary>
        /// Any converter that is not a direct converter is refused with an exception, unlike
        /// FullSerializer, which also accepts an fsConverter and asks it through CanProcess which
        /// types it handles.
        /// </summary>
        public void AddConverter(fsBaseConverter aConverter)
        {
            aConverter.Serializer = this;
            var direct = aConverter as fsDirectConverter;
            if (direct == null)
                throw new ArgumentException("Only direct converters can be added: " + aConverter.GetType());
            m_DirectConverters[direct.ModelType] = direct;
        }

        // ---------------------------------------------------------------- serialize

        public fsResult TrySerialize<T>(T aInstance, out fsData aData)
        {
            return TrySerialize(typeof(T), aInstance, out aData);
        }

        public fsResult TrySerialize(Type aStorageType, object aInstance, out fsData aData)
        {
            if (aInstance == null)
            {
                aData = fsData.Null;
                return fsResult.Success;
            }

            Type instanceType = aInstance.GetType();
            fsResult result = SerializeByType(instanceType, aInstance, out aData);
            // Only a JSON object gets the "$type" key here. FullSerializer wraps any other value
            // in an object, under "$content", so that it can carry a type name too.
            if (result.Succeeded && instanceType != StripNullable(aStorageType) && aData.IsDictionary && NeedsTypeName(aStorageType, instanceType))
                aData.AsDictionary[TypeKey] = new fsData(instanceType.FullName);
            return result;
        }

        private static bool NeedsTypeName(Type aStorageType, Type aInstanceType)
        {
            // A concrete generic collection stored as an interface reads back as the same kind.
            return !(IsDictionary(aInstanceType) || IsCollection(aInstanceType)) || aStorageType == typeof(object);
        }

        private fsResult SerializeByType(Type aType, object aInstance, out fsData aData)
        {
            fsDirectConverter converter;
            if (m_DirectConverters.TryGetValue(aType, out converter))
                return converter.TrySerialize(aInstance, out aData, aType);

            if (aInstance is string text) { aData = new fsData(text); return fsResult.Success; }
            if (aInstance is bool flag) { aData = new fsData(flag); return fsResult.Success; }
            if (aType.IsEnum) { aData = new fsData(aInstance.ToString()); return fsResult.Success; }
            if (aInstance is float || aInstance is double || aInstance is decimal)
            {
                // A float goes through its shortest text so 0.1f is written as 0.1, not 0.100000001.
                double value = aInstance is float single
                    ? double.Parse(single.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)
                    : Convert.ToDouble(aInstance, CultureInfo.InvariantCulture);
                aData = new fsData(value);
                return fsResult.Success;
            }
            if (aType.IsPrimitive)
            {
                aData = aInstance is ulong big && big > long.MaxValue
                    ? new fsData((double)big)
                    : new fsData(Convert.ToInt64(aInstance, CultureInfo.InvariantCulture));
                return fsResult.Success;
            }
            if (aInstance is DateTime date) { aData = new fsData(date.ToString("o", CultureInfo.InvariantCulture)); return fsResult.Success; }
            if (aInstance is Guid guid) { aData = new fsData(guid.ToString()); return fsResult.Success; }
            if (aInstance is Type typeValue) { aData = new fsData(typeValue.AssemblyQualifiedName); return fsResult.Success; }

            if (IsDictionary(aType))
                return SerializeDictionary(aType, (IDictionary)aInstance, out aData);
            if (IsCollection(aType))
                return SerializeCollection(aType, (IEnumerable)aInstance, out aData);

            // No "$id" or "$ref" is written here, unlike FullSerializer, which records references
            // so that an object reached twice, or through a cycle, keeps its identity. Here each
            // reach writes a separate copy.
            fsResult result = fsResult.Success;
            var members = new Dictionary<string, fsData>();
            // Members are read straight from the fields and properties. No [fsObject] options (a
            // version, previous models, a member-serialization mode, a converter or processor) and
            // no serialization callbacks are applied, unlike FullSerializer.
            foreach (fsMetaProperty property in fsMetaType.Get(aType).Properties)
            {
                fsData memberData;
                result += TrySerialize(property.StorageType, property.Read(aInstance), out memberData);
                if (result.Failed)
                    break;
                members[property.JsonName] = memberData;
            }
            aData = new fsData(members);
            return result;
        }

        private fsResult SerializeCollection(Type aType, IEnumerable aItems, out fsData aData)
        {
            Type itemType = ElementType(aType);
            var list = new List<fsData>();
            fsResult result = fsResult.Success;
            foreach (object item in aItems)
            {
                fsData itemData;
                result += TrySerialize(itemType, item, out itemData);
                list.Add(itemData);
            }
            aData = new fsData(list);
            return result;
        }

        private fsResult SerializeDictionary(Type aType, IDictionary aDictionary, out fsData aData)
        {
            Type[] arguments = DictionaryArguments(aType);
            fsResult result = fsResult.Success;
            if (IsSimpleKey(arguments[0]))
            {
                var members = new Dictionary<string, fsData>();
                foreach (DictionaryEntry entry in aDictionary)
                {
                    fsData valueData;
                    result += TrySerialize(arguments[1], entry.Value, out valueData);
                    members[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = valueData;
                }
                aData = new fsData(members);
                return result;
            }

            var pairs = new List<fsData>();
            foreach (DictionaryEntry entry in aDictionary)
            {
                fsData keyData, valueData;
                result += TrySerialize(arguments[0], entry.Key, out keyData);
                result += TrySerialize(arguments[1], entry.Value, out valueData);
                pairs.Add(new fsData(new Dictionary<string, fsData> { { "Key", keyData }, { "Value", valueData } }));
            }
            aData = new fsData(pairs);
            return result;
        }

        // ---------------------------------------------------------------- deserialize

        public fsResult TryDeserialize<T>(fsData aData, ref T aInstance)
        {
            object instance = aInstance;
            fsResult result = TryDeserialize(aData, typeof(T), ref instance);
            if (result.Succeeded || instance != null)
                aInstance = instance == null ? default(T) : (T)instance;
            return result;
        }

        /// <summary>
        /// Reads aData as aStorageType (or the type named under "$type"), into aInstance when it is
        /// given and matches, else into a new instance.
        /// </summary>
        public fsResult TryDeserialize(fsData aData, Type aStorageType, ref object aInstance)
        {
            if (aData == null || aData.IsNull)
            {
                aInstance = aStorageType.IsValueType && Nullable.GetUnderlyingType(aStorageType) == null
                    ? CreateDefault(aStorageType)
                    : null;
                return fsResult.Success;
            }

            Type type = StripNullable(aStorageType);
            fsData typeName;
            if (aData.IsDictionary && aData.AsDictionary.TryGetValue(TypeKey, out typeName) && typeName.IsString)
            {
                Type named = FindType(typeName.AsString);
                if (named == null)
                    return fsResult.Fail("Unknown type \"" + typeName.AsString + "\"");
                if (!type.IsAssignableFrom(named))
                    return fsResult.Fail(named + " is not a " + type);
                type = named;
            }

            if (aInstance != null && !type.IsInstanceOfType(aInstance))
                aInstance = null;

            try
            {
                return DeserializeByType(aData, type, ref aInstance);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return fsResult.Fail("Cannot read " + aData.Type + " as " + type + ": " + e.Message);
            }
        }

        private fsResult DeserializeByType(fsData aData, Type aType, ref object aInstance)
        {
            fsDirectConverter converter;
            if (m_DirectConverters.TryGetValue(aType, out converter))
            {
                if (aInstance == null)
                    aInstance = converter.CreateInstance(aData, aType);
                return converter.TryDeserialize(aData, ref aInstance, aType);
            }

            if (aType == typeof(string)) { aInstance = aData.IsString ? aData.AsString : fsJsonPrinter.CompressedJson(aData); return fsResult.Success; }
            if (aType == typeof(bool)) { aInstance = aData.IsBool ? aData.AsBool : Convert.ToBoolean(Scalar(aData), CultureInfo.InvariantCulture); return fsResult.Success; }
            if (aType.IsEnum)
            {
                aInstance = aData.IsString
                    ? Enum.Parse(aType, aData.AsString, true)
                    : Enum.ToObject(aType, aData.AsInt64);
                return fsResult.Success;
            }
            if (aType == typeof(float) || aType == typeof(double) || aType == typeof(decimal))
            {
                double value = aData.IsString ? double.Parse(aData.AsString, CultureInfo.InvariantCulture) : aData.AsDouble;
                aInstance = Convert.ChangeType(value, aType, CultureInfo.InvariantCulture);
                return fsResult.Success;
            }
            if (aType.IsPrimitive)
            {
                object value = aData.IsString ? (object)aData.AsString : aData.IsDouble ? (object)aData.AsDouble : aData.AsInt64;
                aInstance = Convert.ChangeType(value, aType, CultureInfo.InvariantCulture);
                return fsResult.Success;
            }
            if (aType == typeof(DateTime)) { aInstance = DateTime.Parse(aData.AsString, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); return fsResult.Success; }
            if (aType == typeof(Guid)) { aInstance = Guid.Parse(aData.AsString); return fsResult.Success; }
            if (aType == typeof(Type)) { aInstance = FindType(aData.AsString); return fsResult.Success; }
            if (aType == typeof(object))
            {
                aInstance = Scalar(aData);
                return fsResult.Success;
            }

            if (IsDictionary(aType))
                return DeserializeDictionary(aData, aType, ref aInstance);
            if (IsCollection(aType))
                return DeserializeCollection(aData, aType, ref aInstance);

            if (!aData.IsDictionary)
                return fsResult.Fail(aType + " expects a JSON object, not " + aData.Type);
            if (aInstance == null)
                aInstance = CreateDefault(aType);

            fsResult result = fsResult.Success;
            Dictionary<string, fsData> members = aData.AsDictionary;
            // Members are written back with no version migration from "$version" and no processor
            // or serialization callbacks, unlike FullSerializer, which runs these around
            // deserialization of an object.
            foreach (fsMetaProperty property in fsMetaType.Get(aType).Properties)
            {
                fsData memberData;
                if (!property.CanWrite || !members.TryGetValue(property.JsonName, out memberData))
                    continue;
                object memberValue = property.Read(aInstance);
                fsResult memberResult = TryDeserialize(memberData, property.StorageType, ref memberValue);
                result += memberResult;
                if (memberResult.Succeeded)
                    property.Write(aInstance, memberValue);
            }
            return result;
        }

        private fsResult DeserializeCollection(fsData aData, Type aType, ref object aInstance)
        {
            if (!aData.IsList)
                return fsResult.Fail(aType + " expects a JSON list, not " + aData.Type);

            Type itemType = ElementType(aType);
            var items = new List<object>();
            fsResult result = fsResult.Success;
            foreach (fsData itemData in aData.AsList)
            {
                object item = null;
                result += TryDeserialize(itemData, itemType, ref item);
                items.Add(item);
            }

            if (aType.IsArray)
            {
                Array array = Array.CreateInstance(itemType, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                aInstance = array;
                return result;
            }

            Type concrete = aType.IsInterface ? typeof(List<>).MakeGenericType(itemType) : aType;
            object collection = Activator.CreateInstance(concrete);
            MethodInfo add = concrete.GetMethod("Add", new[] { itemType });
            foreach (object item in items)
                add.Invoke(collection, new[] { item });
            aInstance = collection;
            return result;
        }

        private fsResult DeserializeDictionary(fsData aData, Type aType, ref object aInstance)
        {
            Type[] arguments = DictionaryArguments(aType);
            Type concrete = aType.IsInterface ? typeof(Dictionary<,>).MakeGenericType(arguments) : aType;
            var dictionary = (IDictionary)Activator.CreateInstance(concrete);
            fsResult result = fsResult.Success;

            if (aData.IsDictionary)
            {
                foreach (KeyValuePair<string, fsData> member in aData.AsDictionary)
                {
                    if (member.Key == TypeKey)
                        continue;
                    object key = null, value = null;
                    result += TryDeserialize(new fsData(member.Key), arguments[0], ref key);
                    result += TryDeserialize(member.Value, arguments[1], ref value);
                    dictionary[key] = value;
                }
            }
            else if (aData.IsList)
            {
                foreach (fsData pair in aData.AsList)
                {
                    object key = null, value = null;
                    result += TryDeserialize(pair.AsDictionary["Key"], arguments[0], ref key);
                    result += TryDeserialize(pair.AsDictionary["Value"], arguments[1], ref value);
                    dictionary[key] = value;
                }
            }
            else
            {
                return fsResult.Fail(aType + " expects a JSON object or list, not " + aData.Type);
            }

            aInstance = dictionary;
            return result;
        }

        // ---------------------------------------------------------------- helpers

        /// <summary>
        /// A new instance through the parameterless constructor (public or not), or an empty one
        /// when the type has none.
        /// </summary>
        public static object CreateDefault(Type aType)
        {
            if (aType.IsValueType || aType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(aType, true);
            return RuntimeHelpers.GetUninitializedObject(aType);
        }

        private static object Scalar(fsData aData)
        {
            switch (aData.Type)
            {
                case fsDataType.Boolean: return aData.AsBool;
                case fsDataType.Double: return aData.AsDouble;
                case fsDataType.Int64: return aData.AsInt64;
                case fsDataType.String: return aData.AsString;
                case fsDataType.Null: return null;
                default: return aData;
            }
        }

        private static Type StripNullable(Type aType)
        {
            return Nullable.GetUnderlyingType(aType) ?? aType;
        }

        private static Type FindType(string aName)
        {
            Type type = Type.GetType(aName, false);
            if (type != null)
                return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(aName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        private static bool IsSimpleKey(Type aType)
        {
            return aType == typeof(string) || aType.IsEnum || aType.IsPrimitive;
        }

        private static bool IsDictionary(Type aType)
        {
            return typeof(IDictionary).IsAssignableFrom(aType) && DictionaryArguments(aType) != null
                || aType.IsInterface && aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(IDictionary<,>);
        }

        private static Type[] DictionaryArguments(Type aType)
        {
            Type generic = aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(IDictionary<,>)
                ? aType
                : aType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return generic == null ? null : generic.GetGenericArguments();
        }

        private static bool IsCollection(Type aType)
        {
            return aType != typeof(string) && ElementType(aType) != null;
        }

        private static Type ElementType(Type aType)
        {
            if (aType.IsArray)
                return aType.GetElementType();
            if (aType.IsGenericType && aType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return aType.GetGenericArguments()[0];
            Type enumerable = aType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable == null ? null : enumerable.GetGenericArguments()[0];
        }
    }
}
