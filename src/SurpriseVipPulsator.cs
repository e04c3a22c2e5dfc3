/// <summary>
/// Controller that is attached to surprise VIP object that triggers attendants to call him by pulsating around
/// </summary>
public class SurpriseVipPulsator : AbstractAttendantPulsator
{
    #region Private fields

    private SurpriseVipController mSurpriseVip;

    #endregion
    
    #region Core logic
    
    /// <summary>
    /// The base Start runs first; the reference is set right after, before any pulse can reach
    /// AffectAttendant.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        mSurpriseVip = GetComponent<SurpriseVipController>();
    }

    /// <summary>
    /// Hands attendants the VIP itself so they can call him as an escort target.
    /// </summary>
    protected override void AffectAttendant(AttendantController aAttendant)
    {
        aAttendant.HandleSurpriseVipPulse(mSurpriseVip);
    }
    
    #endregion
}
