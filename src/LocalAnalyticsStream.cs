/*
 * Persists one AnalyticSaveData in a local file named Analytics under save version 1, plugging
 * into AbstractLocalDataStream through its overrides. Saving writes a technology byte chosen at
 * construction, then either a JSON string or BinaryFormatter bytes. Loading reads that byte back
 * and picks the matching decoder, so a file written with either technology is readable whatever
 * mSaveTechnology is now. OnFileNotFound, OnFileReadError, unknown versions and decode failures
 * all end with a new default AnalyticSaveData.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using BelmeZa;
using Snowstorm.Serialization.Json;
using OptimizedSerialization;

public class LocalAnalyticsStream : AbstractLocalDataStream
{

    private const string SaveFileNamePrefix = "Analytics";
    private const int SaveVersion = 1;
    /// <summary>
    /// Chooses the format for writing only; LoadData follows the byte stored in the file instead.
    /// </summary>
    private readonly ESaveTechnology mSaveTechnology;

    public LocalAnalyticsStream(ESaveTechnology aSaveTechnology)
    {
        mSaveTechnology = aSaveTechnology;
    }

    #region implemented abstract members of AbstractLocalDataStream

    public override void Destroy()
    {
    }

    protected override string GetFileName()
    {
        return SaveFileNamePrefix;
    }

    protected override int GetSaveVersion()
    {
        return SaveVersion;
    }

    public AnalyticSaveData SavedData { get; set; }

    protected override void OnFileNotFound()
    {
        // Defaults are assigned before Save is called, so whatever Save writes has data to
        // serialize.
        SavedData = new AnalyticSaveData();
        Save();
    }

    protected override void OnFileReadError(BelmeZa.ELoadResult aLoadResult)
    {
        SavedData = new AnalyticSaveData();
    }

    protected override void LoadData(System.IO.BinaryReader aReader, int aVersion)
    {
        // Version 1 is the only layout understood; any other version drops the file's contents and
        // starts from defaults with no migration.
        switch( aVersion )
        {
            case SaveVersion:
                byte lSaveTech;
                // The first value after the version is the technology byte written ahead of the
                // payload by SaveJsonAnalytics or SaveBinaryAnalytics.
                OptzSerializer<byte>.Read(aReader, out lSaveTech);

                var lStoredTech = (ESaveTechnology)lSaveTech;
                // A byte matching neither case leaves SavedData as it was and the payload unread.
                switch( lStoredTech )
                {
                    case ESaveTechnology.JsonFullSerializer:
                        LoadJsonAnalytics(aReader);
                        break;
                    case ESaveTechnology.BinaryFormatter:
                        LoadBinaryAnalytics(aReader);
                        break;
                }
                break;
            default:
                SavedData = new AnalyticSaveData();
                break;
        }

    }

    private void LoadJsonAnalytics(BinaryReader aReader)
    {
        string lJsonAnalytics;
        OptzSerializer<string>.Read(aReader, out lJsonAnalytics);

        // A null or empty string yields defaults without calling the JSON parser.
        if( string.IsNullOrEmpty(lJsonAnalytics) )
        {
            SavedData = new AnalyticSaveData();
        }
        else
        {
            try
            {
                // Malformed JSON throws here and the catch below replaces it with defaults.
                SavedData = Json.FromJson<AnalyticSaveData>(lJsonAnalytics);
            }
            catch( Exception e )
            {
                Debug.LogError("Analytics could not be deserialized (" + e.Message + ")");
                SavedData = new AnalyticSaveData();
            }
        }
    }

    private void LoadBinaryAnalytics(BinaryReader aReader)
    {
        byte[] lBinaryData;
        OptzSerializer<byte[]>.Read(aReader, out lBinaryData);

        try
        {
            using( var ms = new MemoryStream(lBinaryData) )
            {
                var lFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder throws for any type other than AnalyticSaveData; that exception lands
                // in the catch below, so such data ends as defaults.
                lFormatter.Binder = new AnalyticSaveDataBinder();
                SavedData = lFormatter.Deserialize(ms) as AnalyticSaveData;
            }
        }
        catch( Exception e )
        {
            Debug.LogError("Analytics could not be deserialized (" + e.Message + ")");
            SavedData = new AnalyticSaveData();
        }
    }

    protected override void SaveData(System.IO.BinaryWriter aWriter)
    {
        try
        {
            // A technology matching neither case writes nothing at all, not even the technology
            // byte.
            switch( mSaveTechnology )
            {
                case ESaveTechnology.JsonFullSerializer:
                    SaveJsonAnalytics(aWriter);
                    break;
                case ESaveTechnology.BinaryFormatter:
                    SaveBinaryAnalytics(aWriter);
                    break;
            }
        }
        catch( Exception )
        {
        }
    }

    private void SaveJsonAnalytics(BinaryWriter aWriter)
    {
        // Order must match LoadData: technology byte first, then the JSON string.
        OptzSerializer<byte>.Write(aWriter, (byte)mSaveTechnology);   
        string lJsonAnalytics = Json.ToJson<AnalyticSaveData>(SavedData, false, true);    
        OptzSerializer<string>.Write(aWriter, lJsonAnalytics);
    }

    private void SaveBinaryAnalytics(BinaryWriter aWriter)
    {
        byte[] lBinaryAnalytics;

        // Serializing into memory first means a Serialize failure happens before anything is
        // written to aWriter.
        using( var ms = new MemoryStream() )
        {
            var lFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            lFormatter.Serialize(ms, SavedData);
            lBinaryAnalytics = ms.ToArray();
        }

        // Same order as the JSON path: technology byte, then payload bytes.
        OptzSerializer<byte>.Write(aWriter, (byte)mSaveTechnology);
        OptzSerializer<byte[]>.Write(aWriter, lBinaryAnalytics);
    }

    protected override void ResetData()
    {
        // SavedData stays null until a later load or fallback assigns it.
        SavedData = null;
    }
    #endregion

    // Only the analytics save type may be read back from a binary save.
    private sealed class AnalyticSaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the type name is compared; assemblyName is ignored.
            if( typeName == typeof(AnalyticSaveData).FullName )
            {
                return typeof(AnalyticSaveData);
            }

            throw new SerializationException("Unexpected type in analytics save: " + typeName);
        }
    }
}
