/// <summary>
/// What the task assignment menu opens on: the task to give, the kind of staff that can do it and
/// the target (garbage bin, toilet, vomit puddle, troublemaker...). StaffId picks a staff member
/// when one is already chosen; -1 leaves the choice to the player.
/// </summary>
public class TaskAssigmentMenuData
{
    public ETasks TaskType;
    public EStaffs StaffType;
    public ITaskTarget Target;
    public int StaffId = -1;

    public TaskAssigmentMenuData(ETasks aTaskType, EStaffs aStaffType, ITaskTarget aTarget)
    {
        TaskType = aTaskType;
        StaffType = aStaffType;
        Target = aTarget;
    }
}
