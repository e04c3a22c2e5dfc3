namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// A class that writes and reads its own body in AMF3 (the externalizable object encoding).
    /// </summary>
    public interface IExternalizable
    {
        void readExternal(IDataInput input);

        void writeExternal(IDataOutput output);
    }
}
