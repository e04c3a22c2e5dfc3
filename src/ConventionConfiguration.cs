/*
 * Declares an empty module configuration class whose generic argument is the same-named type from
 * the convention configuration namespace.
 */
using com.garrarel.conman.convention.configuration;
using com.garrarel.conman.reward;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.vip.type;
using Object = UnityEngine.Object;

public class ConventionConfiguration : AbstractModuleConfiguration<com.garrarel.conman.convention.configuration.ConventionConfiguration> 
{
}
