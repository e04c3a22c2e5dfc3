
	
/// <summary>
/// Popup data whose popup type is always the cloud-save popup screen.
/// </summary>
public class CloudSavePopupData : AbstractPopupData
{
	public CloudSavePopupData()
	{
		//do nothing
	}
	
	public override EScreen GetPopupType ()
	{
		return EScreen.PopupCloudSave;
	}
}
