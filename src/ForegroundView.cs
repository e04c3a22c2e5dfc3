using UnityEngine;

/// <summary>
/// The layer drawn over every screen; it holds the button that opens the cheat console, which the
/// cheats can hide or move to the next corner of the screen.
/// </summary>
public class ForegroundView : MonoBehaviour
{
	/// <summary>
	/// Corners in turn: top left, top right, bottom right, bottom left.
	/// </summary>
	private static readonly Vector2[] sCorners =
	{
		new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(0f, 0f)
	};

	public RectTransform m_CheatButton;

	/// <summary>
	/// The cheat console the cheat button hands to the cheat module.
	/// </summary>
	public CheatConsole m_CheatConsole;

	private int mCornerIndex;

	/// <summary>
	/// The cheat button's handler: the first press binds the console to the cheat module, the next ones show
	/// or hide it.
	/// </summary>
	public void OnCheatButtonClicked()
	{
		BelmeZa.MonoSingleton<CheatModule>.Instance.LoadCheatConsole(m_CheatConsole);
	}

	public void HideCheatButton()
	{
		m_CheatButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves the button to the next corner, keeping its offset from the corner.
	/// </summary>
	public void ChangeCheatButtonPosition()
	{
		Vector2 lOffset = m_CheatButton.anchoredPosition;
		Vector2 lOldCorner = sCorners[mCornerIndex];
		mCornerIndex = (mCornerIndex + 1) % sCorners.Length;
		Vector2 lCorner = sCorners[mCornerIndex];

		m_CheatButton.anchorMin = lCorner;
		m_CheatButton.anchorMax = lCorner;
		m_CheatButton.pivot = lCorner;
		// An offset inward from the old corner stays inward from the new one.
		m_CheatButton.anchoredPosition = new Vector2(
			lCorner.x == lOldCorner.x ? lOffset.x : -lOffset.x,
			lCorner.y == lOldCorner.y ? lOffset.y : -lOffset.y);
	}
}
