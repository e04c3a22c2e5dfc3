namespace BelmeZa.Logging
{
    using System;


    /// <summary>
    /// Creates <see cref="ILog"/> instances.
    /// </summary>
    public static class LogManager
    {
        #region Fields
        /// <summary>
        /// Created on first read of Adapter unless one is set beforehand.
        /// </summary>
        private static ILoggerFactoryAdapter s_Adapter;
        #endregion // Fields


        #region Properties

        /// <summary>
        /// Gets or sets the logger factory instance.
        /// </summary>
        public static ILoggerFactoryAdapter Adapter
        {
            get
            {
                // The inner check repeats the outer one without a lock, so concurrent first reads
                // can each build their own default adapter.
                if (s_Adapter == null)
                {
                    if (s_Adapter == null)
                    {
                        s_Adapter = new DefaultLoggerFactoryAdapter();
                    }
                }

                return s_Adapter;
            }
            set
            {
                // Null is refused so the getter never needs to fall back after an explicit set.
                if (value == null)
                {
                    throw new ArgumentNullException("Adapter");
                }

                s_Adapter = value;
            }
        }
        #endregion // Properties


        #region Methods
        /// <summary>
        /// Get a named <see cref="ILog"/>.
        /// </summary>
        /// <returns>If found an <see cref="ILog"/>, otherwise <c>null</c>.</returns>
        public static ILog GetLogger<T>()
        {
            // The generic form only passes typeof(T) to the same adapter lookup that the Type
            // overload uses.
            return Adapter.GetLogger(typeof(T));
        }

        /// <summary>
        /// Get a named <see cref="ILog"/>.
        /// </summary>
        /// <param name="type">The type of the <see cref="ILog"/>.</param>
        /// <returns>If found an <see cref="ILog"/>, otherwise <c>null</c>.</returns>
        public static ILog GetLogger(Type type)
        {
            return Adapter.GetLogger(type);
        }

        /// <summary>
        /// Get a named <see cref="ILog"/>.
        /// </summary>
        /// <param name="name">The name of the <see cref="ILog"/>.</param>
        /// <returns>If found an <see cref="ILog"/>, otherwise <c>null</c>.</returns>
        public static ILog GetLogger(string name)
        {
            return Adapter.GetLogger(name);
        }
        #endregion // Methods
    }
}
