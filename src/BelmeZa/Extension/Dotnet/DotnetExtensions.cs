using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BelmeZa.Extension.Dotnet
{
    /// <summary>
    /// General .NET extension methods (null checks that follow UnityEngine.Object's destroyed-is-null rule,
    /// safe event raising, reflection helpers).
    /// </summary>
    public static class ObjectExtension
    {
        public static bool IsNullExt(this object aObject)
        {
            UnityEngine.Object unityObject = aObject as UnityEngine.Object;
            return ReferenceEquals(unityObject, null) ? aObject == null : unityObject == null;
        }

        public static bool IsNotNullExt(this object aObject)
        {
            return !aObject.IsNullExt();
        }
    }

    public static class DelegateExtension
    {
        public static void SafeInvokeExt(this Action aAction)
        {
            if (aAction != null) aAction();
        }

        public static void SafeInvokeExt<T>(this Action<T> aAction, T aArg)
        {
            if (aAction != null) aAction(aArg);
        }

        public static void SafeInvokeExt<T1, T2>(this Action<T1, T2> aAction, T1 aArg1, T2 aArg2)
        {
            if (aAction != null) aAction(aArg1, aArg2);
        }
    }

    public static class EnumerableExtension
    {
        public static void ForEachExt<T>(this IEnumerable<T> aEnumerable, Action<T> aAction)
        {
            foreach (T item in aEnumerable) aAction(item);
        }

        /// <summary>Sets every element of the array to the given value.</summary>
        public static void InitializeExt<T>(this T[] aArray, T aValue)
        {
            for (int i = 0; i < aArray.Length; ++i) aArray[i] = aValue;
        }
    }

    public static class EnumExtension
    {
        /// <summary>Returns the attribute of type TAttr on the enum member, or null when it has none.</summary>
        public static TAttr GetAttributeExt<TAttr>(this Enum aValue) where TAttr : Attribute
        {
            FieldInfo field = aValue.GetType().GetField(aValue.ToString(), BindingFlags.Public | BindingFlags.Static);
            return field == null ? null : (TAttr)field.GetCustomAttributes(typeof(TAttr), false).FirstOrDefault();
        }
    }

    public static class TypeExtension
    {
        public static Assembly GetAssemblyExt(this Type aType)
        {
            return aType.Assembly;
        }

        public static bool IsSubclassOfExt(this Type aType, Type aBaseType)
        {
            return aType.IsSubclassOf(aBaseType);
        }

        /// <summary>Returns the interface of that full name that the type implements, or null.</summary>
        public static Type GetInterfaceExt(this Type aType, string aInterfaceName)
        {
            return aType.GetInterfaces().FirstOrDefault(i => i.FullName == aInterfaceName || i.Name == aInterfaceName);
        }
    }
}
