/// <summary>
/// What a save slot holds, as SaveModule reads it from the device: a game (GenericSaveState), nothing
/// yet (EmptySaveState) or a file that could not be read (UnreadableSaveState).
/// </summary>
public abstract class AbstractSaveState
{
    public abstract ESaveStateType Type { get; }
}
