using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

/// <summary>
/// Controller of the cellphone HUD: shows the missions button's badge with the number of mission
/// notifications (ConventionNotificationManager refreshes it every frame). The widgets are on the
/// CellphoneHudView beside it.
/// </summary>
[RequireComponent(typeof(CellphoneHudView))]
public class CellphoneHudController : UIScreen
{
    private CellphoneHudView mView;
    private int mCachedMissionAmount;

    public CellphoneHudView View
    {
        get
        {
            if (mView == null)
            {
                mView = GetComponent<CellphoneHudView>();
            }
            return mView;
        }
    }

    public void ShowMissionNotificationIcon()
    {
        if (!View.MissionNotification.gameObject.activeSelf)
        {
            View.MissionNotification.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Skips the text update when the amount has not changed. The cache starts at 0, so an initial
    /// amount of 0 never writes the label.
    /// </summary>
    public void SetMissionNotificationAmount(int aAmount)
    {
        if (mCachedMissionAmount == aAmount)
        {
            return;
        }

        Text lAmountText = View.MissionNotification.gameObject.GetComponentInChildren<Text>();
        if (lAmountText != null)
        {
            lAmountText.text = aAmount.ToString();
        }

        mCachedMissionAmount = aAmount;
    }

    public void HideMissionNotificationIcon()
    {
        if (View.MissionNotification.gameObject.activeSelf)
        {
            View.MissionNotification.gameObject.SetActive(false);
        }
    }
}
