/*
 * Holds a value and a maximum, and rewrites the value/maximum label whenever either is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SickGuyCounter : MonoBehaviour
{
	private const string CounterTextFormat = "{0}/{1}";

	public Text CounterText;

	private int mValue;

	private int mMaximum;

	public int Value
	{
		get
		{
			return mValue;
		}
		set
		{
			mValue = value;
			UpdateCounterText();
		}
	}

	public int Maximum
	{
		get
		{
			return mMaximum;
		}
		set
		{
			mMaximum = value;
			UpdateCounterText();
		}
	}

	public float Normalized
	{
		get
		{
			// Float division: a Maximum of 0 gives Infinity, or NaN when Value is also 0.
			return (float)mValue / (float)mMaximum;
		}
	}

	private void UpdateCounterText()
	{
		CounterText.text = string.Format("{0}/{1}", mValue, mMaximum);
	}
}
