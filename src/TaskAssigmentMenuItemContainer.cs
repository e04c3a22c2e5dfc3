/*
 * Item container that, after base initialisation, resets rotation and stretches its RectTransform
 * to fill the parent with zero offsets.
 */
using UnityEngine;

using BelmeZa;

public class TaskAssigmentMenuItemContainer : VirtualScrollListItemContainer {

	public override void Init (IVirtualScrollListConfig aConfig)
	{
		base.Init (aConfig);
		m_ContainerTransform.rotation = Quaternion.identity;
		m_ContainerTransform.anchorMin = Vector2.zero;
		m_ContainerTransform.anchorMax = Vector2.one;
		m_ContainerTransform.offsetMin = Vector2.zero;
		m_ContainerTransform.offsetMax = Vector2.zero;
	}
}
