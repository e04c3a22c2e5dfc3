using BelmeZa;
using UnityEngine;

/// <summary>
/// Daily reward popup: collecting gives today's reward through RewardModule and closes with
/// Confirm; closing without collecting answers Cancel.
/// </summary>
[RequireComponent(typeof(DailyRewardPopupView))]
public class DailyRewardPopupController : BasePopupController
{
    public DailyRewardPopupData Data
    {
        get { return (DailyRewardPopupData)PopupData; }
    }

    public void OnCloseButtonClicked()
    {
        ClosePopupWithTransition(EPopupResponse.Cancel);
    }

    public void OnCollectButtonClicked()
    {
        MonoSingleton<RewardModule>.Instance.CollectDailyReward();
        ClosePopupWithTransition(EPopupResponse.Confirm);
    }
}
