/*
 * Counts VIP hires. StartMission hooks VipModule's VipHired event, and only hires flagged
 * successful advance progress, whichever VIP is hired. Destroy unhooks only while the module still
 * exists.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission8 : AbstractMission
{
    #region Public methods
        
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        if (MonoSingleton<VipModule>.IsInstantiated)
        {
            MonoSingleton<VipModule>.Instance.VipHired -= OnVipHired;
        }
    }

    protected override void StartMission()
    {
        MonoSingleton<VipModule>.Instance.VipHired += OnVipHired;
    }

    private void OnVipHired(EVip aReferenceIdentifier, bool aIsHireSuccessful)
    {
        if (aIsHireSuccessful)
        {
            IncrementProgress();
        }
    }

    #endregion
}
