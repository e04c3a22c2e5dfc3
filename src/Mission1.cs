/*
 * Counts defeated enemies: once the mission starts, each CombatEnded outcome adds one progress
 * step per enemy whose Health is exactly 0, and Destroy unsubscribes while the combat module still
 * exists.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.mission.type;


public class Mission1 : AbstractMission
{
    protected override void Destroy()
    {
        if (CombatModule.IsInstantiated)
        {
            CombatModule.Instance.CombatEnded -= OnCombatEnded;
        }
    }

    protected override void StartMission()
    {
        CombatModule.Instance.CombatEnded += OnCombatEnded;
    }

    private void OnCombatEnded(CombatOutcome aCombatOutcome)
    {
        List<CombatEnemyOutcome> enemyOutcomeList = aCombatOutcome.EnemyOutcomeList;

        Int32 enemyOutcomeCount = enemyOutcomeList.Count;
        for (Int32 i = 0; i < enemyOutcomeCount; i++)
        {
            // Each defeated enemy increments separately, so completion can occur mid-loop; later
            // calls then return early.
            if (enemyOutcomeList[i].Health == 0) { IncrementProgress(); }
        }
    }
}
