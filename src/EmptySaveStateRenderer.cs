/*
 * Shows an empty save slot as a button labelled "Empty" that raises the base selection event; the
 * click listener added on refresh is removed again in Destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class EmptySaveStateRenderer : AbstractSaveStateRenderer<EmptySaveState>
{
    public ButtonIgloo m_SaveStateButton;
    public Text m_EmptyLabel;

    protected override void Destroy()
    {
        m_SaveStateButton.onClick.RemoveListener(RaiseSaveStateSelected);
    }

    protected override void RefreshContent(EmptySaveState aSaveState)
    {
        m_SaveStateButton.onClick.AddListener(RaiseSaveStateSelected);
        m_EmptyLabel.text = "Empty";
    }
}
