/*
 * Keeps an object's rotation in step with the camera, either at a fixed angle or by copying the
 * camera's rotation. Start finds the camera, applies the rotation once and registers with the
 * UpdateManager; OnUpdate repeats the rotation each update and OnDestroy unregisters.
 */
using BelmeZa;
using UnityEngine;

public class LookAtCamera : MonoBehaviour, IUpdatable
{
    public Transform CameraTransform;
    public bool IsUpdatedEveryFrame = true;
    public bool IsUsingBasicRotation = true;

    /// <summary>
    /// Fixed angle used when IsUsingBasicRotation is set, independent of where the camera faces.
    /// </summary>
    private static readonly Quaternion CharactersRotation = Quaternion.Euler(15f, 45f, 0f);

    protected void OnDestroy()
    {
        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }
        IsUpdatedEveryFrame = false;
    }

    protected void Start ()
	{
	    if (CameraTransform == null)
	    {
	        // Falls back to the convention module's camera when there is no main camera.
	        CameraTransform = Camera.main != null ? Camera.main.transform : MonoSingleton<ConventionModule>.Instance.MainCamera.transform;
	    }
		transform.rotation = IsUsingBasicRotation ? CharactersRotation : CameraTransform.rotation;

        MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	public void OnUpdate()
	{
	    // Clearing IsUpdatedEveryFrame freezes the rotation set in Start.
	    if (!IsUpdatedEveryFrame)
	    {
	        return;
	    }

        if (CameraTransform != null)
        {
            transform.rotation = IsUsingBasicRotation ? CharactersRotation : CameraTransform.rotation;
        }
        else
        {
            // A lost camera is looked up again, and rotation resumes on the next update.
            CameraTransform = Camera.main != null ? Camera.main.transform : MonoSingleton<ConventionModule>.Instance.MainCamera.transform;
        }
	}
    [ContextMenu("Apply")]
    protected void Apply()
    {
        // The editor menu action always copies the camera rotation, ignoring IsUsingBasicRotation.
        transform.rotation = CameraTransform.rotation;
    }
}
