using BelmeZa;
using UnityEngine;

/// <summary>
/// Superfan tab of the human resources screen (EScreen.HumanRessourceSuperfan). Opened from the
/// HR hub, it shows the first superfan in its info panel; opened from a superfan's description HUD
/// on the convention floor, it shows that superfan.
/// </summary>
public class HumanRessourceSuperfanView : MonoBehaviour
{
	public SuperfanInfoPanel m_SuperfanInfoPanel;

	private void Awake()
	{
		SelectSuperFanFromConvention(MonoSingleton<SuperfanModule>.Instance.SuperfanList[0].Id);
	}

	/// <summary>
	/// Shows the superfan the player came from on the convention floor. A locked superfan shows
	/// rank 0, an unlocked one Rank + 1.
	/// </summary>
	public void SelectSuperFanFromConvention(ESuperfan aSuperfanId)
	{
		Superfan lSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(aSuperfanId);
		int lRank = lSuperfan == null || !lSuperfan.Progression.IsUnlocked ? 0 : lSuperfan.Progression.Rank + 1;
		m_SuperfanInfoPanel.Show(lSuperfan, lRank);
	}

	/// <summary>
	/// Closes the tab and brings back the HUD background (the HR hub hid it).
	/// </summary>
	public void Close()
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceSuperfan);
		MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDController>().ShowBackground();
	}
}
