// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
namespace UnityEngine
{
    /// <summary>Static Java methods: there is no Java here, so every call throws, as a missing method does.</summary>
    public partial class AndroidJavaObject
    {
        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new AndroidJavaException("No static Java method " + m_ClassName + "." + methodName + " on this platform.");
        }
    }
}
