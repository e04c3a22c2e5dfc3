/*
 * Declares an empty module configuration class whose generic argument is the same-named type from
 * the attendee configuration namespace.
 */
using com.garrarel.conman.convention.attendee.configuration;
using com.garrarel.conman.reward;
using com.garrarel.conman.reward.type;

using Object = UnityEngine.Object;

public class AttendeesConfiguration : AbstractModuleConfiguration<com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration> 
{
}
