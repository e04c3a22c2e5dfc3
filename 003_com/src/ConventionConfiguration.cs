using com.garrarel.conman.aquired.type;
using com.garrarel.conman.convention.configuration;
using com.garrarel.conman.convention.material.type;
using com.garrarel.conman.convention.product.type;
using com.garrarel.conman.convention.quest.type;
using com.garrarel.conman.gameplay;
using com.garrarel.conman.reward;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.vip.type;
using com.valnemex.conman.ingedient.input.type;
using com.valnemex.conman.ingedient.output.type;
using com.valnemex.conman.recipe.type;
using Object = UnityEngine.Object;

/// <summary>
/// Scene-side wrapper that exposes the convention configuration type through the shared module
/// configuration base.
/// </summary>
public class ConventionConfiguration : AbstractModuleConfiguration<com.garrarel.conman.convention.configuration.ConventionConfiguration> 
{
}
