/*
 * Looks up an actor's basic attack skill template, using the superfan template for friendly actors
 * and the enemy template otherwise.
 */
using BelmeZa;

public class CombatAttackController : CombatActorComponent
{
    public int Strength;

    public EAttackType AttackType;
    public com.garrarel.conman.combat.skill.type.CombatSkill BasicAttackSkill;

    public void FindBasicAttack()
    {
        // Every affiliation other than Friendly is cast to EnemyCombatActor, so any actor that is
        // not friendly must be of that type.
        if (CombatActor.Affiliation == ECombatAffiliation.Friendly)
        {
            var superfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfanTemplate(((PlayerCombatActor)CombatActor).SuperfanId);
            BasicAttackSkill = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.combat.skill.type.CombatSkill>(superfan.basicCombatAttack);
        }
        else
        {
            EEnemy enemyId = ((EnemyCombatActor)CombatActor).EnemyId;
            var enemy = MonoSingleton<ResourceModule>.Instance.Enemy.GetEnemyTemplate(enemyId);
            BasicAttackSkill = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.combat.skill.type.CombatSkill>(enemy.basicCombatAttack);
        }
    }
}
