/// <summary>
/// A slot with no save file: loading it starts a new game.
/// </summary>
public class EmptySaveState : AbstractSaveState
{
    public override ESaveStateType Type
    {
        get { return ESaveStateType.Empty; }
    }
}
