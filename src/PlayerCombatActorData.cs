/*
 * Copies a superfan into serializable combat data: health comes from its current state, while
 * speed, strength and block mitigation come from the template rank matching its progression.
 */
using System;
using com.garrarel.conman.inventory.superfan.type.rank;

[Serializable]
public class PlayerCombatActorData : CombatActorData {
    public ESuperfan SuperfanId;
    public int Rank;

    public void FromSuperfan(Superfan aSuperfan) {
        SuperfanId = aSuperfan.Id;
        Rank = aSuperfan.Progression.Rank;

        SuperfanRank superfanRank = aSuperfan.Template.rankList[Rank];

        Health = aSuperfan.Health.Health;
        MaximumHealth = aSuperfan.Health.MaxHealth;
        Speed = (float) superfanRank.speed;
        Strength = superfanRank.strength;

        // Percent to ratio: a template value of 25 becomes 0.25.
        BlockMitigation = superfanRank.blockDamageMitigation / 100f;
        DefenseWindow = 1;
    }
}
