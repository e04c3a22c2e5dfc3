/// <summary>
/// Raises the host speed controller's Multiplier by AddedMultiplier while active and removes the
/// same amount on deactivation. Refresh accumulates Elapsed only while the buff is active and ends
/// it once Elapsed reaches Duration.
/// </summary>
public class SpeedBuff : AbstractCombatBuff
{
    public float Elapsed;
    public float Duration;
    public float AddedMultiplier;

    public override void Refresh(float aDeltaTime)
    {
        if (!IsActive)
        {
            return;
        }

        Elapsed += aDeltaTime;
        if (Elapsed < Duration)
        {
            return;
        }

        Deactivate();
        IsComplete = true;
    }

    protected override void OnActivate()
    {
        var aCombatActorSpeedController = Host.GetComponent<CombatActorSpeedController>();
        // The raise is additive, so two active buffs of 0.5 on a Multiplier of 1 give 2.
        aCombatActorSpeedController.Multiplier += AddedMultiplier;
    }

    protected override void OnDeactivate()
    {
        var aCombatActorSpeedController = Host.GetComponent<CombatActorSpeedController>();
        // Subtracts this buff's own amount, so changes made while the buff was
        // active are kept.
        aCombatActorSpeedController.Multiplier -= AddedMultiplier;
    }
}
