/*
 * Hands the specialization to Karen's GiveTip with RaiseCompleted as callback, completing
 * immediately whenever GiveTip returns false.
 */
using BelmeZa;
using com.garrarel.conman.gameevent.specialization;

public class GameEvent3 : AbstractGameEvent<KarenTipsGameEvent>
{
	protected override void Destroy() { }

	protected override void StartGameEvent()
	{
		if(!CrowdComponent.Instance.Karen.GiveTip(Specialization, RaiseCompleted))
		{
			RaiseCompleted();
		}
	}
}
