/*
 * Radial menu icon that adds a selection glow and a notification marker.
 */
using UnityEngine;

public class InventoryRadialMenuItemIcon : RadialMenuItemIcon {

    public GameObject m_SelectedGlow;
    public GameObject NotificationIcon;
}
