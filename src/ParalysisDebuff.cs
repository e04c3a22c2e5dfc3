/// <summary>
/// Freezes the host for Duration. Activation saves the speed controller's Multiplier, sets it to
/// zero and stops the host's animation. Deactivation restores the saved value and resumes the
/// animation. Refresh adds time only while the effect is active and ends it once Elapsed reaches
/// Duration.
/// </summary>
public class ParalysisDebuff : AbstractCombatDebuff
{
    public float Elapsed;
    public float Duration;

    private float mOriginalMultiplier;

    public override void Refresh(float aDeltaTime)
    {
        if (!IsActive)
        {
            return;
        }

        Elapsed += aDeltaTime;
        // Elapsed is never reset, so with Duration 1.5 and steps of 0.5 it reaches 1.5 on the
        // third Refresh and the effect ends there.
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
        mOriginalMultiplier = aCombatActorSpeedController.Multiplier;
        aCombatActorSpeedController.Multiplier = 0;

        var aAnimationController = Host.GetComponent<CombatActorAnimationController>();
        aAnimationController.Stop();
    }

    protected override void OnDeactivate()
    {
        var aCombatActorSpeedController = Host.GetComponent<CombatActorSpeedController>();
        // The saved value is assigned rather than added back, so any Multiplier change made during
        // the paralysis is overwritten here.
        aCombatActorSpeedController.Multiplier = mOriginalMultiplier;

        var aAnimationController = Host.GetComponent<CombatActorAnimationController>();
        aAnimationController.Resume();
    }
}
