/*
 * Works out price multipliers for one shop from Engage analytics data. Init picks the shop id. For
 * soft-currency and ConBag shops it also copies the per-item and global modifiers from Engage when
 * Engage exists. GetPriceModifier then turns those percentages into a multiplier for a shop item's
 * bundle.
 */
using System.Collections.Generic;
using com.garrarel.conman.shop.bundle;
using com.garrarel.conman.shop.type.item;
using BelmeZa;
using UnityEngine;

public class ShopItemModifierController : UnityBehaviour
{
	public List<ItemModifier> m_ShopItemPriceModifier;
	public int m_ShopItemGlobalPriceModifier;//Global offer that is to be applied on all items
	public int m_ShopId;

	protected void OnDestroy()
	{
		m_ShopItemPriceModifier = null;
		base.OnDestroy();
	}

	public void Init(EShop a_ShopType)
	{
		//Std init data
		m_ShopItemGlobalPriceModifier = -1;
		m_ShopId = (a_ShopType == EShop.HardCurrency) ? GetHardCurrencyShopId() : (byte)a_ShopType;

		if (MonoSingleton<AnalyticsManager>.Instance.Engage != null)
		{
			switch (a_ShopType)
			{
				case EShop.SoftCurrency:
					m_ShopItemPriceModifier = MonoSingleton<AnalyticsManager>.Instance.Engage.SoftCurrencyShopItemPriceModifierList.modifier;
					m_ShopItemGlobalPriceModifier = MonoSingleton<AnalyticsManager>.Instance.Engage.SoftCurrencyShopItemGlobalPriceModifier;
					break;
				case EShop.ConBag:
					m_ShopItemPriceModifier = MonoSingleton<AnalyticsManager>.Instance.Engage.ConBagShopItemPriceModifierList.modifier;
					m_ShopItemGlobalPriceModifier = MonoSingleton<AnalyticsManager>.Instance.Engage.ConBagShopItemGlobalPriceModifier;
					break;
			}
		}

		if (m_ShopItemPriceModifier == null)
		{
			m_ShopItemPriceModifier = new List<ItemModifier>();
		}
	}

	public float GetPriceModifier(ShopItem a_ShopItem)
	{
		// Items without a bundle always get a multiplier of 1.
		if (string.IsNullOrEmpty(a_ShopItem.bundle))
		{
			return 1f;
		}

		ShopBundle _ShopBundle = MonoSingleton<TemplateManager>.Instance.GetTemplate<ShopBundle>(a_ShopItem.bundle);
		float _ModifierPercent = 1f;
		int _OffersCount = m_ShopItemPriceModifier.Count;

		// A non-empty per-item list takes precedence: if no entry matches the bundle, the result
		// stays 1 even when a global modifier is set. Percent values are divided by 100, so a
		// priceModifier of 80 gives 0.8.
		if (_OffersCount > 0)
		{
			for (int i = 0; i < _OffersCount; i++)
			{
				if (m_ShopItemPriceModifier[i].referenceId == _ShopBundle.referenceId)
				{
					_ModifierPercent = m_ShopItemPriceModifier[i].priceModifier / 100.0f;
					break;
				}
			}
		}
		else if (m_ShopItemGlobalPriceModifier != -1)
		{
			_ModifierPercent = m_ShopItemGlobalPriceModifier / 100.0f;
		}

		return _ModifierPercent;
	}

	public int GetHardCurrencyShopId()
	{
		// Defaults to 2 unless Engage supplies a shop id other than -1.
		int _ShopId = 2;
		if (MonoSingleton<AnalyticsManager>.Instance.Engage != null && (MonoSingleton<AnalyticsManager>.Instance.Engage.InAppPurchaseShopId != -1))
		{
			_ShopId = MonoSingleton<AnalyticsManager>.Instance.Engage.InAppPurchaseShopId;
		}

		return _ShopId;
	}
}
