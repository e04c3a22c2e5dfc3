/*
 * Inventory tray tabs: None at zero, then six content tabs.
 */
using UnityEngine;


public enum EInventoryTrayTab {
	None,
	Booth,
	Food,
	Trashcans,
	Toilets,
	Vip,
    Decoration
}
