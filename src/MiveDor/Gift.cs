/*
 * Serializable pairing of a display string with a list of shop bundle items.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.shop.bundle;

namespace MiveDor
{
	[Serializable]
	public class Gift
	{
		public string display;
		public List<ShopBundleItem> itemList;
	}
}
