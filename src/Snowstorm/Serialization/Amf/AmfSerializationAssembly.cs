/*
 * Ensures the AMF library's ASObject type is registered with TypeRegistry once per process, and
 * logs the library's name and version when that happens.
 */
using System.Reflection;
using allalor.common.atomic;
using allalor.common.log;
using allalor.common.typeregistry;
using Snowstorm.Serialization.Amf.Amf3;

namespace Snowstorm.Serialization.Amf
{
    /// <summary>
    /// Registers the AMF library's own types with the TypeRegistry; runs once.
    /// </summary>
    public static class AmfSerializationAssembly
    {
        public static readonly Assembly AssemblyReference = typeof(AmfSerializationAssembly).Assembly;
        public static readonly AssemblyName AssemblyName = AssemblyReference.GetNameSafe();

        private static readonly AtomicBoolean IsInitialized = new AtomicBoolean(false);

        public static void Initialize()
        {
            // Only the caller that flips the flag from false to true goes on, so repeated or
            // concurrent calls return at once and registration and logging never repeat.
            if (!IsInitialized.CompareAndSet(false, true))
                return;

            TypeRegistry.RegisterType(typeof(ASObject));

            Log.Info("'{0}' AMF serialization initialized at version {1}.", AssemblyName.Name, AssemblyName.Version);
        }
    }
}
