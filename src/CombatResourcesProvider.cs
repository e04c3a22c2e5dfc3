/*
 * Holds RData descriptors for the combat view, team members, the damage, poison, block and heal
 * indicators, effects and orbs as public fields. No code in this class assigns them, so their
 * values come from outside it.
 */
using BelmeZa;
using UnityEngine;

public class CombatResourcesProvider : MonoBehaviour
{
    #region Public members

    public RData CombatViewRData;
    public RData PlayerTeamMemberRData;
    public RData EnemyTeamMemberRData;
    public RData DamageIndicatorRData;
    public RData DamagePoisonIndicatorRData;
    public RData BlockIndicatorRData;
    public RData HealIndicatorRData;
    public RData CombatVfxLibraryRData;
    public RData DefenseShieldVfxRData;

    // Orbs
    public RData PowerOrbSmallRData;
    public RData PowerOrbLargeRData;
    public RData HealingOrbRData;

    #endregion

    #region Public methods

    #endregion
}
