/*
 * A boolean cheat: each Trigger flips Value and then passes the new value to the callback,
 * starting from the given default.
 */
using UnityEngine;

public class ToggleCheat : AbstractCheat
{
    public bool Value;
	private CheatModule.ToggleCallback mCallback;

    public ToggleCheat(string aLabelText, CheatModule.ToggleCallback aCallback, bool aDefaultValue)
        : base(ECheatType.Toggle, aLabelText)
    {
        mCallback = aCallback;
        Value = aDefaultValue;
    }

	public void Trigger()
	{
        Value = !Value;
        mCallback.Invoke(Value);
	}
}
