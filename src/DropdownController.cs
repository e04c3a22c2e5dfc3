using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A list of labelled options with one selected (the options popup's language choice); the label
/// shows the selected option.
/// </summary>
public class DropdownController : MonoBehaviour
{
	public Text m_SelectedLabel;

	private readonly List<KeyValuePair<string, int>> mOptionList = new List<KeyValuePair<string, int>>();

	public void AddOption(string aLabel, int aValue)
	{
		mOptionList.Add(new KeyValuePair<string, int>(aLabel, aValue));
	}

	public void Clear()
	{
		mOptionList.Clear();
		if (m_SelectedLabel != null)
		{
			m_SelectedLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Selects the option at that index; an index out of the list is ignored.
	/// </summary>
	public void SelectIndex(int aIndex)
	{
		if (aIndex < 0 || aIndex >= mOptionList.Count)
		{
			return;
		}

		if (m_SelectedLabel != null)
		{
			m_SelectedLabel.text = mOptionList[aIndex].Key;
		}
	}
}
