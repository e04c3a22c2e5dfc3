/*
 * Copies an enemy controller's identifier and stats into serializable combat data, with no block
 * mitigation and no defense window.
 */
using System;

[Serializable]
public class EnemyCombatActorData : CombatActorData {
    public EEnemy EnemyId;

    public void FromEnemy(EnemyController aEnemy) {
        EnemyId = aEnemy.ReferenceIdentifier;

        Health = aEnemy.Health;
        MaximumHealth = aEnemy.MaximumHealth;
        Speed = aEnemy.Speed;
        Strength = aEnemy.Strength;

        BlockMitigation = 0;
        DefenseWindow = 0;
    }
}
