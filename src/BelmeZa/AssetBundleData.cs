/*
 * Holds the bundle config as three nested serializable types: AssetBundleData lists BundleInfos
 * entries, and each BundleInfos lists BundleData entries that wrap an RData. Each type writes its
 * fields in a fixed order in WriteBinary and reads them back in the same order in ReadBinary.
 * Lists are stored as an int count followed by that many items. The read and write orders must
 * change together, or every later field is read from the wrong bytes. FromBytes turns received
 * bytes into the whole tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OptimizedSerialization;

namespace BelmeZa
{
    /// <summary>
    /// The server's bundle config: the bundle set version, the lowest app version that can use it,
    /// the bundles it holds and the bundles to remove.
    /// </summary>
    public class AssetBundleData : IOptzSerializable
    {
        public int m_BundleVersion;
        public int m_MinimumAppVersion;
        /// <summary>
        /// Both lists start empty, so WriteBinary can take the count of a fresh instance's infos
        /// list without a null check.
        /// </summary>
        public List<BundleInfos> m_AssetBundleInfos = new List<BundleInfos>();
        public List<string> m_RemovedBundles = new List<string>();

        /// <summary>Reads a config written with OptzSerializerClass; null when the bytes are not one.</summary>
        public static AssetBundleData FromBytes(byte[] aBytes)
        {
            try
            {
                // Any failure while reading is caught below and turns into a null result, so
                // callers must check for null. This covers truncated or foreign bytes, and a null
                // array that makes the MemoryStream constructor throw.
                using (var lStream = new MemoryStream(aBytes))
                using (var lReader = new BinaryReader(lStream))
                {
                    AssetBundleData lData;
                    OptzSerializerClass<AssetBundleData>.Read(lReader, out lData);
                    return lData;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// This is always 0 and ReadBinary ignores aVersion, so the layout has one form with no
        /// per-version branches.
        /// </summary>
        public int CurVersion { get { return 0; } }

        public IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion)
        {
            OptzSerializer<int>.Read(aInput, out m_BundleVersion);
            OptzSerializer<int>.Read(aInput, out m_MinimumAppVersion);
            // The removed-bundle list comes before the bundle infos in the stream, although it is
            // declared after them; WriteBinary keeps the same order.
            OptzSerializer<List<string>, string>.Read(aInput, out m_RemovedBundles);
            int lCount = aInput.ReadInt32();
            // Math.Max keeps the capacity from going negative, which would make the List
            // constructor throw; with a negative count the loop then reads nothing and the list
            // stays empty.
            m_AssetBundleInfos = new List<BundleInfos>(Math.Max(lCount, 0));
            for (int i = 0; i < lCount; i++)
            {
                BundleInfos lInfos;
                OptzSerializerClass<BundleInfos>.Read(aInput, out lInfos);
                m_AssetBundleInfos.Add(lInfos);
            }
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            OptzSerializer<int>.Write(aOutput, m_BundleVersion);
            OptzSerializer<int>.Write(aOutput, m_MinimumAppVersion);
            OptzSerializer<List<string>, string>.Write(aOutput, m_RemovedBundles);
            aOutput.Write(m_AssetBundleInfos.Count);
            foreach (BundleInfos lInfos in m_AssetBundleInfos)
            {
                OptzSerializerClass<BundleInfos>.Write(aOutput, lInfos);
            }
        }
    }

    /// <summary>
    /// One bundle: its file path on the server, version, size and MD5, the assets it holds, and for a
    /// bundle with a streamed scene, the scene file's size and MD5. Valid is the local state: the
    /// bundle's files are downloaded and in place.
    /// </summary>
    public class BundleInfos : IOptzSerializable
    {
        private const string BUNDLE_EXTENSION = ".assetbundle";

        public string m_Path = string.Empty;
        public int m_Version;
        public int m_Size;
        public string m_MD5 = string.Empty;
        public bool m_LinkedToStreamedScene;
        public int m_StreamedSceneSize;
        public string m_SceneMD5 = string.Empty;
        public List<BundleData> m_BundleData = new List<BundleData>();

        /// <summary>
        /// Valid is serialized with the server fields, so a local copy written with WriteBinary
        /// keeps each bundle's flag across reads.
        /// </summary>
        public bool Valid { get; set; }

        public BundleInfos()
        {
        }

        /// <summary>
        /// Leaves m_BundleData as the empty list from its initializer; assets are added to it
        /// afterwards.
        /// </summary>
        public BundleInfos(string aPath, int aVersion, int aSize, string aMD5, bool aLinkedToStreamedScene, int aStreamedSceneSize, string aSceneMD5)
        {
            m_Path = aPath;
            m_Version = aVersion;
            m_Size = aSize;
            m_MD5 = aMD5;
            m_LinkedToStreamedScene = aLinkedToStreamedScene;
            m_StreamedSceneSize = aStreamedSceneSize;
            m_SceneMD5 = aSceneMD5;
        }

        /// <summary>The bundle's key: its path without the ".assetbundle" extension, e.g. "ui/menu.assetbundle" gives "ui/menu".</summary>
        public string GetKeyName()
        {
            // The comparison ignores case, so "UI/Menu.AssetBundle" also gives "UI/Menu"; a path
            // without the extension comes back unchanged.
            return m_Path.EndsWith(BUNDLE_EXTENSION, StringComparison.OrdinalIgnoreCase)
                ? m_Path.Substring(0, m_Path.Length - BUNDLE_EXTENSION.Length)
                : m_Path;
        }

        public int CurVersion { get { return 0; } }

        public IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion)
        {
            OptzSerializer<string>.Read(aInput, out m_Path);
            OptzSerializer<int>.Read(aInput, out m_Version);
            OptzSerializer<int>.Read(aInput, out m_Size);
            OptzSerializer<string>.Read(aInput, out m_MD5);
            OptzSerializer<bool>.Read(aInput, out m_LinkedToStreamedScene);
            OptzSerializer<int>.Read(aInput, out m_StreamedSceneSize);
            OptzSerializer<string>.Read(aInput, out m_SceneMD5);
            // The value is read through a local because a property cannot be passed as an out
            // argument.
            bool lValid;
            OptzSerializer<bool>.Read(aInput, out lValid);
            Valid = lValid;
            int lCount = aInput.ReadInt32();
            m_BundleData = new List<BundleData>(Math.Max(lCount, 0));
            for (int i = 0; i < lCount; i++)
            {
                BundleData lData;
                OptzSerializerClass<BundleData>.Read(aInput, out lData);
                m_BundleData.Add(lData);
            }
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            OptzSerializer<string>.Write(aOutput, m_Path);
            OptzSerializer<int>.Write(aOutput, m_Version);
            OptzSerializer<int>.Write(aOutput, m_Size);
            OptzSerializer<string>.Write(aOutput, m_MD5);
            OptzSerializer<bool>.Write(aOutput, m_LinkedToStreamedScene);
            OptzSerializer<int>.Write(aOutput, m_StreamedSceneSize);
            OptzSerializer<string>.Write(aOutput, m_SceneMD5);
            // Written right after m_SceneMD5 and before the asset count, which is where ReadBinary
            // expects it.
            OptzSerializer<bool>.Write(aOutput, Valid);
            aOutput.Write(m_BundleData.Count);
            foreach (BundleData lData in m_BundleData)
            {
                OptzSerializerClass<BundleData>.Write(aOutput, lData);
            }
        }
    }

    /// <summary>One asset held by a bundle.</summary>
    public class BundleData : IOptzSerializable
    {
        public RData m_RData;

        public int CurVersion { get { return 0; } }

        public IOptzSerializable ReadBinary(BinaryReader aInput, int aVersion)
        {
            OptzSerializerClass<RData>.Read(aInput, out m_RData);
            return this;
        }

        public void WriteBinary(BinaryWriter aOutput)
        {
            OptzSerializerClass<RData>.Write(aOutput, m_RData);
        }
    }
}
