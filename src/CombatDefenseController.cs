/*
 * Scales incoming damage for an actor component, but only while the component is enabled and its
 * defense is marked successful.
 */
using UnityEngine;

public class CombatDefenseController : CombatActorComponent {
    #region Members

    public bool IsDefenseSuccessful;

    public float MitigationRatio;
    public float Multiplier;

    public float WindowDuration;

    #endregion

    public float GetMitigatedDamage(float aUnmitigatedDamage) {
        if (IsEnabled == false) {
            return aUnmitigatedDamage;
        }

        if (IsDefenseSuccessful == false) {
            return aUnmitigatedDamage;
        }

        if (MitigationRatio > 1) {
            MitigationRatio = 1;
        }

        if (Multiplier < 0) {
            Multiplier = 0;
        }

        // The ratio is capped at 1 and the multiplier floored at 0, both written back to the
        // fields; damage 50, ratio 0.4, multiplier 1 gives 50 × 0.6 = 30, truncated to an int.
        float effectiveMitigation = (1 - MitigationRatio) * Multiplier;

        return (int)(aUnmitigatedDamage * effectiveMitigation);
    }
}
