using System.IO;

namespace OptimizedSerialization
{
    /// <summary>
    /// A class that writes and reads its own fields in a compact binary form. The version written
    /// before the fields is CurVersion, and ReadBinary gets the version that was stored, so older
    /// layouts can still be read.
    /// </summary>
    public interface IOptzSerializable
    {
        int CurVersion { get; }

        IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion);

        void WriteBinary(BinaryWriter aOutput);
    }
}
