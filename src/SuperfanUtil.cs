/*
 * Starts a combat against an enemy group through a superfan assignment popup, and picks a random
 * superfan by weight. LaunchSuperfanSelectionPopup refuses when combat is disabled, already
 * running or a selection is pending. Otherwise it stores the target group, hides HUD parts, closes
 * screens, shows the popup and pauses the convention. OnSuperfanSelectionPopupClosed clears the
 * pending flag. On Action it creates the combat, using the scripted tutorial combat when
 * Tutorial4Combat is active; otherwise it restores the HUD and resumes the convention.
 */
using com.garrarel.conman;
using com.garrarel.conman.inventory.superfan;
using com.garrarel.conman.inventory.superfan.configuration;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using System.Collections.Generic;
using UnityEngine;

public static class SuperfanUtil
{
    public static ushort DarkenShaderId { get; set; }

    /// <summary>
    /// While set, further launch calls return false until the popup closes. sPendingEnemyGroup
    /// carries the target from launch to the close handler.
    /// </summary>
    private static bool sIsCombatAssignment = false;
    private static EnemyGroup sPendingEnemyGroup;

    public static bool LaunchSuperfanSelectionPopup(EnemyGroup aTargetEnemyGroup)
    {
        if (!MonoSingleton<CombatModule>.Instance.IsCombatEnabled)
        {
            return false;
        }

        if (MonoSingleton<CombatModule>.Instance.IsInCombat)
        {
            return false;
        }

        if (sIsCombatAssignment)
        {
            return false;
        }

        sIsCombatAssignment = true;
        sPendingEnemyGroup = aTargetEnemyGroup;

        ShowdownHUDController showdownHUDController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        showdownHUDController.HideAllComponent();

        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudInventoryTray);

        MonoSingleton<GameModule>.Instance.CloseScreensAndPopups();

        var popupData = new SuperfanCombatAssignmentPopupData
        {
            Target = aTargetEnemyGroup,
            PopupClosedCallback = OnSuperfanSelectionPopupClosed
        };

        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);

        MonoSingleton<ConventionModule>.Instance.PauseConvention();

        return true;
    }

    private static void OnSuperfanSelectionPopupClosed(PopupResponse aPopupResponse)
    {
        sIsCombatAssignment = false;

        if (aPopupResponse == EPopupResponse.Action)
        {
            if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive(ETutorial.Tutorial4Combat))
            {
                // The tutorial path ignores the pending enemy group and the chosen superfans; it
                // creates the scripted combat through DelayCall with 2.
                MonoSingleton<ApplicationManager>.Instance.DelayCall(LaunchTutorialCombat, 2);

                return;
            }

            SuperfanCombatAssignmentPopupController superfanCombatController = (SuperfanCombatAssignmentPopupController)aPopupResponse.PopupController;

            // The assigned superfans are copied into a new list, and each pending enemy
            // contributes its EnemyController component.
            CombatParameters combatParameters = new CombatParameters
            {
                PlayerTeamMemberList = new List<Superfan>(superfanCombatController.AssignedSuperfanList)
            };

            for (int i = 0; i < sPendingEnemyGroup.MemberList.Count; i++)
            {
                combatParameters.EnemyTeamMemberList.Add(sPendingEnemyGroup.MemberList[i].GetComponent<EnemyController>());
            }

            MonoSingleton<CombatModule>.Instance.CreateCombat(combatParameters);
        }
        else
        {
            // The HUD and convention are restored only if the HUDManager instance still exists.
            if (MonoSingleton<HUDManager>.IsInstantiated)
            {
                MonoSingleton<ConventionModule>.Instance.ResumeConvention();

                ShowdownHUDController showdownHUDController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
                showdownHUDController.ShowAllComponent();

                MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudInventoryTray);
            }
        }
    }

    private static void LaunchTutorialCombat()
    {
        var combatParameters = new CombatParameters
        {
            ScriptedCombatData = MonoSingleton<CombatModule>.Instance.TutorialCombatData
        };

        MonoSingleton<CombatModule>.Instance.CreateCombat(combatParameters);
    }

    /// <summary>
    /// Weighted pick: it sums all weights, draws a value in [0, total], then walks the running sum
    /// and returns the first entry whose sum exceeds the draw. With weights 1 and 3 and a draw of
    /// 2.5, the sum reaches 1 and then 4, so the second entry wins. An empty list, or a draw equal
    /// to the total, returns 0.
    /// </summary>
    public static int GetRandomSuperfan()
    {
        double allItemsValue = 0;

        List<SuperfanButtonProbability> buttonList = MonoSingleton<SuperfanModule>.Instance.SuperfanProbabilityList;
        int buttonCount = buttonList.Count;

        for (int buttonIndex = 0; buttonIndex < buttonCount; buttonIndex++)
        {
            allItemsValue += buttonList[buttonIndex].weight;
        }

        float randomValue = Random.Range(0, (float)allItemsValue);
        allItemsValue = 0;

        for (int buttonIndex = 0; buttonIndex < buttonCount; buttonIndex++)
        {
            SuperfanButtonProbability button = buttonList[buttonIndex];
            allItemsValue += button.weight;
            if (allItemsValue > randomValue)
            {
                return button.referenceIdentifier;
            }
        }

        return 0;
    }
}
