/// <summary>
/// A slot whose file exists but could not be read. The file stays on the device: the slot is not
/// written over until it is deleted or a backup of it is loaded.
/// </summary>
public class UnreadableSaveState : AbstractSaveState
{
    /// <summary>
    /// FileReadError when the file could not be opened or decrypted, FileParsingError when its
    /// content is not a save state.
    /// </summary>
    public ESaveGameIssueType IssueType;

    public UnreadableSaveState(ESaveGameIssueType aIssueType)
    {
        IssueType = aIssueType;
    }

    /// <summary>
    /// None: it is neither an empty nor a generic slot.
    /// </summary>
    public override ESaveStateType Type
    {
        get { return ESaveStateType.None; }
    }
}
