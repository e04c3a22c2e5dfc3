/// <summary>
/// How one enemy came out of a combat: its health left (0 when knocked out).
/// </summary>
public class CombatEnemyOutcome
{
    public EEnemy EnemyId;
    public int Health;
}
