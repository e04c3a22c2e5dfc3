/*
 * Counts combat victories. StartMission hooks CombatModule.CombatEnded, and each outcome of type
 * Victory advances progress while other outcomes are ignored. Destroy unhooks only when the combat
 * module is still instantiated.
 */
using BelmeZa;
using com.garrarel.conman.combat;
using com.garrarel.conman.mission.specialization;

public class Mission2 : AbstractMission
{
    #region Public methods
   
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        if (MonoSingleton<CombatModule>.IsInstantiated)
        {
            MonoSingleton<CombatModule>.Instance.CombatEnded -= OnCombatEnded;
        }
    }

    protected override void StartMission()
    {
        MonoSingleton<CombatModule>.Instance.CombatEnded += OnCombatEnded;
    }

    private void OnCombatEnded(CombatOutcome aCombatOutcome)
    {
        if(aCombatOutcome.OutcomeType == ECombatOutcomeType.Victory)
        {            
            IncrementProgress();
        }
    }

    #endregion
}
