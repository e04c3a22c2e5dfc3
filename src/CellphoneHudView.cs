using UnityEngine;

/// <summary>
/// The cellphone HUD over the convention: its missions button opens the missions popup and is
/// where the mission doobers fly to.
/// </summary>
public class CellphoneHudView : MonoBehaviour
{
	public GameObject MissionsButton;
	public RectTransform MissionNotification;

	public void OnMissionsButtonClicked()
	{
		PopupManager.Instance.ShowPopup(EScreen.PopupMission);
	}
}
