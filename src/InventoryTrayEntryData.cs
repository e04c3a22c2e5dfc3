/*
 * Data behind one inventory tray button: the booth template, the icon texture, a quantity, press
 * and release callbacks, and a notification count. The two constructors differ only in quantity;
 * the shorter one sets it to 0.
 */
using System;

using UnityEngine;

using com.garrarel.conman.booth.type;
using BelmeZa;
/*
 * This entry is only holding the needed data to create the sub-menu buttons
 *
 */

public class InventoryTrayEntryData
{
    public AbstractBooth AbstractBoothTemplate;
    public Texture2D Texture;
    public int Quantity;
    public Action<IVirtualScrollItemMetaData> ButtonPressed;
    public Action<IVirtualScrollItemMetaData> ButtonReleased;
    /// <summary>
    /// Neither constructor sets this, so it stays 0 until assigned.
    /// </summary>
    public int NotificationAmount;

    public InventoryTrayEntryData(
        AbstractBooth aAbstractBoothTemplate,
        Texture2D aIcon,
        Action<IVirtualScrollItemMetaData> aButtonPressed,
        Action<IVirtualScrollItemMetaData> aButtonReleased)
    {
        AbstractBoothTemplate = aAbstractBoothTemplate;
        Texture = aIcon;
        Quantity = 0;
        ButtonPressed = aButtonPressed;
        ButtonReleased = aButtonReleased;
    }

    public InventoryTrayEntryData(
        AbstractBooth aAbstractBoothTemplate,
        Texture2D aIcon,
        int aQuantity,
        Action<IVirtualScrollItemMetaData> aButtonPressed,
        Action<IVirtualScrollItemMetaData> aButtonReleased)
    {
        AbstractBoothTemplate = aAbstractBoothTemplate;
        Texture = aIcon;
        Quantity = aQuantity;
        ButtonPressed = aButtonPressed;
        ButtonReleased = aButtonReleased;
    }
    
}
