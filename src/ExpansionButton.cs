using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The button on a convention wall that opens the floor expansion popup; it shows the soft and hard
/// price of the next expansion.
/// </summary>
public class ExpansionButton : MonoBehaviour
{
    public Text SoftPriceText;

    public Text HardPriceText;

    public int SoftPrice { get; private set; }

    public int HardPrice { get; private set; }

    public void Initialize()
    {
        UpdateAvailability();
    }

    /// <summary>Hidden while an expansion is running.</summary>
    public void UpdateAvailability()
    {
        var lGrid = Object.FindObjectOfType<LevelEditorGrid>();
        gameObject.SetActive(lGrid == null || !lGrid.IsExpanding);
    }

    public void UpdateContent(int aSoftPrice, int aHardPrice)
    {
        SoftPrice = aSoftPrice;
        HardPrice = aHardPrice;
        if (SoftPriceText != null) SoftPriceText.text = aSoftPrice.ToString();
        if (HardPriceText != null) HardPriceText.text = aHardPrice.ToString();
    }

    public void OnClicked()
    {
        var lGrid = Object.FindObjectOfType<LevelEditorGrid>();
        if (lGrid != null) lGrid.ShowExpansionPopup(transform.position);
    }
}
