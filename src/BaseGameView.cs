/// <summary>
/// The view of a full game screen (the title screen). Such a view releases its things in its own
/// OnDestroy, so Destroy has nothing to do by default.
/// </summary>
public abstract class BaseGameView : BaseView
{
	protected override void Destroy()
	{
	}
}
