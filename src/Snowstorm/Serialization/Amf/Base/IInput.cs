namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// A source of AMF data that the Deserializer reads value by value.
    /// </summary>
    public interface IInput
    {
        /// <summary>
        /// Reads the next type marker and returns its normalized code.
        /// </summary>
        byte readDataType();

        /// <summary>
        /// Forgets every reference read so far.
        /// </summary>
        void reset();
    }
}
