using System.Reflection;

namespace allalor.common.typeregistry
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The assembly's name; where the runtime refuses GetName (restricted platforms), it is
        /// parsed from the assembly's full name instead.
        /// </summary>
        public static AssemblyName GetNameSafe(this Assembly aAssembly)
        {
            try
            {
                return aAssembly.GetName();
            }
            catch (System.Security.SecurityException)
            {
                return new AssemblyName(aAssembly.FullName);
            }
        }
    }
}
