using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AllalorTools
{
    /// <summary>
    /// The save file's encryption: AES-256-CBC with PKCS7 padding. The file is a fresh random IV
    /// (16 bytes) followed by the cipher text. The key is derived here from a fixed phrase, so every
    /// install of the game reads the files of every other.
    /// </summary>
    public static class EncryptData
    {
        private const int IV_SIZE = 16;
        private const string KEY_PHRASE = "BelmeZa.ProfileManager.SaveFile";
        private static readonly byte[] s_Key = SHA256.HashData(Encoding.UTF8.GetBytes(KEY_PHRASE));

        /// <summary>
        /// Encrypts aSource from its current position to its end and writes the result to aDestination.
        /// </summary>
        public static void Encrypt(MemoryStream aSource, Stream aDestination)
        {
            using (Aes lAes = Aes.Create())
            {
                lAes.Key = s_Key;
                lAes.GenerateIV();
                aDestination.Write(lAes.IV, 0, IV_SIZE);
                using (ICryptoTransform lEncryptor = lAes.CreateEncryptor())
                using (CryptoStream lCrypto = new CryptoStream(aDestination, lEncryptor, CryptoStreamMode.Write, leaveOpen: true))
                {
                    aSource.CopyTo(lCrypto);
                }
            }
        }

        /// <summary>
        /// Decrypts aSource from its current position to its end into aDestination, which is left at
        /// position 0 for reading. Throws CryptographicException when the data is not a valid file.
        /// </summary>
        public static void Decrypt(Stream aSource, MemoryStream aDestination)
        {
            byte[] lIV = new byte[IV_SIZE];
            int lRead = 0;
            while (lRead < IV_SIZE)
            {
                int lCount = aSource.Read(lIV, lRead, IV_SIZE - lRead);
                if (lCount == 0)
                {
                    throw new CryptographicException("The encrypted data is too short.");
                }
                lRead += lCount;
            }

            using (Aes lAes = Aes.Create())
            {
                lAes.Key = s_Key;
                lAes.IV = lIV;
                using (ICryptoTransform lDecryptor = lAes.CreateDecryptor())
                using (CryptoStream lCrypto = new CryptoStream(aSource, lDecryptor, CryptoStreamMode.Read, leaveOpen: true))
                {
                    lCrypto.CopyTo(aDestination);
                }
            }
            aDestination.Position = 0;
        }
    }
}
