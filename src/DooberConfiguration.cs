/*
 * Serializable module configuration that binds the generic base to the namespaced doober
 * configuration type.
 */
using System;
using com.garrarel.conman.doober.configuration;

[Serializable]
public class DooberConfiguration : AbstractModuleConfiguration<com.garrarel.conman.doober.configuration.DooberConfiguration>  { }
