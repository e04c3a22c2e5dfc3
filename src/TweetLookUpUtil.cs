/*
 * Turns a tweet's click action into a camera move or an opened inventory menu. LookUpTweetSubject
 * acts and reports whether it did, while TweetSubjectHasLookUpAction runs the same gates without
 * acting. Users below level 4 get true from both with no action taken. Superfan targets are
 * checked before the hype gate, and every other action applies only to tweets with negative hype.
 * Targets are found by unique id in the module lists and passed to TargetTransform.
 */
using BelmeZa;
using System.Linq;
using UnityEngine;

public static class TweetLookUpUtil
{
    public static bool LookUpTweetSubject(Tweet aTweet)
    {
        if (InventoryModule.Instance.UserLevel < 4)
            return true;

        // The superfan check comes first, so these tweets are handled whatever their hype value.
        if (aTweet.ClickAction == Tweet.EClickAction.TargetSuperfan)
            return TargetSuperfan(aTweet.TargetUniqueId);

        // Zero or positive hype ends here with false, so the switch below only sees negative-hype
        // tweets.
        if (aTweet.HypeValue >= 0)
            return false;

        switch (aTweet.ClickAction)
        {
            case Tweet.EClickAction.OpenInventoryTab:
                // ClickParameter carries the tab or theme number; the theme passes through byte
                // before the enum cast.
                return OpenInventoryTab((EInventoryTrayTab) aTweet.ClickParameter);
            case Tweet.EClickAction.OpenBoothTheme:
                return OpenBoothTheme((EBoothTheme) (byte) aTweet.ClickParameter);
            case Tweet.EClickAction.TargetFloorExpansion:
                return TargetFloorExpansion();
            case Tweet.EClickAction.TargetFacility:
                return TargetFacility(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetEnemyGroupLeader:
                return TargetEnemyGroupLeader(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetTroubleMaker:
                return TargetTroubleMaker(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetSickGuy:
                return TargetSickGuy(aTweet.TargetUniqueId);
            default:
                return false;
        }
    }

    public static bool TweetSubjectHasLookUpAction(Tweet aTweet)
    {
        if (InventoryModule.Instance.UserLevel < 4)
            return true;

        if (aTweet.ClickAction == Tweet.EClickAction.TargetSuperfan)
            return CanTargetSuperfan(aTweet.TargetUniqueId);

        if (aTweet.HypeValue >= 0)
            return false;

        switch (aTweet.ClickAction)
        {
            // Opening a menu needs no target, so both of these report true without checking
            // anything.
            case Tweet.EClickAction.OpenInventoryTab:
            case Tweet.EClickAction.OpenBoothTheme:
                return true;
            case Tweet.EClickAction.TargetFloorExpansion:
                return CanTargetFloorExpansion();
            case Tweet.EClickAction.TargetFacility:
                return CanTargetFacility(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetEnemyGroupLeader:
                return CanTargetEnemyGroupLeader(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetTroubleMaker:
                return CanTargetTroubleMaker(aTweet.TargetUniqueId);
            case Tweet.EClickAction.TargetSickGuy:
                return CanTargetSickGuy(aTweet.TargetUniqueId);
            default:
                return false;
        }
    }

    private static bool OpenInventoryTab(EInventoryTrayTab aTab)
    {
        ConventionEditorModule.Instance.InventoryTrayHUD.OpenCustomizationMenu(aTab);

        return true;
    }

    private static bool OpenBoothTheme(EBoothTheme aTheme)
    {
        ConventionEditorModule.Instance.InventoryTrayHUD.OpenCustomizationMenu(EInventoryTrayTab.Booth, aTheme);

        return true;
    }

    private static bool TargetFloorExpansion()
    {
        var expansionButton = ConventionEditorModule.Instance.LevelEditorGridInstance.FrontWallExpandButton;

        // A missing button gives false. Otherwise the camera travels to the button once instead of
        // following it, since aFollow is false.
        return expansionButton != null && TargetTransform(expansionButton.transform, false);
    }

    private static bool CanTargetFloorExpansion()
    {
        return ConventionEditorModule.Instance.LevelEditorGridInstance.FrontWallExpandButton != null;
    }

    private static bool TargetFacility(int aUniqueId)
    {
        var facility = ConventionEditorModule.Instance.ConventionFloorObjectList.Find((ConventionFloorObject floorObject) => { return floorObject.UniqueId == aUniqueId; });

        return facility != null && TargetTransform(facility);
    }

    private static bool CanTargetFacility(int aUniqueId)
    {
        return ConventionEditorModule.Instance.ConventionFloorObjectList.Any((ConventionFloorObject floorObject) =>
        {
            return floorObject.UniqueId == aUniqueId;
        });
    }

    private static bool TargetEnemyGroupLeader(int aUniqueId)
    {
        // Searches the GameEvent1 list for the event whose enemy group has this id, then targets
        // that group's leader.
        var eventData = (GameEvent1) GameEventModule.Instance.GetGameEventList(EGameEvent.GameEvent1).Find((AbstractGameEvent gameEvent)
            => gameEvent is GameEvent1 && ((GameEvent1) gameEvent).EnemyGroup.UniqueId == aUniqueId);

        return eventData != null && TargetTransform(eventData.EnemyGroup.Leader);
    }

    private static bool CanTargetEnemyGroupLeader(int aUniqueId)
    {
        // Looks only at the first active GameEvent1 event, while TargetEnemyGroupLeader searches
        // the whole list.
        return GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent1) &&
            GameEventModule.Instance.GetFirstGameEvent<GameEvent1>().EnemyGroup.UniqueId == aUniqueId;
    }

    private static bool TargetSuperfan(int aUniqueId)
    {
        var superfanData = SuperfanModule.Instance.GetSuperfan(aUniqueId);

        // Locked superfans are not targeted and give false.
        return superfanData.Progression.IsUnlocked && TargetTransform(SuperfanModule.Instance.GetSuperfanController(superfanData));
    }

    private static bool CanTargetSuperfan(int aUniqueId)
    {
        return SuperfanModule.Instance.GetSuperfan(aUniqueId).Progression.IsUnlocked;
    }

    private static bool TargetTroubleMaker(int aUniqueId)
    {
        var foundTroubleMaker = CrowdComponent.Instance.TroubleMakerList.Find((TroubleMakerController troubleMaker) => { return troubleMaker.UniqueId == aUniqueId; });

        return foundTroubleMaker != null && TargetTransform(foundTroubleMaker);
    }

    private static bool CanTargetTroubleMaker(int aUniqueId)
    {
        return CrowdComponent.Instance.TroubleMakerList.Any((TroubleMakerController troubleMaker) => { return troubleMaker.UniqueId == aUniqueId; });
    }

    private static bool TargetSickGuy(int aUniqueId)
    {
        var foundSickGuy = CrowdComponent.Instance.SickGuyList.Find((SickGuyController sickGuy) => { return sickGuy.UniqueId == aUniqueId; });

        return foundSickGuy != null && TargetTransform(foundSickGuy);
    }

    private static bool CanTargetSickGuy(int aUniqueId)
    {
        return CrowdComponent.Instance.SickGuyList.Any((SickGuyController sickGuy) => { return sickGuy.UniqueId == aUniqueId; });
    }

    /// <summary>
    /// A null component gives false. Otherwise the camera follows it by default, or travels to it
    /// once when aFollow is false, and the method returns true.
    /// </summary>
    private static bool TargetTransform(Component aComponent, bool aFollow = true)
    {
        if (aComponent == null)
            return false;

        if (aFollow)
            CameraUtil.StartFollowing(aComponent);
        else
            CameraUtil.TravelToPosition(aComponent);

        return true;
    }
}
