/*
 * Reads the campaign save state from SaveModule. It treats the game as new when no state exists or
 * the user level is 0, then signals that the data is fetched.
 */
using BelmeZa;

public class LocalSavePopupModel : BaseModel
{
	public bool IsLocalNewGame { get; private set; }

	public GenericSaveState LocalSaveState { get; private set; }

	protected override void Destroy() {}

	public override void FetchRequiredData()
	{
		LocalSaveState = MonoSingleton<SaveModule>.Instance.GetSaveState(ChallengeType.Campaign) as GenericSaveState;
		IsLocalNewGame = LocalSaveState == null || LocalSaveState.UserLevel == 0;

		OnRequiredDataFetched();
	}
}
