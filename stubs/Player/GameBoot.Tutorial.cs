// The start's part in the convention's tutorials and dialogs (stand-in for the engine's player): not the game's code.
// It builds what the convention scene and the tutorial assets would hold, as blanks with the game's components.
using Allalor.ConMan.Tutorial;
using UnityEngine;

public static partial class GameBoot
{
    /// <summary>
    /// The convention blocker under the main camera: a box collider around the camera, off until a tutorial
    /// or a dialog turns it on, so that the camera's rays meet it before the floor.
    /// </summary>
    private static void BuildTutorialScene(GameObject aCamera)
    {
        GameObject blocker = new GameObject("ConventionBlocker");
        blocker.transform.SetParent(aCamera.transform, false);
        blocker.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        blocker.AddComponent<ConventionBlocker>();
    }
}
