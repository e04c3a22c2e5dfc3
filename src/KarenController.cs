/*
 * Runs a tip-giving convention NPC. Awake caches its RewardSystem and EventNPC and subscribes to
 * edit-mode and selection events. Start syncs visibility, sets the navmesh priority, sets up
 * animation and name data, then starts a wander/give-tip state machine. GiveTip filters a game
 * event's dialogs by the user's level and stores the chosen dialog, loot tables, hype and callback
 * in fields before queuing a notification banner. DisplayRewardBubble and LaunchTipDialog later
 * read those fields, so a successful GiveTip must come first. OnDestroy drops GivingTip
 * subscribers and undoes both event subscriptions.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.character.type;
using com.garrarel.conman.convention.karen.configuration;
using com.garrarel.conman.gameevent.specialization;
using allalor.conman.ai;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;

[RequireComponent(typeof(RewardSystem))]
[RequireComponent(typeof(ConventionMover))]
[RequireComponent(typeof(AnimationSystem))]
public class KarenController : AIController
{
    /// <summary>
    /// OnConventionEditionToggled scales this to zero while building mode is on and back to one
    /// when it is off.
    /// </summary>
    public GameObject ToggleableComponent;

    private RewardSystem        mRewardSystem;
    private EventNPC            mEventNpc;

    public event Action GivingTip;

    /// <summary>
    /// This field and the three below are set by the last successful GiveTip and kept until the
    /// next one. Nothing here clears them, so InvokeTipCallback can fire the same callback more
    /// than once.
    /// </summary>
    private Action              mGiveTipCallback;
    private List<int>           mRewardLootTables;
    /// <summary>
    /// The dialog GiveTip picked from those the user's level unlocks, used by the parameterless
    /// LaunchTipDialog.
    /// </summary>
    private int                 mDialogReferenceIdentifier;
    /// <summary>
    /// Hype amount that the parameterless LaunchTipDialog applies through
    /// ConventionModule.AffectHype.
    /// </summary>
    private int                 mHypeModification;

    protected void OnDestroy()
    {
        // Clearing the event drops every subscriber before the handlers on shared objects are
        // removed.
        GivingTip = null;
        UnregisterEvents();
    }

    /// <summary>
    /// Core logic that initializes the instance.
    /// </summary>
    public void Awake()
    {
        mRewardSystem   = GetComponent<RewardSystem>();
        mEventNpc       = GetComponent<EventNPC>();

        RegisterEvents();
    }

    /// <summary>
    /// Configures the instance's components.
    /// </summary>
    public void Start()
    {
        // The editor module's event only reports later toggles, so the current building-mode state
        // is applied once here, hiding the component while building.
        OnConventionEditionToggled(!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.EventNpc);

        // Configure the character's components.
        ConfigureCharacter();
        // Runs after ConfigureCharacter, so the animation system is initialized with the character
        // before the state machine's behaviour starts.
        CreateStateMachine();
    }

    /// <summary>
    /// Returns false without touching any field in three cases: a reward is waiting for collection,
    /// the dialog or loot-table list is null or empty, or no dialog is unlocked. On true it stores
    /// the tip data, queues a banner notification and raises GivingTip.
    /// </summary>
    public bool GiveTip(KarenTipsGameEvent aSpecialization, Action aCallback = null)
    {
        // If Karen is showing the reward bubble to the player we dont proceed.
        if (mRewardSystem.IsWaitingRewardCollection) return false;

        // If there are no dialogs, don't proceed.
        if (aSpecialization.dialogIdList.IsNullOrEmpty()) return false;

        // If there are no rewards for collection, don't proceed.
        if (aSpecialization.collectionLootTableList.IsNullOrEmpty()) return false;

        int userLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;
        List<int> availableDialogs = new List<int>();

        for (int i = 0; i < aSpecialization.dialogIdList.Count; i++)
        {
            // dialogLevelList is read by the same index, so it needs at least as many entries as
            // dialogIdList. A dialog is kept when the user's level is at least its level. With
            // level 5 and levels [1, 5, 10], the first two dialogs are kept.
            if (userLevel < aSpecialization.dialogLevelList[i]) continue;
            availableDialogs.Add(aSpecialization.dialogIdList[i]);
        }

        // If the user's level is below every dialog's level, no dialog is available; don't proceed.
        if (availableDialogs.Count == 0) return false;

        mGiveTipCallback           = aCallback;
        mRewardLootTables          = aSpecialization.collectionLootTableList;
        mHypeModification          = aSpecialization.hype;

        mDialogReferenceIdentifier = availableDialogs.Random();

        // Create the notifications and add it to the manager queue.
        ConventionNotificationInfo notification = new ConventionNotificationInfo(() =>
        {
            // When the notification's action runs, the reward system's bubble for this controller
            // is taken out and, if one is found, collected.
            NotificationBubble notificationBubble = mRewardSystem.PopNotification(this);
            if (notificationBubble != null)
            {
                notificationBubble.Collect();
            }
        }, true);

        notification.SetNotificationBanner(EBannerStringId.GetLocalizationId(EBannerStringId.Banner_Start_Tip_Of_The_Day));
        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(notification, false);
        GivingTip.Raise();

        return true;
    }

    /// <summary>
    /// Uses the loot tables stored by the last successful GiveTip. Collecting the reward removes
    /// this controller's notification from the reward system before the caller's callback runs.
    /// </summary>
    public void DisplayRewardBubble(Action aCollectionCallback)
    {
        // Collected on the floor, the bubble leaves the manager's map as the banner's action takes it out.
        mRewardSystem.AddCollectableReward(mRewardLootTables, () => { mRewardSystem.PopNotification(this); aCollectionCallback(); }, this);
    }

    public void LaunchTipDialog()
    {
        // While a tutorial is active nothing happens: no hype change, no dialog and no tip
        // callback.
        if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive()) return;

        MonoSingleton<ConventionModule>.Instance.AffectHype(mHypeModification);

        // Start dialog with provided dialog
        MonoSingleton<DialogModule>.Instance.StartDialog(mDialogReferenceIdentifier);
        InvokeTipCallback();
    }

    /// <summary>
    /// Works like the parameterless overload, but starts the given dialog and leaves hype
    /// unchanged.
    /// </summary>
    public void LaunchTipDialog(int dialogReferenceIdentifier)
    {
        if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive()) return;

        // Start dialog with provided dialog
        MonoSingleton<DialogModule>.Instance.StartDialog(dialogReferenceIdentifier);
        InvokeTipCallback();
    }

    public void InvokeTipCallback()
    {
        // Invokes whichever callback the last successful GiveTip stored.
        mGiveTipCallback.Raise();
    }

    #region ConMan Specific


    /// <summary>
    /// Configure the character's appereance based on the template it references.
    /// </summary>
    private void ConfigureCharacter()
    {
        // Apply the template's RData.
        int characterId = MonoSingleton<ResourceModule>.Instance.Npc.KarenCharacterId;
        // The character is looked up from the id in the resource module's NPC data, then passed to
        // AnimationSystem along with the crowd movie-clip resource.
        AbstractCharacter character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(characterId);

        AnimationSystem.Initialize(MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource(), character);
        ConfigureNpc();
    }

    private void ConfigureNpc()
    {
        // Name, title and description all come from the first KarenConfiguration template, each
        // passed through the localization driver's GetStringOrElse.
        KarenConfiguration karenConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<KarenConfiguration>();

        mEventNpc.Name = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(karenConfiguration.nameLocalizationId);
        mEventNpc.Title = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(karenConfiguration.titleLocalizationId);
        mEventNpc.Description = MonoSingleton<LocalizationDriver>.Instance.GetStringOrElse(karenConfiguration.descriptionLocalizationId);
        mEventNpc.DescriptionButtonType = EventNPC.EDescriptionButtonType.OpenConmunityFeed;
    }

    private void CreateStateMachine()
    {
        StateMachineGraph stateMachineGraph = CreateStateMachineGraph();

        StateMachine.SetGraph(stateMachineGraph);
        StateMachine.StartBehaviour();
    }

    /// <summary>
    /// Builds a wander state added with the true flag and a give-tip state. It also creates a
    /// wander-to-give-tip transition gated by a KarenGiveTipDependency and a give-tip-to-wander
    /// transition.
    /// </summary>
    private StateMachineGraph CreateStateMachineGraph()
    {
        StateMachineGraph returnValue = new StateMachineGraph(this);

        // Assign states and dependencies.
        KarenWanderState wanderState = new KarenWanderState();
        returnValue.AddState(wanderState, true);

        KarenGiveTipState giveTipState = new KarenGiveTipState();
        returnValue.AddState(giveTipState);

        StateTransition wanderToTipTransition = new StateTransition(wanderState, giveTipState);
        wanderToTipTransition.AddDependency(new KarenGiveTipDependency());

        StateTransition tipToWander = new StateTransition(giveTipState, wanderState);

        return returnValue;
    }

    /// <summary>
    /// Registers event handlers.
    /// </summary>
    private void RegisterEvents()
    {
        MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnConventionEditionToggled;
        mEventNpc.Selected += OnSelected;
    }

    /// <summary>
    /// Unregisters event handlers.
    /// </summary>
    private void UnregisterEvents()
    {
        // The editor module is only touched when its singleton is instantiated, so teardown does
        // not reach a singleton that has no instance.
        if (MonoSingleton<ConventionEditorModule>.IsInstantiated)
        {
            MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnConventionEditionToggled;
        }
        mEventNpc.Selected -= OnSelected;
    }

    private static void OnSelected()
    {
        // A new selection is ignored while this voice-over is still playing, so repeated
        // selections do not stack it.
        var voiceOverName = "karen_selection_on_floor";
        if (ConManAudioManager.Instance.IsVoiceOverPlaying(voiceOverName)) return;
        ConManAudioManager.Instance.PlayVoiceOver(voiceOverName);
    }

    /// <summary>
    /// Shows/Hides the Reward Menu.
    /// </summary>
    private void OnConventionEditionToggled(bool aIsActive)
    {
        ToggleableComponent.transform.localScale = aIsActive == false ? Vector3.zero : Vector3.one;
    }

    #endregion ConMan Specific

}
