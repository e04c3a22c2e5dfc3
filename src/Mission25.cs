/*
 * Counts medication pickups during GameEvent5 instances. StartMission listens for every game event
 * that starts; when one is a GameEvent5, it is kept in linkedEvent and each MedicationCollected it
 * raises advances progress, whatever its int argument. Destroy removes the start listener and, if
 * an event was linked, the medication handler.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission25 : AbstractMission
{
    GameEvent5 linkedEvent;

    #region Public methods
 
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<GameEventModule>.Instance.GameEventStarted -= Instance_GameEventStarted;

        if (linkedEvent != null)
            linkedEvent.MedicationCollected -= LinkedEvent_MedicationCollected;
    }

    protected override void StartMission()
    {
        MonoSingleton<GameEventModule>.Instance.GameEventStarted += Instance_GameEventStarted;
    }

    private void Instance_GameEventStarted(AbstractGameEvent gameEvent)
    {
        if (gameEvent is GameEvent5)
        {
            linkedEvent = gameEvent as GameEvent5;
            linkedEvent.MedicationCollected += LinkedEvent_MedicationCollected;
        }
    }

    private void LinkedEvent_MedicationCollected(int obj)
    {
        IncrementProgress();
    }
    #endregion
}
