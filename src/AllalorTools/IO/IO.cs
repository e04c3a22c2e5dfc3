using System.IO;

namespace AllalorTools.IO
{
    /// <summary>File access used by the save system and the bundle loader, over System.IO.</summary>
    public static class File
    {
        public static bool Exists(string aPath)
        {
            return System.IO.File.Exists(aPath);
        }

        public static Stream OpenRead(string aPath)
        {
            return System.IO.File.OpenRead(aPath);
        }

        /// <summary>Creates the file, or empties it when it exists, for writing.</summary>
        public static Stream Create(string aPath)
        {
            return System.IO.File.Create(aPath);
        }

        public static void Delete(string aPath)
        {
            System.IO.File.Delete(aPath);
        }

        public static void Copy(string aSource, string aDestination, bool aOverwrite)
        {
            System.IO.File.Copy(aSource, aDestination, aOverwrite);
        }

        /// <summary>The last part of the path, e.g. "a/b/Save.svg" gives "Save.svg", or "Save" without extension.</summary>
        public static string GetFileName(string aPath, bool bWithExtension = true)
        {
            return bWithExtension ? Path.GetFileName(aPath) : Path.GetFileNameWithoutExtension(aPath);
        }
    }

    public static class Directory
    {
        public static bool Exists(string aPath)
        {
            return System.IO.Directory.Exists(aPath);
        }

        public static void CreateDirectory(string aPath)
        {
            System.IO.Directory.CreateDirectory(aPath);
        }

        public static void Delete(string aPath, bool aRecursive)
        {
            System.IO.Directory.Delete(aPath, aRecursive);
        }

        public static string[] GetDirectories(string aPath)
        {
            return System.IO.Directory.GetDirectories(aPath);
        }
    }

    public static class StreamUtils
    {
        /// <summary>Closes the stream if there is one.</summary>
        public static void CloseStream(Stream aStream)
        {
            if (aStream != null)
            {
                aStream.Dispose();
            }
        }
    }
}
