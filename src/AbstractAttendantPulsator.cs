using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the effects that pulse around an object (full garbage bin, troublemaker, surprise
/// guest): while started, every PulseInterval seconds each attendant within PulseRadius is handed
/// to AffectAttendant.
/// </summary>
public abstract class AbstractAttendantPulsator : MonoBehaviour
{
    private const int MaxOverlaps = 64;

    /// <summary>
    /// Shared by every pulsator; each pulse reads it fully before the next one.
    /// </summary>
    private static readonly Collider[] sHits = new Collider[MaxOverlaps];

    public float PulseInterval = 1f;
    public float PulseRadius = 3f;

    private Coroutine mPulseCoroutine;

    public bool IsPulsing
    {
        get { return mPulseCoroutine != null; }
    }

    protected virtual void Start()
    {
    }

    protected abstract void AffectAttendant(AttendantController aAttendant);

    public void StartEffect()
    {
        if (mPulseCoroutine != null)
        {
            return;
        }

        mPulseCoroutine = StartCoroutine(PulseCoroutine());
    }

    public void StopEffect()
    {
        if (mPulseCoroutine == null)
        {
            return;
        }

        StopCoroutine(mPulseCoroutine);
        mPulseCoroutine = null;
    }

    private void OnDisable()
    {
        mPulseCoroutine = null;
    }

    private IEnumerator PulseCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Mathf.Max(PulseInterval, 0.01f));
            Pulse();
        }
    }

    /// <summary>
    /// Affects each attendant once per pulse, even when it has several colliders in range.
    /// </summary>
    private void Pulse()
    {
        int lCount = Physics.OverlapSphereNonAlloc(transform.position, PulseRadius, sHits);
        AttendantController lPrevious = null;

        for (int i = 0; i < lCount; i++)
        {
            AttendantController lAttendant = sHits[i] != null ? sHits[i].GetComponentInParent<AttendantController>() : null;
            sHits[i] = null;

            if (lAttendant == null || lAttendant == lPrevious || lAttendant.IsLeavingConvention)
            {
                continue;
            }

            lPrevious = lAttendant;
            AffectAttendant(lAttendant);
        }
    }
}
