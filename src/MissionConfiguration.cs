/// <summary>
/// Module configuration that adds a list of forced missions.
/// </summary>
public class MissionConfiguration : AbstractModuleConfiguration<com.garrarel.conman.mission.configuration.MissionConfiguration>
{
    public EMission[] ForcedMissionsList;
}
