// Stand-in for the movie-clip runtime: not its code; written from what the game's scripts call.
namespace BelmeZa
{
    /// <summary>A lazily made single instance, reached through the lower-case <c>instance</c>.</summary>
    public class SmartSingleton<T> where T : class, new()
    {
        static T s_Instance;

        public static T instance { get { return s_Instance ?? (s_Instance = new T()); } }
    }
}
