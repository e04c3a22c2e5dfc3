using System;

namespace allalor.common.patterns
{
    /// <summary>
    /// Plain (non-Unity) singleton: the first read of Instance builds the one T, even through a
    /// protected or private parameterless constructor.
    /// </summary>
    public abstract class Singleton<T> where T : class
    {
        private static readonly Lazy<T> s_Instance =
            new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return s_Instance.Value; }
        }
    }
}
