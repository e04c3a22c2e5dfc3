// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FullSerializer.Internal
{
    /// <summary>
    /// One serialized member of a type: its JSON key and how to read and write it.
    /// </summary>
    public sealed class fsMetaProperty
    {
        /// <summary>
        /// Only fields marked [fsProperty] or public fields without [NonSerialized] are taken here.
        /// No [fsIgnore] check is made, unlike FullSerializer, which leaves out any member marked
        /// [fsIgnore].
        /// </summary>
        private readonly FieldInfo m_Field;
        private readonly PropertyInfo m_Property;

        public fsMetaProperty(FieldInfo aField, string aJsonName)
        {
            m_Field = aField;
            JsonName = aJsonName;
            StorageType = aField.FieldType;
        }

        public fsMetaProperty(PropertyInfo aProperty, string aJsonName)
        {
            m_Property = aProperty;
            JsonName = aJsonName;
            StorageType = aProperty.PropertyType;
        }

        public string JsonName { get; private set; }
        public Type StorageType { get; private set; }
        public bool CanWrite { get { return m_Field != null || m_Property.GetSetMethod(true) != null; } }

        public object Read(object aContext)
        {
            return m_Field != null ? m_Field.GetValue(aContext) : m_Property.GetValue(aContext, null);
        }

        public void Write(object aContext, object aValue)
        {
            if (m_Field != null)
                m_Field.SetValue(aContext, aValue);
            else
                m_Property.SetValue(aContext, aValue, null);
        }
    }

    /// <summary>
    /// The serialized members of a type, found once: its public instance fields (not [NonSerialized])
    /// and every field or property marked [fsProperty], base classes first.
    /// </summary>
    public sealed class fsMetaType
    {
        private static readonly Dictionary<Type, fsMetaType> s_Cache = new Dictionary<Type, fsMetaType>();

        public readonly List<fsMetaProperty> Properties = new List<fsMetaProperty>();

        public static fsMetaType Get(Type aType)
        {
            lock (s_Cache)
            {
                fsMetaType metaType;
                if (!s_Cache.TryGetValue(aType, out metaType))
                {
                    metaType = new fsMetaType(aType);
                    s_Cache[aType] = metaType;
                }
                return metaType;
            }
        }

        private fsMetaType(Type aType)
        {
            var chain = new List<Type>();
            for (Type type = aType; type != null && type != typeof(object); type = type.BaseType)
                chain.Insert(0, type);

            var seen = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in chain)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    var attribute = field.GetCustomAttribute<fsPropertyAttribute>();
                    bool serialized = attribute != null || (field.IsPublic && !field.IsNotSerialized);
                    if (!serialized || field.Name.Contains("<") || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    string jsonName = attribute != null && !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : field.Name;
                    if (seen.Add(jsonName))
                        Properties.Add(new fsMetaProperty(field, jsonName));
                }
                // Only properties marked [fsProperty] are taken here. FullSerializer by default
                // also serializes public auto-properties that have no attribute.
                foreach (PropertyInfo property in type.GetProperties(flags))
                {
                    var attribute = property.GetCustomAttribute<fsPropertyAttribute>();
                    if (attribute == null || property.GetIndexParameters().Length > 0)
                        continue;
                    string jsonName = !string.IsNullOrEmpty(attribute.Name) ? attribute.Name : property.Name;
                    if (seen.Add(jsonName))
                        Properties.Add(new fsMetaProperty(property, jsonName));
                }
            }
        }
    }
}
