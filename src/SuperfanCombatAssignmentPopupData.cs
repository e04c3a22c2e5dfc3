/// <summary>
/// Shows the combat assignment popup against the enemy group that is the fight's target.
/// </summary>
public class SuperfanCombatAssignmentPopupData : AbstractPopupData
{
    public EnemyGroup Target;

    public override EScreen GetPopupType()
    {
        return EScreen.PopupSuperfanCombatAssignment;
    }
}
