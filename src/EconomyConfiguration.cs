/// <summary>
/// Empty wrapper binding the generic module configuration base to the economy template type.
/// </summary>
public class EconomyConfiguration : AbstractModuleConfiguration<com.garrarel.conman.economy.configuration.EconomyConfiguration>
{
}
