/*
 * Reports the free bytes on the file system holding the persistent data path by querying Android's
 * StatFs, and checks a required size against that figure.
 */
using AllalorTools;
using System;
using UnityEngine;

[Implementation]
public class StorageCheck : IStorageCheck
{
    public virtual long GetFreeSpace()
    {
            return GetFreeSpaceAndroid();
    }

    public bool HasFreeSpace(long aRequiredSize)
    {
        // The comparison is strict, so having exactly the required amount free returns false.
        return GetFreeSpace() > aRequiredSize;
    }

    private long GetFreeSpaceAndroid()
    {
        long freeSpace = 0L;
        using (AndroidJavaObject statFs = new AndroidJavaObject("android.os.StatFs", (object)Application.persistentDataPath))
        {
            try
            {
                // If getAvailableBytes throws, the figure is rebuilt as block count times block
                // size, with both widened to long first so the product cannot overflow int.
                freeSpace = statFs.Call<long>("getAvailableBytes");
            }
            catch (Exception)
            {
                freeSpace = (long)statFs.Call<int>("getAvailableBlocks") * (long)statFs.Call<int>("getBlockSize");
            }
        }
        return freeSpace;
    }
}
