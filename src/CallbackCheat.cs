/*
 * A Callback-type cheat whose Trigger runs, with no arguments, the delegate given at construction.
 */
using UnityEngine;

public class CallbackCheat : AbstractCheat
{
	private CheatModule.Callback mCallback;

	public CallbackCheat(string aLabelText, CheatModule.Callback aCallback) : base (ECheatType.Callback, aLabelText)
	{
		mCallback = aCallback;
	}

	public void Trigger()
	{
		mCallback.Invoke();
	}
}
