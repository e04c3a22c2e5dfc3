using System;
using System.Collections.Generic;
using System.Reflection;

namespace AllalorTools
{
    /// <summary>A type that was found, or the error met while loading its assembly's types.</summary>
    public struct TypeItem
    {
        public Type type;
        public Exception loaderException;
    }

    public static class ReflectionUtil
    {
        /// <summary>Every type of every loaded assembly; an assembly that fails gives its loadable types and the error.</summary>
        public static IEnumerable<TypeItem> AvailableTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                Exception error = null;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; error = e; }
                foreach (Type type in types)
                {
                    if (type != null) yield return new TypeItem { type = type };
                }
                if (error != null) yield return new TypeItem { loaderException = error };
            }
        }
    }
}
