using System.IO;

namespace BelmeZa
{
    /// <summary>Stores downloaded bundle files.</summary>
    public interface IAssetBundleWriter
    {
        void WriteOnDisk(string aPath, byte[] aBytes);

        /// <summary>Moves a file, replacing the one at aDestination.</summary>
        void Move(string aSource, string aDestination);

        /// <summary>Deletes the file if it exists.</summary>
        void Delete(string aPath);
    }

    public class AssetBundleWriter : IAssetBundleWriter
    {
        public void WriteOnDisk(string aPath, byte[] aBytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            File.WriteAllBytes(aPath, aBytes);
        }

        public void Move(string aSource, string aDestination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(aDestination));
            File.Move(aSource, aDestination, true);
        }

        public void Delete(string aPath)
        {
            if (File.Exists(aPath))
            {
                File.Delete(aPath);
            }
        }
    }

    /// <summary>The web player keeps bundles in the engine's download cache only, so there is no file to write.</summary>
    public class AssetBundleWebWriter : IAssetBundleWriter
    {
        public void WriteOnDisk(string aPath, byte[] aBytes)
        {
        }

        public void Move(string aSource, string aDestination)
        {
        }

        public void Delete(string aPath)
        {
        }
    }
}
