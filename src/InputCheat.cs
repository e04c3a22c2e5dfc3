/*
 * A text-input cheat: Trigger stores the new string in Value before passing it to the callback, so
 * Value keeps the last submitted text, starting from the default.
 */
using UnityEngine;

public class InputCheat : AbstractCheat
{
    public string Value;
	private CheatModule.InputCallback mCallback;

    public InputCheat(string aLabelText, CheatModule.InputCallback aCallback, string aDefaultValue)
        : base(ECheatType.Input, aLabelText)
    {
        mCallback = aCallback;
        Value = aDefaultValue;
    }

	public void Trigger(string aNewValue)
	{
        Value = aNewValue;
        mCallback.Invoke(Value);
	}
}
