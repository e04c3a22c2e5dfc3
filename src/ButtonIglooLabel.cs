using UnityEngine.UI;

/// <summary>
/// The button's label: the Text among its children.
/// </summary>
public partial class ButtonIgloo
{
	/// <summary>
	/// Shows the text on the button's label; a button without a label is left as it is.
	/// </summary>
	public void SetLabelText(string aText)
	{
		Text lLabel = GetComponentInChildren<Text>(true);
		if (lLabel != null)
		{
			lLabel.text = aText;
		}
	}
}
