/*
 * Bundles the superfans, enemy controllers and optional scripted data that start a combat.
 */
using System.Collections.Generic;

public class CombatParameters {

    #region Members

    public CombatDataScriptable ScriptedCombatData;

    public List<Superfan> PlayerTeamMemberList = new List<Superfan>();

    public List<EnemyController> EnemyTeamMemberList = new List<EnemyController>();

    #endregion
}
