#region

using com.garrarel.conman.tutorial.configuration;

#endregion

/// <summary>
/// Config class to access the tutorial configuration values
/// </summary>
public class TutorialConfiguration : AbstractModuleConfiguration<com.garrarel.conman.tutorial.configuration.TutorialConfiguration>
{
}
