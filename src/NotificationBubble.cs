using System;
using System.Collections.Generic;
using allalor.conman.input;
using GameEnums;
using UnityEngine;

/// <summary>
/// A tappable bubble floating over a booth or character (spawned by ConventionNotificationManager).
/// Tapping it, or calling Collect, hands its position to the owner's callback. A Gift bubble is then
/// used up: it raises Collected and disappears. A fever-mode bubble stays until its owner removes it.
/// </summary>
public class NotificationBubble : MonoBehaviour
{
    /// <summary>
    /// One icon per ENotificationBubble value (index = value); only the bubble's own is shown.
    /// </summary>
    public List<GameObject> m_TypeIconList = new List<GameObject>();

    public ClickDetector m_ClickDetector;

    private Action<Vector3> mCallback;
    private bool mIsCollected;

    public event Action<NotificationBubble> Collected;

    public ENotificationBubble Type { get; private set; }

    public Transform Target { get; private set; }

    public void Initialize(Transform aTarget, Transform aBubbleContainer, Action<Vector3> aCallback, ENotificationBubble aType)
    {
        Target = aTarget;
        mCallback = aCallback;
        Type = aType;
        mIsCollected = false;

        if (aBubbleContainer != null)
        {
            transform.SetParent(aBubbleContainer, false);
            transform.localPosition = Vector3.zero;
        }

        for (int i = 0; i < m_TypeIconList.Count; i++)
        {
            if (m_TypeIconList[i] != null)
            {
                m_TypeIconList[i].SetActive(i == (int)aType);
            }
        }

        if (m_ClickDetector == null)
        {
            m_ClickDetector = GetComponentInChildren<ClickDetector>();
        }
        if (m_ClickDetector != null)
        {
            m_ClickDetector.SetTargetObject(gameObject);
            m_ClickDetector.OnTouchUpDetection += OnTouchUp;
        }
    }

    private void OnDestroy()
    {
        if (m_ClickDetector != null)
        {
            m_ClickDetector.OnTouchUpDetection -= OnTouchUp;
        }
        Collected = null;
    }

    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        Collect();
    }

    public void Collect()
    {
        if (mIsCollected)
        {
            return;
        }

        if (Type != ENotificationBubble.Gift)
        {
            mCallback?.Invoke(transform.position);
            return;
        }

        // A gift is paid once; later taps (or a Collect from its owner) do nothing.
        mIsCollected = true;
        mCallback?.Invoke(transform.position);
        Collected?.Invoke(this);
        Destroy(gameObject);
    }
}
