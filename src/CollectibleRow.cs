/*
 * Fills one virtual scroll row with collectible buttons from a CollectibleRowData. Buttons past
 * the data count are hidden; the rest are initialized with their data and the row's shared click
 * handler. Pool resets every button before the base class pools the row.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class CollectibleRow : VirtualScrollItem
{
	public List<CollectibleButton> CollectibleButtonList;

	public override void UnPool(IVirtualScrollItemMetaData aMetaData)
	{
		base.UnPool(aMetaData);

		var data = (CollectibleRowData)aMetaData.Data;

		for (var i = 0; i < CollectibleButtonList.Count; i++)
		{
			var button = CollectibleButtonList[i];
			// With 5 buttons and 3 data entries, buttons 3 and 4 are hidden.
			var isUsed = i < data.ButtonDataList.Count;
			button.gameObject.SetActive(isUsed);

			if (isUsed)
			{
				button.Initialize(data.ButtonDataList[i], data.ClickHandler);
			}
		}
	}

	public override void Pool()
	{
		CollectibleButtonList.ForEach(button => button.Reset());
		base.Pool();
	}
}

public class CollectibleRowData
{
	public Action<CollectibleButtonData> ClickHandler;
	public List<CollectibleButtonData> ButtonDataList;

	public CollectibleRowData(Action<CollectibleButtonData> aClickHandler, List<CollectibleButtonData> aButtonDataList)
	{
		ClickHandler = aClickHandler;
		ButtonDataList = aButtonDataList;
	}
}
