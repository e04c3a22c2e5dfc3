/// <summary>
/// Empty wrapper binding the generic module configuration base to the game-event template type.
/// </summary>
public class GameEventConfiguration : AbstractModuleConfiguration<com.garrarel.conman.gameevent.configuration.GameEventConfiguration>
{
}
