/*
 * Places a clickable alert on the UI canvas that follows a world-space target each frame, stays
 * inside padded canvas bounds, and turns its pointer toward the target when the target is
 * off-screen. SetNotificationInformation must be called before the first Update: it stores the
 * info, caches the canvas size, picks the alien or fairy visuals and wires the button. Update
 * converts the target's offset world position to canvas units, then positions and clamps the alert
 * and either rotates or resets the pointer. A click plays a sound, makes the camera follow an
 * off-screen target, runs the info's trigger and can remove the notification through the manager.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;


public class ConventionNotificationAlert : MonoBehaviour
{
    public CanvasGroup mNotificationCanvasGroup;
    public RectTransform m_RotationContainer;
    public Button m_NotificationButton;
    public GameObject m_ExclamationMarkIconGameObject;
    public GameObject m_BubbleBackgroundGameObject;
    public GameObject m_AlienIconGameObject;
    public GameObject m_LittlePointerGameObject;
    public GameObject m_FairyGuyBubbleGameObject;
    public GameObject m_FairyGuyIconGameObject;
    public ConventionNotificationInfo Info { get; private set; }

    private RectTransform mRectTransform;
    public RectTransform RectTransform
    {
        get
        {
            // The RectTransform is looked up once and cached; Unity's overloaded bool also treats
            // a destroyed component as missing.
            if ( !mRectTransform )
            {
                mRectTransform = gameObject.GetComponent<RectTransform>();
            }
            return mRectTransform;
        }
    }
    public CanvasGroup NotificationCanvasGroup
    {
        get
        {
            // Lookup order is this object, then its children; if neither has a CanvasGroup, a new
            // one is added, so this never returns null.
            if (!mNotificationCanvasGroup)
            {
                mNotificationCanvasGroup = gameObject.GetComponent<CanvasGroup>();
                if (!mNotificationCanvasGroup)
                {
                    mNotificationCanvasGroup = gameObject.GetComponentInChildren<CanvasGroup>();
                    if ( !mNotificationCanvasGroup )
                    {
                        mNotificationCanvasGroup = gameObject.AddComponent<CanvasGroup>();                        
                    }
                }
            }            
            return mNotificationCanvasGroup;
        }
    }
    
    public void SetNotificationInformation(ConventionNotificationInfo info)
    {
        Info = info;
        // The canvas size is cached here and is later read by Update and ClampNotification.
        mCanvasSize = gameObject.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;

        if ( info.IsAlienNotification )
        {
            m_BubbleBackgroundGameObject.SetActive(false);
            m_ExclamationMarkIconGameObject.SetActive(false);
            m_AlienIconGameObject.SetActive(true);
            m_LittlePointerGameObject.SetActive(true);
        } else if (info.IsFairyGuyNotification)
        {
            m_BubbleBackgroundGameObject.SetActive(false);
            m_ExclamationMarkIconGameObject.SetActive(false);
            m_FairyGuyBubbleGameObject.SetActive(true);
            m_FairyGuyIconGameObject.SetActive(true);
        }

        m_NotificationButton.onClick.AddListener
            (
                () =>
                {
                    // Clicks are ignored while the editor grid is expanding or a dialog is open.
                    if (MonoSingleton<ConventionEditorModule>.Instance.LevelEditorGridInstance.IsExpanding || MonoSingleton<DialogModule>.Instance.IsDialogActive)
                    {
                        return;
                    }
                    ConManAudioManager.Instance.PlaySFX( "sfx_ui_selectEventBubble", 0.9f, 0, 0 );
                    Vector3 targetPosition = new Vector3(Info.AlertOffset.x, Info.AlertOffset.y, 0f)
                        + Info.NotificationTarget.transform.position;
                    Vector3 targetOnScreen = CameraUtil.CameraTarget.Camera.WorldToScreenPoint(targetPosition);
                    // Screen pixels are scaled to canvas units, centred horizontally and raised 15
                    // units; e.g. on a 1920x1080 screen with a 1280x720 canvas, point (960,540)
                    // and a 100-wide alert give (590,375).
                    targetOnScreen = new Vector3( targetOnScreen.x / Screen.width * mCanvasSize.x - RectTransform.sizeDelta.x / 2f, targetOnScreen.y / Screen.height * mCanvasSize.y + 15f, 0 );
                    if ( IsNotificationTargetOutsideOfBounds(targetOnScreen))
                    {
                        CameraUtil.CameraTarget.StartFollowing(Info.NotificationTarget.transform);
                    }
                    if (Info.NotificationClickedTrigger != null)
                    {
                        Info.NotificationClickedTrigger();
                    }
                    if (Info.RemoveNotificationAfterTriggerCalled)
                    {
                        MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(Info);
                    }
                    MonoSingleton<ConventionEditorModule>.Instance.UnselectCurrentObject(false);
                }
            );
    }

    
    public void Start()
    {
        // A bottom-left pivot and anchors make anchoredPosition measure from the canvas's
        // lower-left corner, which the screen-to-canvas scaling and the clamping assume.
        RectTransform.pivot = RectTransform.anchorMin = RectTransform.anchorMax = Vector2.zero;
    }


    public void Update()
    {        
        // A destroyed target compares equal to null, so the notification is removed and
        // positioning is skipped.
        if ( Info.NotificationTarget == null )
        {
            MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification( Info );            
            return;
        }
        Vector3 targetPosition = new Vector3(Info.AlertOffset.x, Info.AlertOffset.y, 0f) + Info.NotificationTarget.transform.position;
        var targetScreenPosition = (Vector2)CameraUtil.CameraTarget.Camera.WorldToScreenPoint(targetPosition);
        NotificationCanvasGroup.alpha = 1f;
        if (NotificationCanvasGroup.alpha > Mathf.Epsilon)
        {            
            targetScreenPosition = new Vector3( targetScreenPosition.x / Screen.width * mCanvasSize.x, targetScreenPosition.y / Screen.height * mCanvasSize.y, 0 );            
            targetScreenPosition += new Vector2( -RectTransform.sizeDelta.x / 2f, 15f );
            RectTransform.anchoredPosition3D = targetScreenPosition;
            ClampNotification();
            // The unclamped target position is tested, so the pointer turns only when the target
            // itself would place the alert past a canvas edge.
            if (IsNotificationTargetOutsideOfBounds(targetScreenPosition))
            {
                RotatePointerArrow(targetScreenPosition);
            }
            else
            {
                m_RotationContainer.eulerAngles = new Vector3(0,0,0);
            }
            
        }
    }
    
    public void OnDestroy()
    {
        Destroy( gameObject );
    }


    /// <summary>
    /// The canvas size is read fresh here rather than taken from the cached value; the result is
    /// true if a rect of this alert's size at the given position would cross any canvas edge.
    /// </summary>
    private bool IsNotificationTargetOutsideOfBounds(Vector2 targetScreenPosition)
    {
        var canvasSizeDelta = gameObject.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        return targetScreenPosition.x < 0
            || targetScreenPosition.y < 0
            || targetScreenPosition.x +
            RectTransform.sizeDelta.x > canvasSizeDelta.x
            || targetScreenPosition.y + RectTransform.sizeDelta.y > canvasSizeDelta.y;
    }

    private void ClampNotification()
    {
        // Each axis is corrected on a copy, and the copy is written back once at the end.
        Vector3 currentPosition = RectTransform.anchoredPosition3D;
        
        // Ensures that none of the corners of the notification are outside of the canvas
        if (RectTransform.anchoredPosition.x < 0f)
        {
            currentPosition.x = 0f;
        }
        if (RectTransform.anchoredPosition.x + RectTransform.sizeDelta.x > mCanvasSize.x)
        {
            currentPosition.x = mCanvasSize.x - RectTransform.sizeDelta.x;
        }
        // The vertical limits are fractions of the canvas height; for a 720-unit canvas the bottom
        // is 129.6 and the top is 633.6, so a 100-unit-tall alert is capped at y = 533.6.
        var bottomLimit = mCanvasSize.y * m_BottomPadding;
        if (RectTransform.anchoredPosition.y < bottomLimit)
        {
            currentPosition.y = bottomLimit;
        }
        var topLimit = mCanvasSize.y * m_TopPadding;
        if (RectTransform.anchoredPosition.y + RectTransform.sizeDelta.y > topLimit)
        {
            currentPosition.y = topLimit - RectTransform.sizeDelta.y;
        }
        currentPosition.z = 0f;
        RectTransform.anchoredPosition3D = currentPosition;
    }

    private void RotatePointerArrow( Vector2 targetScreenPosition )
    {
        var notificationAnchoredPosition = RectTransform.anchoredPosition;
        // The notification point is at its center
        var notificationCenter = notificationAnchoredPosition + new Vector2(RectTransform.sizeDelta.x / 2f,
                    RectTransform.sizeDelta.y / 2f);
        var notificationTargetDirection = targetScreenPosition - notificationCenter;

        // Vector2.Angle is unsigned (0 to 180 degrees from straight down), so the side of the
        // screen decides the sign.
        var angleDiff = Vector2.Angle( Vector2.down, notificationTargetDirection );

        // Left side
        if ( notificationCenter.x - mCanvasSize.x/2f < 0  )
        {
            // When the alert centre is on the left half, the angle is negated so the pointer
            // swings the other way; a target straight to the right gives 90 on the right half but
            // -90 on the left.
            angleDiff *= -1;
        }
        
        m_RotationContainer.eulerAngles = new Vector3(0,0,angleDiff);
        
    }

    private Vector2 mCanvasSize;
    private float m_TopPadding = .88f;
    private float m_BottomPadding = .18f;
}
