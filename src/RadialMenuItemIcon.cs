using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An icon placed on the circle of a RadialMenu for one of its items (m_Owner); a tap on it is
/// passed to the menu.
/// </summary>
public class RadialMenuItemIcon : MonoBehaviour, IPointerClickHandler
{
	public Image Face;

	public RadialMenuItem m_Owner;

	private RadialMenu mMenu;

	public void Init(RadialMenu aMenu, RadialMenuItem aOwner)
	{
		mMenu = aMenu;
		m_Owner = aOwner;
		if (Face != null && aOwner.m_Icon != null)
		{
			Face.sprite = aOwner.m_Icon;
		}
	}

	public void OnPointerClick(PointerEventData aEventData)
	{
		if (mMenu != null)
		{
			mMenu.OnItemClick(m_Owner);
		}
	}
}
