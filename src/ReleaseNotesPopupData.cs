/// <summary>
/// Identifies the release notes popup screen type for the popup system.
/// </summary>
public class ReleaseNotesPopupData : AbstractPopupData
{
	public override EScreen GetPopupType()
	{
		return EScreen.PopupReleaseNotes;
	}
}
