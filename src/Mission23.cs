/*
 * Counts completions of GameEvent4 instances. StartMission listens for every game event that
 * starts; when one is a GameEvent4, it is stored in linkedEvent and its Completed event advances
 * progress. Destroy removes the start listener and, if an event was linked, its completion
 * handler.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission23 : AbstractMission
{
    GameEvent4 linkedEvent;

    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<GameEventModule>.Instance.GameEventStarted -= Instance_GameEventStarted;

        if(linkedEvent!=null)
            linkedEvent.Completed -= LinkedEvent_Completed;
    }

    protected override void StartMission()
    {
        MonoSingleton<GameEventModule>.Instance.GameEventStarted += Instance_GameEventStarted;
    }

    private void Instance_GameEventStarted(AbstractGameEvent gameEvent)
    {
        if(gameEvent is GameEvent4)
        {
            linkedEvent = gameEvent as GameEvent4;
            linkedEvent.Completed += LinkedEvent_Completed;
        }
    }

    private void LinkedEvent_Completed(AbstractGameEvent obj)
    {
        IncrementProgress();
    }
    #endregion
}
