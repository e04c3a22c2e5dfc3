/*
 * Binds the buff configuration template type to the generic configuration asset base.
 */
using com.garrarel.conman.buff.configuration;
using UnityEngine;

public class BuffConfiguration : AbstractModuleConfiguration<com.garrarel.conman.buff.configuration.BuffConfiguration> {
}
