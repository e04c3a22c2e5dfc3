/*
 * Renders one generic save slot: it fills two labels from the save and turns button clicks into a
 * selection through the base renderer, hooking the click in RefreshContent and unhooking it in
 * Destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class GenericSaveStateRenderer : AbstractSaveStateRenderer<GenericSaveState>
{
    public ButtonIgloo m_SaveStateButton;
    public Text m_ConventionNameLabel;
    public Text m_UserLevelLabel;

    protected override void Destroy()
    {
        m_SaveStateButton.onClick.RemoveListener(RaiseSaveStateSelected);
    }

    protected override void RefreshContent(GenericSaveState aSaveState)
    {
        m_SaveStateButton.onClick.AddListener(RaiseSaveStateSelected);
        // Shows the save's soft currency, formatted for the locale.
        m_ConventionNameLabel.text = string.Empty + LocalizationUtil.Format(aSaveState.SoftCurrency);
        // A save with UserLevel 7 shows "Level 7".
        m_UserLevelLabel.text = "Level " + aSaveState.UserLevel;
    }
}
