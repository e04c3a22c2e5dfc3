/*
 * Makes every clamp bound infinite, but falls back to the base clamp while the list is shorter
 * than MaxDisplayCount.
 */
namespace BelmeZa
{
	using UnityEngine;

	public class InfiniteListClampBehaviour : AbstractClampBehaviour
	{
		protected IVirtualScrollListController m_ItemList;

		public override void Init(IVirtualScrollListConfig aConfig)
		{
			base.Init(aConfig);

			m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
		}


		public override Vector2 LowClampBounds
		{
			get
			{
				return new Vector2(float.NegativeInfinity, float.NegativeInfinity);
			}
		}

		public override Vector2 HighClampBounds
		{
			get
			{
				return new Vector2(float.PositiveInfinity, float.PositiveInfinity);
			}
		}

		public override Vector3 Clamp(Vector3 aValue)
		{
			// A list holding at least MaxDisplayCount items is never clamped; shorter lists, such
			// as 3 items against a maximum of 5, use the base clamp.
			if (m_ItemList.Count >= m_Config.MaxDisplayCount)
			{
				return aValue;
			}

			return base.Clamp(aValue);
		}

		protected void OnDestroy()
		{
			m_ItemList = null;
			base.OnDestroy();
		}
	}
}
