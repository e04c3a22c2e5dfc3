using System.Collections.Generic;

/// <summary>
/// Result of a finished combat: its outcome type and the state each superfan and enemy ended in,
/// in team order.
/// </summary>
public class CombatOutcome
{
    public ECombatOutcomeType OutcomeType { get; private set; }

    public List<CombatSuperfanOutcome> SuperfanOutcomeList { get; private set; }

    public List<CombatEnemyOutcome> EnemyOutcomeList { get; private set; }

    public CombatOutcome(ECombatOutcomeType aOutcomeType)
    {
        OutcomeType = aOutcomeType;
        SuperfanOutcomeList = new List<CombatSuperfanOutcome>();
        EnemyOutcomeList = new List<CombatEnemyOutcome>();
    }

    public void AddSuperfanOutcome(CombatSuperfanOutcome aSuperfanOutcome)
    {
        SuperfanOutcomeList.Add(aSuperfanOutcome);
    }

    public void AddEnemyOutcome(CombatEnemyOutcome aEnemyOutcome)
    {
        EnemyOutcomeList.Add(aEnemyOutcome);
    }
}
