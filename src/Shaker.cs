/*
 * Jitters the transform randomly for a set time and then returns it to where it started. Shake
 * records the start position and starts at most one coroutine. Both the end of the coroutine and
 * OnDisable restore that position and clear the handle, so a later Shake starts fresh.
 */
using System.Collections;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    private Vector3 mOriginalPosition;

    private float mIntensity;
    private float mDuration;

    private IEnumerator mCoroutine;
    private bool mIsLocalPosition;

    private const float DEFAULT_SHAKE_TIME = 3f;
    private const float DEFAULT_SHAKE_AMOUNT = 0.7f;

    [ContextMenu("Test")]
    public void Test()
    {
        Shake(DEFAULT_SHAKE_AMOUNT, DEFAULT_SHAKE_TIME);
    }
    
    public void Shake(float aIntensity = DEFAULT_SHAKE_AMOUNT, float aDuration = DEFAULT_SHAKE_TIME, bool aIsLocalPosition = false)
    {
        // A call during a running shake only replaces intensity and remaining time, lengthening or
        // shortening it; the start position and the world or local choice stay as they were.
        mIntensity = aIntensity;
        mDuration = aDuration;
        
        if (mCoroutine != null)
        {
            return;
        }
        
        mIsLocalPosition = aIsLocalPosition;
        mOriginalPosition = mIsLocalPosition ? transform.localPosition : transform.position;
        mCoroutine = ShakeCoroutine();
        StartCoroutine(mCoroutine);
    }

    private void OnDisable()
    {
        // Restores the position only if a shake was running.
        if (mCoroutine == null)
        {
            return;
        }

        if (mIsLocalPosition)
        {
            transform.localPosition = mOriginalPosition;
        }
        else
        {
            transform.position = mOriginalPosition;
        }

        mCoroutine = null;
    }

    private IEnumerator ShakeCoroutine()
    {
        while (mDuration > 0f)
        {
            if (mIsLocalPosition)
            {
                // Offsets add to the current position, not the start, so the object wanders until
                // it is restored at the end.
                Vector3 newPositon = transform.localPosition + Random.insideUnitSphere * mIntensity;
                transform.localPosition = newPositon;
            }
            else
            {
                Vector3 newPositon = transform.position + Random.insideUnitSphere * mIntensity;
                // World-space shakes force the height to zero on every frame.
                newPositon.y = 0f;
                transform.position = newPositon;
            }

            // Counts down in frame time: a 3-second shake at 60 frames per second moves the object
            // about 180 times.
            mDuration -= Time.deltaTime;
            yield return null;
        }

        if (mIsLocalPosition)
        {
            transform.localPosition = mOriginalPosition;
        }
        else
        {
            transform.position = mOriginalPosition;
        }

        mCoroutine = null;
    }
}
