/*
 * Keeps a UI arrow over a world object: each physics step projects the target plus an offset
 * through the camera and converts screen pixels to tutorial canvas units.
 */
using UnityEngine;
using BelmeZa;
using Allalor.ConMan.Tutorial;
using DG.Tweening;
using allalor.conman.input;

public class TutorialTargetArrow : MonoBehaviour
{
    private Transform Target;
    private Vector3 Offset;

    [SerializeField]
    private ImageIgloo NotificationImage;

    [SerializeField]
    private RectTransform ArrowRectTransform;

    [SerializeField]
    private RectTransform ArrowImageRectTransform;

    private RectTransform mCanvasRectTransform = null;


    public void Initialize(Transform aTarget, Vector3 aOffset, float arrowHeightPercentage)
    {
        this.Target = aTarget;
        this.Offset = aOffset;

        this.mCanvasRectTransform = MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialCanvas.GetComponent<RectTransform>();
        this.ArrowImageRectTransform = this.NotificationImage.GetComponent<RectTransform>();
        // The image becomes a square sized from canvas height, e.g. 0.1 on a 1080-high canvas
        // gives 108 by 108.
        this.ArrowImageRectTransform.sizeDelta = Vector2.one * arrowHeightPercentage * this.mCanvasRectTransform.rect.height;
    }

    public void ChangeOffset(Vector3 newOffset)
    {
        this.Offset = newOffset;
    }

    public void Start()
    {
        // Pivot and anchors at the bottom-left corner make anchoredPosition measure from that
        // corner, matching screen coordinates.
        this.ArrowRectTransform.pivot = this.ArrowRectTransform.anchorMin = this.ArrowRectTransform.anchorMax = Vector2.zero;
    }

    public void FixedUpdate()
    {
        // A destroyed or never set target removes the arrow, so an arrow whose Initialize was not
        // called ends on its first step.
        if (this.Target == null)
        {
            Destroy(this.gameObject);
            return;
        }

        Vector2 screenPos = CameraUtil.CameraTarget.Camera.WorldToScreenPoint(this.Target.position + this.Offset);

        // Screen pixels scale to canvas units, e.g. x 960 on a 1920-wide screen with a 1080-wide
        // canvas gives 540.
        screenPos = new Vector3(
            screenPos.x / Screen.width * this.mCanvasRectTransform.rect.width,
            screenPos.y / Screen.height * this.mCanvasRectTransform.rect.height);

        this.ArrowRectTransform.anchoredPosition = screenPos;
    }
}
