/*
 * Ties the namespaced combat configuration type to the module configuration base class.
 */
using com.garrarel.conman.combat.configuration;

public class CombatConfiguration : AbstractModuleConfiguration<com.garrarel.conman.combat.configuration.CombatConfiguration> {
}
