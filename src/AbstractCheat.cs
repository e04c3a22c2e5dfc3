/// <summary>
/// Shared data for every cheat: a type tag, label text, and a category that construction always
/// sets to None.
/// </summary>
public abstract class AbstractCheat
{
	public ECheatType CheatType;
	public string LabelText;
	public ECheatCategory CheatCategory;

	public AbstractCheat(ECheatType aCheatType, string aLabelText)
	{
		CheatType = aCheatType;
        LabelText = aLabelText;
		CheatCategory = ECheatCategory.None;
	}
}
