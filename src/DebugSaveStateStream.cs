/*
 * Save stream whose saved content is a zero-filled byte array of a size fixed at construction,
 * written through OptzSerializer; loading reads nothing for version 1 and reset does nothing.
 */
using System;
using System.IO;
using OptimizedSerialization;

public class DebugSaveStateStream : AbstractLocalDataStream
{
    #region Attributes

    private const string SAVE_FILE_NAME_PREFIX = "DebugSaveState";
    private const int SAVE_VERSION = 1;

    private int mBytesCount;
    #endregion

    public DebugSaveStateStream(int aBytesCount)
    {
        // Stores the last index rather than the length: 100 becomes 99, and any input of 1 or less
        // becomes 0, which still yields a one-byte array.
        mBytesCount = aBytesCount - 1;
        if (mBytesCount < 1)
        {
            mBytesCount = 0;
        }
    }

    public override void Destroy()
    {
    }

    protected override string GetFileName()
    {
        return SAVE_FILE_NAME_PREFIX;
    }

    protected override int GetSaveVersion()
    {
        return SAVE_VERSION;
    }

    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        switch (aVersion)
        {
            case 1:
                break;
        }
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        try
        {
            byte[] bytes;
            using (MemoryStream stream = new MemoryStream())
            {
                // Seeking past the end and writing one byte grows the stream to mBytesCount + 1
                // bytes, with the gap filled by zeros.
                stream.Seek(mBytesCount, SeekOrigin.Begin);
                stream.WriteByte(0x00);

                bytes = stream.ToArray();
            }

            OptzSerializer<byte[]>.Write(aWriter, bytes);
        }
        catch (Exception e)
        {
        }
    }

    protected override void ResetData()
    {
    }
}
