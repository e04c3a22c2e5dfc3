using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One button of the inventory tray: shows the booth's icon and owned quantity, a badge for new
/// floor objects (cleared once pressed), and reports presses and releases to the entry's handlers.
/// </summary>
public class InventoryTrayItemView : VirtualScrollItem, IPointerDownHandler, IPointerUpHandler
{
    public RawImage m_ItemImage;
    public Text m_QuantityText;
    public GameObject m_SelectedState;
    public GameObject FloorObjectNotification;

    private InventoryTrayHUDController mInventoryController;
    private InventoryTrayEntryData mEntryData;

    public override void UnPool(IVirtualScrollItemMetaData aMetaData)
    {
        base.UnPool(aMetaData);
        mEntryData = ((InventoryTrayEntry)aMetaData.Entry).EntryData;

        if (mEntryData.Texture != null) {
            SetItemTexture(mEntryData.Texture);
        }

        if (FloorObjectNotification != null) {
            FloorObjectNotification.SetActive(mEntryData.NotificationAmount > 0);
        }

        UnselectButton();
        SetStackableAvailableOrNot();
    }

    /// <summary>
    /// Stackable booths show how many are owned and can only be picked while one is left.
    /// </summary>
    public void SetStackableAvailableOrNot()
    {
        if (mEntryData == null || mEntryData.AbstractBoothTemplate == null) {
            return;
        }

        bool lIsStackable = mEntryData.AbstractBoothTemplate.stackable;
        if (m_QuantityText != null) {
            m_QuantityText.gameObject.SetActive(lIsStackable);
            m_QuantityText.text = mEntryData.Quantity.ToString();
        }

        var lButton = GetComponent<Button>();
        if (lButton != null && lIsStackable) {
            lButton.interactable = mEntryData.Quantity > 0;
        }
    }

    public void SetItemTexture(Texture2D aTexture)
    {
        if (m_ItemImage != null) {
            m_ItemImage.texture = aTexture;
        }
    }

    public void SetInventoryController(InventoryTrayHUDController aInventoryController)
    {
        mInventoryController = aInventoryController;
    }

    public void UnselectButton()
    {
        if (m_SelectedState != null) {
            m_SelectedState.SetActive(false);
        }
    }

    public void OnPointerDown(PointerEventData aEventData)
    {
        if (mEntryData == null || MetaData == null) {
            return;
        }

        if (m_SelectedState != null) {
            m_SelectedState.SetActive(true);
        }

        // The new item is seen: its badge goes once the tray leaves this list.
        if (mEntryData.NotificationAmount > 0) {
            mInventoryController.RemoveFloorObjectNotification(mEntryData.AbstractBoothTemplate.referenceId);
        }

        if (mEntryData.ButtonPressed != null) {
            mEntryData.ButtonPressed(MetaData);
        }
    }

    public void OnPointerUp(PointerEventData aEventData)
    {
        if (mEntryData == null || MetaData == null) {
            return;
        }

        if (mEntryData.ButtonReleased != null) {
            mEntryData.ButtonReleased(MetaData);
        }
    }
}
