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
    }
}
