// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// The quality presets of the project settings: the names are the engine's default list unless the start sets others.
namespace UnityEngine
{
    public static partial class QualitySettings
    {
        private static int s_Level = 3;

        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < names.Length) s_Level = index;
        }
    }
}
