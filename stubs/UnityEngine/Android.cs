// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string aMessage) : base(aMessage) { }
    }

    /// <summary>
    /// A Java object of the Android runtime. There is no Java here: of the Java classes the game
    /// uses, android.os.StatFs (free space of the drive of a path) is answered from this machine's
    /// drive; any other class or method throws AndroidJavaException.
    /// </summary>
    public partial class AndroidJavaObject : IDisposable
    {
        private const int BlockSize = 4096;

        private readonly string m_ClassName;
        private readonly object[] m_Args;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Args = args ?? new object[0];
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (m_ClassName == "android.os.StatFs" && m_Args.Length == 1 && m_Args[0] is string path)
            {
                long available = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
                switch (methodName)
                {
                    case "getAvailableBytes": return (T)Convert.ChangeType(available, typeof(T));
                    case "getAvailableBlocks": return (T)Convert.ChangeType(Math.Min(available / BlockSize, int.MaxValue), typeof(T));
                    case "getBlockSize": return (T)Convert.ChangeType(BlockSize, typeof(T));
                }
            }
            throw new AndroidJavaException("No Java method " + m_ClassName + "." + methodName + " on this platform.");
        }

        public void Dispose()
        {
        }
    }
}
