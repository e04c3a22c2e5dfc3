/*
 * Scrolls the item container along x, turning an item index or a fraction of the content width
 * into a distance from the container's left edge.
 */
namespace BelmeZa
{
	using UnityEngine;

	public class HorizontalScrollBehaviour : AbstractScrollBehaviour
	{
		public override void ScrollTo(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_ItemList.Count)
				return;

			ScrollTo(m_ItemList[aIndex].Position.x - m_ItemContainer.MaxLeft);
		}

		public override void ScrollTo(float aPosition)
		{
			Vector3 position = m_ItemContainer.LocalPosition;

			// Example: MaxLeft 0 and aPosition 250 give x = -250; y and z keep their values.
			position.x = -m_ItemContainer.MaxLeft - aPosition;

			ScrollTo(aForce: true, aScrollPosition: position);
		}

		public override void ScrollToPercent(float aPercent)
		{
			// Make sure purcent is between 0 and 1
			aPercent = Mathf.Clamp01(aPercent);
			ScrollTo(m_ItemContainer.MaxWidth * aPercent);
		}
	}
}
