using System;
using UnityEngine;

/// <summary>
/// One entry of a RadialMenu (e.g. an inventory tab): the sprite its icons show and what happens
/// when it is chosen. OnClick is called with the item itself.
/// </summary>
public class RadialMenuItem : MonoBehaviour
{
	public Sprite m_Icon;

	public Action<RadialMenuItem> OnClick;
}
