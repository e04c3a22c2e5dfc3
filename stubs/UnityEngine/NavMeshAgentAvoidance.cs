// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// The agent's avoidance priority (0 most important, 99 least); held as a setting (agents walk through each other).
namespace UnityEngine
{
    public partial class NavMeshAgent
    {
        private int m_AvoidancePriority = 50;

        public int avoidancePriority
        {
            get { return m_AvoidancePriority; }
            set { m_AvoidancePriority = Mathf.Clamp(value, 0, 99); }
        }
    }
}
