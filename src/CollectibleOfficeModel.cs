/*
 * Holds the task picked on the office screen; every assignment, including null or the same task,
 * raises a model update.
 */
using com.garrarel.conman.collectible.task;
using BelmeZa;

public class CollectibleOfficeModel : BaseModel
{
	private CollectibleTask mTask;

	public CollectibleTask SelectedTask
	{
		get { return mTask; }
		set
		{
			mTask = value;
			RaiseModelUpdated();
		}
	}

	public override void Initialize()
	{
	}

	protected override void Destroy()
	{
	}
}
