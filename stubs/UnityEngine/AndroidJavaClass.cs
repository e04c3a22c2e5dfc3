// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
namespace UnityEngine
{
    /// <summary>A Java class of the Android runtime, for its static members (see AndroidJavaObject).</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>Java fields: there is no Java here, so every read throws, as a missing field does.</summary>
    public partial class AndroidJavaObject
    {
        public T Get<T>(string fieldName)
        {
            throw new AndroidJavaException("No Java field " + m_ClassName + "." + fieldName + " on this platform.");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new AndroidJavaException("No static Java field " + m_ClassName + "." + fieldName + " on this platform.");
        }
    }
}
