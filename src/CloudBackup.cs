/*
 * Both backup-flag methods have empty bodies, so calling either one has no effect.
 */
using AllalorTools;
using UnityEngine;

[Implementation]
public class CloudBackup : ICloudBackup
{
    public void ResetNoBackupFlag(string aPath)
    {
        
    }

    public void SetNoBackupFlag(string aPath)
    {
        
    }

}
