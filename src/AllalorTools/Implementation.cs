using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AllalorTools
{
    /// <summary>
    /// Marks the game's class that does a device service for the tools (e.g. IStorageCheck); the
    /// tools find it by this mark.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ImplementationAttribute : Attribute
    {
        /// <summary>
        /// The marked class that implements T, made once; null when the game has none.
        /// </summary>
        public static T Of<T>() where T : class
        {
            lock (s_Instances)
            {
                object instance;
                if (!s_Instances.TryGetValue(typeof(T), out instance))
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(LoadableTypes)
                        .FirstOrDefault(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.IsDefined(typeof(ImplementationAttribute), false));
                    instance = type == null ? null : Activator.CreateInstance(type);
                    s_Instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }

        private static readonly Dictionary<Type, object> s_Instances = new Dictionary<Type, object>();

        private static IEnumerable<Type> LoadableTypes(Assembly aAssembly)
        {
            try
            {
                return aAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    /// <summary>Free space of the device's storage.</summary>
    public interface IStorageCheck
    {
        long GetFreeSpace();

        bool HasFreeSpace(long aRequiredSize);
    }

    /// <summary>Keeps a file out of the device's own cloud backup, or lets it back in.</summary>
    public interface ICloudBackup
    {
        void SetNoBackupFlag(string aPath);

        void ResetNoBackupFlag(string aPath);
    }
}
