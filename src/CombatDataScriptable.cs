/*
 * Wraps CombatData in a ScriptableObject so combat setups can be saved as assets.
 */
using UnityEngine;

public class CombatDataScriptable : ScriptableObject {

    #region Members

    public CombatData CombatData;

    #endregion
}
