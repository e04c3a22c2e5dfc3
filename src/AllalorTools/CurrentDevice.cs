using System.IO;
using UnityEngine;

namespace AllalorTools
{
    /// <summary>What the device offers for storing files.</summary>
    public static class CurrentDevice
    {
        /// <summary>True when the drive of the data folder has at least aBytes free (the game's IStorageCheck tells, when it has one).</summary>
        public static bool HasStorageFreeSpace(long aBytes)
        {
            IStorageCheck lStorageCheck = ImplementationAttribute.Of<IStorageCheck>();
            if (lStorageCheck != null)
            {
                return lStorageCheck.HasFreeSpace(aBytes);
            }
            string lRoot = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
            return new DriveInfo(lRoot).AvailableFreeSpace >= aBytes;
        }

        /// <summary>
        /// Keeps the file out of the device's cloud backup. Only iOS backs files up, so elsewhere
        /// there is nothing to mark.
        /// </summary>
        public static void SetNoCloudBackupFlag(string aPath)
        {
            ICloudBackup lCloudBackup = ImplementationAttribute.Of<ICloudBackup>();
            if (lCloudBackup != null)
            {
                lCloudBackup.SetNoBackupFlag(aPath);
            }
        }

        /// <summary>Lets the file into the device's cloud backup again (iOS only, see SetNoCloudBackupFlag).</summary>
        public static void ResetNoCloudBackupFlag(string aPath)
        {
            ICloudBackup lCloudBackup = ImplementationAttribute.Of<ICloudBackup>();
            if (lCloudBackup != null)
            {
                lCloudBackup.ResetNoBackupFlag(aPath);
            }
        }
    }
}
