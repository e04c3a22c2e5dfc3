// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// Engine types the combat scripts name.
namespace UnityEngine.EventSystems
{
    /// <summary>Raycaster of a camera against 3D colliders; the combat tutorial turns it off to block taps on actors.</summary>
    public class PhysicsRaycaster : BaseRaycaster { }
}
