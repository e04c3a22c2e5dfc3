/*
 * Deals DamagePerTick to the host once every TickInterval while active and shows each hit through
 * the combat indicator. It ends itself after TotalTicks hits or as soon as the host's health drops
 * to zero. Activation casts Host to CombatTeamMember and can land the first hit immediately.
 */
using BelmeZa;
using UnityEngine;

public class PoisonDebuff : AbstractCombatDebuff
{
    public float DamagePerTick;
    public int TotalTicks;
    public float TickInterval;
    public bool IsFirstTickWhenApplied;

    private CombatTeamMember mTeamMember;

    private float mElapsedTime;
    private float mElapsedTicks;

    public override void Refresh(float aDeltaTime)
    {
        if (!IsActive)
        {
            return;
        }

        mElapsedTime += aDeltaTime;

        if (mElapsedTime < TickInterval)
        {
            return;
        }

        // Overshoot is discarded: with an interval of 1 and steps of 0.6, the hit lands at 1.2 and
        // counting restarts from 0.
        mElapsedTime = 0;
        GiveDamage();
    }

    private void GiveDamage()
    {
        mTeamMember.Hurt(DamagePerTick, true);
        MonoSingleton<CombatIndicatorOperator>.Instance.DisplayPoisonDamage(transform.position, DamagePerTick);

        if (mTeamMember.CurrentHealth <= 0)
        {
            Deactivate();
            IsComplete = true;
            return;
        }

        mElapsedTicks++;
        // The activation hit counts toward TotalTicks, so TotalTicks 3 with IsFirstTickWhenApplied
        // gives one hit at once and two more after later intervals.
        if (mElapsedTicks < TotalTicks)
        {
            return;
        }

        Deactivate();
        IsComplete = true;
    }

    protected override void OnActivate()
    {
        mTeamMember = (CombatTeamMember)Host;

        if (IsFirstTickWhenApplied)
        {
            GiveDamage();
        }
    }

    protected override void OnDeactivate()
    {
    }
}
