/*
 * Specializes the floor-item description panel for booths by adding a booth label and a sales
 * counter. In inventory mode it labels generic booths by theme and all other booths by type, hides
 * the sales counter, and hides the price for stackable items. In showdown mode it shows the
 * visitor and sales counters over the showdown background. The base UpdateVisual sets the mode
 * flags before these overrides run.
 */
using UnityEngine.UI;
using com.garrarel.conman.booth.type;
using BelmeZa;

public class BoothItemDescriptionHUD : ConventionFloorItemDescriptionHUD {
    #region Members

    public Text m_BoothTypeLabel;
    public Text m_NbSalesLabel;
    public Text m_ItemTypeText;

    #endregion // Members

    protected override void ToggleGameObjectVisual ()
    {
        if (m_IsInventory) {
            m_NbVisitor.gameObject.SetActive (false);
            m_NbSalesLabel.gameObject.SetActive (false);
            m_LevelEditorBG.SetActive (true);
            m_ShowDownBG.SetActive (false);
        } else if (m_IsShowDown) {
            m_NbVisitor.gameObject.SetActive (true);
            m_NbSalesLabel.gameObject.SetActive (true);
            m_ItemPriceText.gameObject.SetActive (false);
            m_LevelEditorBG.SetActive (false);
            m_ShowDownBG.SetActive (true);
        }
    }

    protected override void ToggleGameObjectVisual (AbstractBooth aAbstractBooth)
    {
        if (m_IsInventory) {
            // Generic booths differ by theme, so the theme enum name is shown; any other type
            // shows its type enum name, e.g. a Food booth reads "Food".
            if (aAbstractBooth.boothType == (byte)EBoothType.Generic) {
                m_BoothTypeLabel.text = ((EBoothTheme)aAbstractBooth.boothTheme).ToString ();
            } else {
                m_BoothTypeLabel.text = ((EBoothType)aAbstractBooth.boothType).ToString ();
            }
            if (aAbstractBooth.stackable) {
                m_ItemPriceText.gameObject.SetActive (false);
            } else {
                m_ItemPriceText.gameObject.SetActive (true);
            }

            m_NbSalesLabel.gameObject.SetActive (false);
            m_LevelEditorBG.SetActive (true);
            m_ShowDownBG.SetActive (false);
        }
    }
}
