using System;
using System.Collections.Generic;
using System.Reflection;

namespace allalor.common.typeregistry
{
    /// <summary>
    /// Maps class names to types for deserialization. A registered type is known by its
    /// [RemoteClass] alias and by its full name; other names are looked up in the loaded assemblies.
    /// </summary>
    public static class TypeRegistry
    {
        private static readonly object s_Lock = new object();
        private static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, string> s_NamesByType = new Dictionary<Type, string>();

        public static void RegisterType(Type aType)
        {
            if (aType == null)
                throw new ArgumentNullException("aType");

            string className = GetAlias(aType) ?? aType.FullName;
            lock (s_Lock)
            {
                s_TypesByName[className] = aType;
                s_TypesByName[aType.FullName] = aType;
                s_NamesByType[aType] = className;
            }
        }

        /// <summary>
        /// Null when no type has that name.
        /// </summary>
        public static Type GetTypeFromClassName(string aClassName)
        {
            if (string.IsNullOrEmpty(aClassName))
                return null;

            lock (s_Lock)
            {
                Type type;
                if (s_TypesByName.TryGetValue(aClassName, out type))
                    return type;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(aClassName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// A new instance built with the parameterless constructor, or null when no type has that name.
        /// </summary>
        public static object CreateInstanceFromClassName(string aClassName)
        {
            Type type = GetTypeFromClassName(aClassName);
            return type == null ? null : Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// The name a type is written under: its [RemoteClass] alias, else its full name.
        /// </summary>
        public static string GetClassName(Type aType)
        {
            lock (s_Lock)
            {
                string className;
                if (s_NamesByType.TryGetValue(aType, out className))
                    return className;
            }
            return GetAlias(aType) ?? aType.FullName;
        }

        private static string GetAlias(Type aType)
        {
            var remoteClass = (RemoteClassAttribute)Attribute.GetCustomAttribute(aType, typeof(RemoteClassAttribute), false);
            return remoteClass == null || string.IsNullOrEmpty(remoteClass.alias) ? null : remoteClass.alias;
        }
    }
}
