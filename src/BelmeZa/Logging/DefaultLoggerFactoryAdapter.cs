namespace BelmeZa.Logging
{
    /// <summary>
    /// Creates various <see cref="ILog"/> instances.
    /// </summary>
    public partial class DefaultLoggerFactoryAdapter : ILoggerFactoryAdapter
    {
        /// <summary>
        /// Create a new <see cref="DefaultLoggerFactoryAdapter"/>.
        /// </summary>
        public DefaultLoggerFactoryAdapter()
        {
        }

        /// <summary>A logger tagged with the type's name.</summary>
        public ILog GetLogger(System.Type type)
        {
            return new TaggedLogger(type.Name);
        }

        /// <summary>A logger tagged with the given name.</summary>
        public ILog GetLogger(string name)
        {
            return new TaggedLogger(name);
        }
    }
}
