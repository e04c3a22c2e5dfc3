/*
 * Shows a locked booth's unlock requirement by filling the localized level-requirement text with
 * the given level.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class WrayBoothLockedController : MonoBehaviour
{
    public Text Label;

    public void UpdateRequiredLevel(int aLevel)
    {
        string str = EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label);
        this.Label.text = LocalizationUtil.ReplaceStringInString(str, aLevel.ToString());
    }
}
