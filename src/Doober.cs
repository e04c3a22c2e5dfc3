using System;
using allalor.conman.input;
using com.garrarel.conman.doober;
using UnityEngine;

/// <summary>
/// A reward pickup lying on the convention floor. DooberModule spawns it from the pool, throws it
/// a little to one side and collects it when tapped or, when auto-collected, once its maximum
/// duration is over; Collected then hands it back to the module, which flies a HUD copy.
/// </summary>
public class Doober : MonoBehaviour
{
    private const float ThrowDuration = 0.5f;
    private const float ThrowDistance = 1.5f;
    private const float ThrowHeight = 1.0f;

    /// <summary>
    /// Ids start at 1: 0 is DooberModule.InvalidDooberUniqueId.
    /// </summary>
    private static int sNextUniqueId = 1;

    public event Action<Doober> Collected;

    public DooberSaveData SaveData { get; set; }

    public bool IsAutoCollected { get; set; }

    public int UniqueId { get; private set; }

    /// <summary>
    /// Where the pickup was when it was collected (the pooled object moves on afterwards).
    /// </summary>
    public Vector3 CollectedPosition { get; private set; }

    private float mMaximumDuration;
    private float mElapsedTime;
    private bool mIsCollected;

    private bool mIsThrowing;
    private float mThrowElapsedTime;
    private Vector3 mThrowStart;
    private Vector3 mThrowEnd;

    private ClickDetector mClickDetector;

    /// <summary>
    /// Seconds before an auto-collected pickup collects itself; 0 or less never.
    /// </summary>
    public void SetMaximumDuration(float aSeconds)
    {
        mMaximumDuration = aSeconds;
    }

    /// <summary>
    /// Gives the pickup a new id (pooled objects are reused) and starts listening for taps.
    /// </summary>
    public virtual void Initialize(DooberAttribute aDooberAttribute)
    {
        UniqueId = sNextUniqueId++;
        mIsCollected = false;
        mElapsedTime = 0f;

        mClickDetector = GetComponent<ClickDetector>();
        if (mClickDetector != null) {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
            mClickDetector.OnTouchUpDetection += OnTouchUp;
        }
    }

    /// <summary>
    /// Hops the pickup to the right or left, landing on the floor (y = 0).
    /// </summary>
    public void Throw(bool aIsMovingRight)
    {
        mThrowStart = transform.position;
        mThrowEnd = new Vector3(mThrowStart.x + (aIsMovingRight ? ThrowDistance : -ThrowDistance), 0f, mThrowStart.z);
        mThrowElapsedTime = 0f;
        mIsThrowing = true;
    }

    public void Collect()
    {
        if (mIsCollected) {
            return;
        }

        mIsCollected = true;
        mIsThrowing = false;
        CollectedPosition = transform.position;
        StopListening();

        if (Collected != null) {
            Collected(this);
        }
    }

    /// <summary>
    /// Clears the pickup before it goes back to the pool.
    /// </summary>
    public void Reset()
    {
        StopListening();
        Collected = null;
        SaveData = null;
        IsAutoCollected = false;
        mIsCollected = false;
        mIsThrowing = false;
        mElapsedTime = 0f;
        mMaximumDuration = 0f;
    }

    protected void Update()
    {
        if (mIsCollected) {
            return;
        }

        float lDeltaTime = Time.deltaTime;

        if (mIsThrowing) {
            mThrowElapsedTime += lDeltaTime;
            float lProgress = Mathf.Clamp01(mThrowElapsedTime / ThrowDuration);
            Vector3 lPosition = Vector3.Lerp(mThrowStart, mThrowEnd, lProgress);
            lPosition.y += ThrowHeight * 4f * lProgress * (1f - lProgress);
            transform.position = lPosition;
            mIsThrowing = lProgress < 1f;
        }

        if (IsAutoCollected && mMaximumDuration > 0f) {
            mElapsedTime += lDeltaTime;
            if (mElapsedTime >= mMaximumDuration) {
                Collect();
            }
        }
    }

    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        Collect();
    }

    private void StopListening()
    {
        if (mClickDetector != null) {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
        }
    }
}
