/*
 * Renders an unreadable save slot by setting its label to "Unreadable"; nothing else is filled in,
 * and Destroy has nothing to release.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class UnreadableSaveStateRenderer : AbstractSaveStateRenderer<UnreadableSaveState>
{
    public Text m_ErrorLabel;

    protected override void Destroy()
    {
    }

    protected override void RefreshContent(UnreadableSaveState aSaveState)
    {
        m_ErrorLabel.text = "Unreadable";
    }
}
