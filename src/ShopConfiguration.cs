using UnityEngine;

/// <summary>
/// The shop module's configuration: the shop configuration template, plus how many times each shop
/// lists its items (a debug setting; 1 lists every item once).
/// </summary>
public class ShopConfiguration : AbstractModuleConfiguration<com.garrarel.conman.shop.configuration.ShopConfiguration>
{
    public int ShopInventoryMultiplier = 1;
}
