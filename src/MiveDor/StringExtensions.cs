using System;
using System.Security.Cryptography;
using System.Text;

namespace MiveDor
{
/// <summary>
/// String helpers of the MiveDor extensions.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// A stable number from a string (the same text always gives the same value, on every run and
    /// device): the first four bytes of the MD5 hash of its UTF-8 bytes.
    /// </summary>
    public static int CalculateMD5HashSum(this string aInput)
    {
        using (MD5 lMd5 = MD5.Create())
        {
            byte[] lHash = lMd5.ComputeHash(Encoding.UTF8.GetBytes(aInput ?? string.Empty));
            return BitConverter.ToInt32(lHash, 0);
        }
    }
}
}
