/*
 * Posts tweets and replies from the convention's own account when game signals arrive. It
 * subscribes on Start to events from GameEventModule, CrowdComponent, ConventionEditorModule and
 * ConventionModule, and unsubscribes on destroy. Each reply handler picks a list of reply tweet
 * ids from a template or a configuration, plus a target unique id, and hands both to the sibling
 * TweetSender. The low-hype and full-capacity signals instead send one tweet id. Every send goes
 * through the lazy TweetSender property, which sets the sender's author name the first time it is
 * used.
 */
using allalor.localization.driver.messaging;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.convention.attendee.configuration;
using com.garrarel.conman.convention.karen.configuration;
using com.garrarel.conman.gameevent.specialization;
using com.garrarel.conman.inventory.staff.task;
using com.garrarel.conman.tweet.type;
using BelmeZa;
using UnityEngine;

/// <summary>
/// RequireComponent makes sure the GetComponent call in TweetSender finds a sender on this
/// GameObject.
/// </summary>
[RequireComponent(typeof(TweetSender))]
public class ConventionTweetAccount : MonoBehaviour
{
    private TweetSender mTweetSender;

    /// <summary>
    /// Fetches the sibling TweetSender lazily. Only on that first fetch does it set the author name
    /// to the community feed reply name, so every send from this account carries that name,
    /// whichever handler runs first.
    /// </summary>
    private TweetSender TweetSender
    {
        get
        {
            if (mTweetSender == null)
            {
                mTweetSender = GetComponent<TweetSender>();

                mTweetSender.AuthorNameLocalizationId = new LocalizationId
                {
                    sectionName = ELocalizationSection.Ui,
                    stringGuid = EUiStringId.Conmunity_Feed_Reply__Name
                };
            }

            return mTweetSender;
        }
    }

    private void Start()
    {
        // Subscriptions made here are undone in OnDestroy, so the handlers stop firing once this
        // component is gone.
        RegisterEvents();
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }

    private void RegisterEvents()
    {
        GameEventModule.Instance.GameEventEnded += OnGameEventEnded;
        CrowdComponent.Instance.FacilityMaintenanceCompleted += OnFacilityMaintenanceCompleted;
        CrowdComponent.Instance.VomitCleanUpCompleted += OnVomitCleanUpCompleted;
        CrowdComponent.Instance.CapacityFullRequested += OnCapacityFullRequested;
        ConventionEditorModule.Instance.AddObjectToConvention += OnConventionFloorObjectAdded;
        ConventionModule.Instance.LowHypeTweetRequested += OnLowHypeTweetRequested;
    }

    private void UnregisterEvents()
    {
        // Each source is checked before unsubscribing, so teardown does not reach into a module
        // that is no longer instantiated. CrowdComponent is checked through a null Instance rather
        // than an IsInstantiated flag.
        if (GameEventModule.IsInstantiated)
            GameEventModule.Instance.GameEventEnded -= OnGameEventEnded;

        if (CrowdComponent.Instance != null)
        {
            CrowdComponent.Instance.FacilityMaintenanceCompleted -= OnFacilityMaintenanceCompleted;
            CrowdComponent.Instance.VomitCleanUpCompleted -= OnVomitCleanUpCompleted;
            CrowdComponent.Instance.CapacityFullRequested -= OnCapacityFullRequested;
        }

        if (ConventionEditorModule.IsInstantiated)
            ConventionEditorModule.Instance.AddObjectToConvention -= OnConventionFloorObjectAdded;

        if (ConventionModule.IsInstantiated)
            ConventionModule.Instance.LowHypeTweetRequested -= OnLowHypeTweetRequested;
    }

    private void OnGameEventEnded(AbstractGameEvent aEvent)
    {
        // Dispatches on GameEventId and casts to the matching event type. GameEvent8, GameEvent9
        // and GameEvent10 share the critter handler, and any other id sends nothing.
        switch (aEvent.GameEventId)
        {
            case EGameEvent.GameEvent1:
                OnAlienEventEnded((GameEvent1) aEvent);
                break;
            case EGameEvent.GameEvent2:
                OnTroubleMakerEventEnded((GameEvent2) aEvent);
                break;
            case EGameEvent.GameEvent8:
            case EGameEvent.GameEvent9:
            case EGameEvent.GameEvent10:
                OnCritterEventEnded((CrittersGameEvent<CrittersGameEvent>) aEvent);
                break;
        }
    }

    private void OnAlienEventEnded(GameEvent1 aEvent)
    {
        // Replies only when the enemy group is defeated and a specialization is present. The reply
        // targets the enemy group's unique id.
        if (aEvent.EnemyGroup.GroupIsDefeated && aEvent.Specialization != null)
            TweetSender.SendReply(aEvent.Specialization.replyTweetIdList, aEvent.EnemyGroup.UniqueId);
    }

    private void OnTroubleMakerEventEnded(GameEvent2 aEvent)
    {
        // Replies only when the trouble maker was caught, targeting that trouble maker's unique
        // id.
        if (aEvent.IsTroubleMakerCaught && aEvent.Specialization != null)
            TweetSender.SendReply(aEvent.Specialization.replyTweetIdList, aEvent.TroubleMakerUniqueId);
    }

    private void OnCritterEventEnded(CrittersGameEvent<CrittersGameEvent> aEvent)
    {
        // Replies only when no critter died of old age, targeting the garbage bin the event came
        // from.
        if (!aEvent.AnyCritterDiedOfOldAge && aEvent.Specialization != null)
            TweetSender.SendReply(aEvent.Specialization.replyTweetIdList, aEvent.OriginGarbageBinUniqueId);
    }

    /// <summary>
    /// Resolves a staff task reference id from the booth type and the task, finds the StaffTask
    /// template with that id, and replies with its list targeting the floor object. For example, a
    /// toilet finishing CleaningToiletLevel3 uses the toilet's cleaning task reference id, while
    /// ExorciseFlushtergeist uses its ghost task id. Other toilet tasks, and booth types other than
    /// Toilet and GarbageBin, return without a reply.
    /// </summary>
    private void OnFacilityMaintenanceCompleted(ConventionFloorObject aFloorObject, ETasks aTask)
    {
        int taskId;

        switch (aFloorObject.BoothController.BoothType)
        {
            case EBoothType.Toilet:
                switch (aTask)
                {
                    case ETasks.ExorciseFlushtergeist:
                        taskId = ((ToiletController)aFloorObject.BoothController).m_GhostTaskReferenceId;
                        break;
                    case ETasks.CleaningToiletLevel1:
                    case ETasks.CleaningToiletLevel2:
                    case ETasks.CleaningToiletLevel3:
                        taskId = ((ToiletController)aFloorObject.BoothController).m_CleaningTaskReferenceId;
                        break;
                    default:
                        return;
                }
                break;
            case EBoothType.GarbageBin:
                // Garbage bins read the id from their template rather than their controller, and
                // the task argument is not checked for them.
                taskId = ((GarbageBinBooth)aFloorObject.Template).taskReferenceId;
                break;
            default:
                return;
        }

        var staffTask = BelmeZa.MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>().Find(
            (StaffTask template) => { return template.referenceId == taskId; });

        TweetSender.SendReply(staffTask.replyTweetIdList, aFloorObject.UniqueId);
    }

    private void OnVomitCleanUpCompleted(VomitController aVomit)
    {
        // Uses the task held by the vomit when it has one, and falls back to a template search by
        // its CleanUpTaskID.
        var staffTask = aVomit.Task ??
            BelmeZa.MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>().Find(
                (StaffTask template) => { return template.referenceId == aVomit.CleanUpTaskID; });

        TweetSender.SendReply(staffTask.replyTweetIdList, aVomit.UniqueId);
    }

    /// <summary>
    /// Each booth type picks an attendee reply list and sends it with target id 0, so these replies
    /// point at no particular object.
    /// </summary>
    private void OnConventionFloorObjectAdded(ConventionFloorObject aObject)
    {
        var booth = aObject.GetComponent<BoothController>();

        // Floor objects without a BoothController send nothing.
        if (booth == null)
            return;

        var configuration = BelmeZa.MonoSingleton<ConventionModule>.Instance.AttendeesConfiguration;

        switch (booth.BoothType)
        {
            case EBoothType.Food:
                TweetSender.SendReply(configuration.hungerReplyTweetIdList, 0);
                break;
            case EBoothType.Toilet:
                TweetSender.SendReply(configuration.bladderReplyTweetIdList, 0);
                break;
            case EBoothType.GarbageBin:
                TweetSender.SendReply(configuration.garbageReplyTweetIdList, 0);
                break;
            case EBoothType.Generic:

                // Generic booths choose the list by theme. Themes other than these four, and booth
                // types not listed above, send nothing.
                switch (booth.BoothTheme)
                {
                    case EBoothTheme.Fantasy:
                        TweetSender.SendReply(configuration.noFantasyReplyTweetIdList, 0);
                        break;
                    case EBoothTheme.SciFi:
                        TweetSender.SendReply(configuration.noSciFiReplyTweetIdList, 0);
                        break;
                    case EBoothTheme.Horror:
                        TweetSender.SendReply(configuration.noHorrorReplyTweetIdList, 0);
                        break;
                    case EBoothTheme.Supers:
                        TweetSender.SendReply(configuration.noHeroesReplyTweetIdList, 0);
                        break;
                }

                break;
        }
    }

    private void OnLowHypeTweetRequested()
    {
        // Sends a single tweet id from the convention configuration rather than a reply list.
        TweetSender.SendTweet(ConventionModule.Instance.Configuration.lowHypeConventionTweetId);
    }

    private void OnCapacityFullRequested()
    {
        TweetSender.SendTweet(ConventionModule.Instance.Configuration.fullConventionTweetId);
    }
}
