/*
 * Sets up this assembly once before use: the first call to Initialize initializes the AMF
 * serialization assembly, then registers the two message types so AMF data can be mapped to them,
 * and logs the version.
 */
using System.Reflection;
using allalor.common.atomic;
using allalor.common.log;
using allalor.common.typeregistry;
using allalor.localization.driver.messaging;
using Snowstorm.Serialization.Amf;

namespace allalor.localization.driver
{
    public static class LocalizationDriverAssembly
    {
        public static readonly Assembly AssemblyReference = typeof (LocalizationDriverAssembly).Assembly;
        public static readonly AssemblyName AssemblyName = AssemblyReference.GetNameSafe();
        public static readonly System.Version AssemblyVersion = AssemblyName.Version;

        private static readonly AtomicBoolean IsInitialized = new AtomicBoolean(false);

        /// <summary>
        /// Initialized the current assembly.
        /// Must be called before using the current assembly.
        /// </summary>
        public static void Initialize()
        {
            // CompareAndSet flips the flag from false to true only for the first caller, so every
            // later call returns here without repeating the registration.
            if (!IsInitialized.CompareAndSet(false, true))
                return;

            AmfSerializationAssembly.Initialize();

            TypeRegistry.RegisterType (typeof(LocalizationId));
            TypeRegistry.RegisterType (typeof(LocalizationSection));

            Log.Info("'{0}' initialized at version {1}.", AssemblyName.Name, AssemblyVersion);
        }
    }
}
