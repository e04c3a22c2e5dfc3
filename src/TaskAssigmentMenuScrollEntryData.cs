/// <summary>
/// Wraps one button's data as the payload of a scroll entry.
/// </summary>
public class TaskAssigmentMenuScrollEntryData {

	public TaskAssigmentMenuButtonData Data;

	public TaskAssigmentMenuScrollEntryData(TaskAssigmentMenuButtonData aData)
	{
		Data = aData;
	}
}
