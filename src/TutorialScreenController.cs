/*
 * Drives the tutorial overlay: a blocker image, one object lifted above it, a step-text panel and
 * a pointer placed over a target. ExposeObject saves an object's parent and world position and
 * moves it onto the tutorial canvas, and ConcealObject restores it from that saved state, so the
 * two calls pair up. The pointer calls turn a target into tutorial canvas units through
 * CalculateTargetPosition, which projects the target to viewport coordinates and scales them by
 * the canvas size. The last computed position is kept and reused when a target can't be resolved.
 */
using UnityEngine;
using BelmeZa;
using DG.Tweening;
using allalor.conman.input;
using Allalor.ConMan.Tutorial;
using allalor.localization.driver.messaging;
using UnityEngine.UI;
using Label = allalor.localization.driver.messaging.LocalizationId;


public class TutorialScreenController : UIScreen
{
    [SerializeField]
    public Text TutorialStepText;

    [SerializeField]
    public GameObject TutorialStepTextContainer;

    [SerializeField]
    public RectTransform TutorialPointer;

    [SerializeField]
    public RectTransform TutorialPointerScale;

    [SerializeField]
    public GameObject TutorialArrowsContainer;

    [SerializeField]
    public Canvas TutorialCanvas;

    /// <summary>
    /// Last pointer position computed, in tutorial canvas units; CalculateTargetPosition returns it
    /// unchanged when its target can't be resolved, so the pointer stays where it was.
    /// </summary>
    private Vector2 TargetTutorialPointerPosition = Vector2.zero;

    [SerializeField]
    public GameObject Blocker;

    private Coroutine TutorialPointerUpdate;

    /// <summary>
    /// State saved by ExposeObject(GameObject, bool) and read by ConcealObject; while the flag is
    /// set, further exposures are ignored.
    /// </summary>
    private bool mIsExposedObject;
    private Transform mExposedObject;
    private Transform mExposedObjectParent;
    private Vector3 mExposedObjectPosition;


    /// <summary>
    /// Stops the pointer-update coroutine if a handle is held and clears it, the same teardown
    /// HideTutorialPointer does, without hiding anything.
    /// </summary>
    public void Destroy()
    {
        if (TutorialPointerUpdate != null)
        {
            StopCoroutine(TutorialPointerUpdate);
            TutorialPointerUpdate = null;
        }
    }

    /// <summary>
    /// Show a full screen blocking blocker. Normally you want to use
    /// another overload to only block a certain area.
    /// </summary>
    /// <param name="aIsFading">true if the blocker should also fade; otherwise, false</param>
    public void ExposeObject(bool aIsFading)
    {
        // Only the alpha changes: 0.5 when fading, 0 otherwise, with the image's RGB kept; the
        // blocker stays active even at alpha 0.
        Blocker.SetActive(true);
        Blocker.GetComponent<ImageIgloo>().color = new Color(Blocker.GetComponent<ImageIgloo>().color.r,
            Blocker.GetComponent<ImageIgloo>().color.g, Blocker.GetComponent<ImageIgloo>().color.b, aIsFading ? 0.5f : 0f);
    }


    public void ExposeObject(GameObject aGameObject, bool aIsFading)
    {
        // Only one object can be exposed at a time; a second call returns before touching the
        // blocker, so its color keeps the first call's alpha.
        if (mIsExposedObject)
        {
            return;
        }
        mIsExposedObject = true;
        mExposedObject = aGameObject.transform;
        // The original parent and world position are captured before any reparenting so
        // ConcealObject can put the object back.
        mExposedObjectParent = mExposedObject.parent;
        mExposedObjectPosition = mExposedObject.position;

        Canvas canvas = mExposedObjectParent.GetComponentInParent<Canvas>();
        // The first move keeps the world position; the second, into the tutorial canvas with
        // false, keeps the local position, rotation and scale values instead.
        mExposedObject.SetParent(canvas.transform, true);
        aGameObject.transform.SetParent(TutorialCanvas.GetComponent<RectTransform>(), false);
        Blocker.SetActive(true);
        Blocker.GetComponent<ImageIgloo>().color = new Color(Blocker.GetComponent<ImageIgloo>().color.r,
            Blocker.GetComponent<ImageIgloo>().color.g, Blocker.GetComponent<ImageIgloo>().color.b, aIsFading ? 0.5f : 0f);
    }

    public void ConcealObject()
    {
        // The blocker is hidden even when nothing is exposed, so this also undoes the full-screen
        // overload.
        Blocker.SetActive(false);
        if (!mIsExposedObject)
        {
            return;
        }
        mIsExposedObject = false;
        // Reparenting with false keeps local values, so the saved world position is written back
        // afterwards to restore where the object was.
        mExposedObject.SetParent(mExposedObjectParent, false);
        mExposedObject.position = mExposedObjectPosition;
    }

    public void ShowTutorialStepText()
    {
        TutorialStepTextContainer.gameObject.SetActive(true);
    }

    public void HideTutorialStepText()
    {
        TutorialStepTextContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rotation 0 points the pointer south; each compass step is 45 degrees, e.g. East is 90 and
    /// NorthWest is -135. This overload computes the position from the target element and the
    /// offset.
    /// </summary>
    public void ShowTutorialPointer(RectTransform target_RT, ETutorialPointerOrientation pointerOrientation, Vector2 PointerOffsetPercentage, float PointerSizePercentage)
    {
        // An orientation outside the eight cases leaves the previous rotation in place.
        switch (pointerOrientation)
        {
            case ETutorialPointerOrientation.North:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 180);
                break;

            case ETutorialPointerOrientation.NorthEast:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 135);
                break;

            case ETutorialPointerOrientation.East:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 90);
                break;

            case ETutorialPointerOrientation.SouthEast:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 45);
                break;

            case ETutorialPointerOrientation.South:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 0);
                break;

            case ETutorialPointerOrientation.SouthWest:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -45);
                break;

            case ETutorialPointerOrientation.West:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -90);
                break;

            case ETutorialPointerOrientation.NorthWest:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -135);
                break;
        }

        TargetTutorialPointerPosition = CalculateTargetPosition(target_RT, PointerOffsetPercentage);

        // Size is a plain scale factor on the scale child, e.g. 0.5 halves the pointer in x and y
        // while z stays 1.
        TutorialPointerScale.localScale = new Vector3(PointerSizePercentage, PointerSizePercentage, 1);

        TutorialPointer.anchoredPosition = TargetTutorialPointerPosition;
        TutorialPointer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same steps as the RectTransform overload, but the target is a world object projected through
    /// the combat or convention camera.
    /// </summary>
    public void ShowTutorialPointer(GameObject aGameObject, ETutorialPointerOrientation pointerOrientation, Vector2 PointerOffsetPercentage, float PointerSizePercentage)
    {
        switch (pointerOrientation)
        {
            case ETutorialPointerOrientation.North:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 180);
                break;

            case ETutorialPointerOrientation.NorthEast:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 135);
                break;

            case ETutorialPointerOrientation.East:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 90);
                break;

            case ETutorialPointerOrientation.SouthEast:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 45);
                break;

            case ETutorialPointerOrientation.South:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, 0);
                break;

            case ETutorialPointerOrientation.SouthWest:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -45);
                break;

            case ETutorialPointerOrientation.West:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -90);
                break;

            case ETutorialPointerOrientation.NorthWest:
                TutorialPointer.localEulerAngles = new Vector3(0, 0, -135);
                break;
        }

        TargetTutorialPointerPosition = CalculateTargetPosition(aGameObject.transform, PointerOffsetPercentage);

        TutorialPointerScale.localScale = new Vector3(PointerSizePercentage, PointerSizePercentage, 1);

        TutorialPointer.anchoredPosition = TargetTutorialPointerPosition;
        TutorialPointer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Moves the pointer and stores the new position without changing its rotation, scale or
    /// visibility.
    /// </summary>
    public void MoveTutorialPointer(GameObject go, Vector2 offset)
    {
        TutorialPointer.anchoredPosition = TargetTutorialPointerPosition = CalculateTargetPosition(go.transform, offset);
    }

    public void MoveTutorialPointer(RectTransform rt, Vector2 offset)
    {
        TutorialPointer.anchoredPosition = TargetTutorialPointerPosition = CalculateTargetPosition(rt, offset);
    }

    public void HideTutorialPointer()
    {
        TutorialPointer.gameObject.SetActive(false);
        // Besides deactivating, the pointer is parked at (-1000, -1000), outside the canvas, until
        // the next show or move sets its position.
        TutorialPointer.anchoredPosition = Vector2.one * -1000f;

        if (TutorialPointerUpdate != null)
        {
            StopCoroutine(TutorialPointerUpdate);
            TutorialPointerUpdate = null;
        }
    }

    private Vector2 CalculateTargetPosition(RectTransform target_RT, Vector2 offsetPercentage)
    {
        // A missing target, or one not under any canvas, falls back to the last position instead
        // of projecting.
        if (target_RT == null || target_RT.gameObject == null || target_RT.gameObject.GetComponentInParent<Canvas>() == null)
        {
            return TargetTutorialPointerPosition;
        }

        Canvas targetCavas = target_RT.gameObject.GetComponentInParent<Canvas>();
        Vector2 viewport = targetCavas.worldCamera.WorldToViewportPoint(target_RT.position);

        // This local is the canvas above the pointer, found through its parents, and hides the
        // serialized field of the same name.
        Canvas TutorialCanvas = TutorialPointer.GetComponentInParent<Canvas>();
        RectTransform canvasSizeData_RT = TutorialCanvas.GetComponent<RectTransform>();

        // Viewport coordinates run 0 to 1 and the offset is added as is, in canvas units: viewport
        // (0.5, 0.25) on a canvas sized 1080 by 1920 with offset (0, 100) gives (540, 580).
        return new Vector2(viewport.x * canvasSizeData_RT.sizeDelta.x + offsetPercentage.x,
                    viewport.y * canvasSizeData_RT.sizeDelta.y + offsetPercentage.y);
    }

    private Vector2 CalculateTargetPosition(Transform target_RT, Vector2 offsetPercentage)
    {
        if (target_RT == null || target_RT.gameObject == null)
        {
            return TargetTutorialPointerPosition;
        }

        // World targets use the current combat's camera while in combat and the convention
        // module's main camera otherwise; unlike the RectTransform overload, no canvas check is
        // made.
        var arrowCamera = MonoSingleton<CombatModule>.Instance.IsInCombat ? MonoSingleton<CombatModule>.Instance.CurrentCombat.View.CombatCamera : MonoSingleton<ConventionModule>.Instance.MainCamera;
        Vector2 viewport = arrowCamera.WorldToViewportPoint(target_RT.position);

        Canvas TutorialCanvas = TutorialPointer.GetComponentInParent<Canvas>();
        RectTransform canvasSizeData_RT = TutorialCanvas.GetComponent<RectTransform>();

        return new Vector2(viewport.x * canvasSizeData_RT.sizeDelta.x + offsetPercentage.x,
                    viewport.y * canvasSizeData_RT.sizeDelta.y + offsetPercentage.y);
    }
}
