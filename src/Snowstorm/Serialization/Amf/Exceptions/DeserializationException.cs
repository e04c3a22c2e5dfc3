using System;

namespace Snowstorm.Serialization.Amf.Exceptions
{
    /// <summary>
    /// Thrown when AMF data cannot be turned back into values.
    /// </summary>
    public class DeserializationException : Exception
    {
        public DeserializationException(string message)
            : base(message)
        {
        }

        public DeserializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
