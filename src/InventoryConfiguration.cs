/// <summary>
/// Binds the module configuration base to the inventory configuration data type.
/// </summary>
public class InventoryConfiguration : AbstractModuleConfiguration<com.garrarel.conman.inventory.configuration.InventoryConfiguration>
{
}
