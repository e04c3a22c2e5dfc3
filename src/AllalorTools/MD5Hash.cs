using System;
using System.IO;
using System.Security.Cryptography;

namespace AllalorTools
{
    /// <summary>MD5 of bundle files, as lower-case hex, to check a download against the config.</summary>
    public static class MD5Hash
    {
        public static string GetHash(byte[] aBytes)
        {
            return Convert.ToHexString(MD5.HashData(aBytes)).ToLowerInvariant();
        }

        /// <summary>True when the file exists and its MD5 is aHash (in any letter case).</summary>
        public static bool CompareHashToFile(string aHash, string aPath)
        {
            if (string.IsNullOrEmpty(aHash) || !File.Exists(aPath))
            {
                return false;
            }
            using (FileStream lStream = File.OpenRead(aPath))
            {
                return string.Equals(Convert.ToHexString(MD5.HashData(lStream)), aHash, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
