/*
 * For each attendant its base pulsator hands it, passes on the garbage bin found on the same
 * object so the attendant can react to it.
 */
using com.garrarel.conman.booth.type;
using DG.Tweening;
using UnityEngine;


public class GarbageBinEffect : AbstractAttendantPulsator
{
    private GarbageBin mGarbageBin;

    protected override void Start()
    {
        base.Start();
        mGarbageBin = GetComponent<GarbageBin>();
    }

    protected override void AffectAttendant(AttendantController aAttendant)
    {
        // Pulses are skipped until Start has found a bin, or when the object has none.
        if (mGarbageBin == null)
        {
            return;
        }
        aAttendant.HandleGarbageBinPulse(mGarbageBin);
    }
}
