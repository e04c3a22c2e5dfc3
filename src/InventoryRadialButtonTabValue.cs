using UnityEngine;
using BelmeZa;
using com.garrarel.conman.booth.type;

/*
 * Helper to be able to edit specific value in editor
 *
 */
public class InventoryRadialButtonTabValue : MonoBehaviour
{
    /// <summary>
    /// Tab chosen in the inspector and opened when this radial button is clicked.
    /// </summary>
    public EInventoryTrayTab m_TabToOpenWhenClicked;
}
