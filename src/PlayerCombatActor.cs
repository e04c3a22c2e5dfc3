/*
 * Drives a friendly team member that waits for player input. When its speed bar fills, it queues
 * the power ability straight away if the power controller reports one as activated. Otherwise it
 * enters WaitingForInput and shows the ready visual until ReceiveTargetCommand queues a basic
 * attack on the chosen target. A defense window opened by OpenDefenseWindow turns the first touch
 * on the defense visual into a successful defense, and that flag decides how PlayHitFxWithRandom
 * reacts to an incoming hit. Voice lines are chosen from SuperfanId, and power meter drag events
 * are subscribed in Start and removed in OnDestroy.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class PlayerCombatActor : CombatTeamMember
{
    /// <summary>
    /// Counts how often OnPowerAbilityActivated queued the ability. Awake resets it to 0, and the
    /// automatic queue in OnSpeedBarFilled does not add to it.
    /// </summary>
    public int PowerUsage { get { return mPowerUsage; } private set { mPowerUsage = value; } }

    #region Properties

    /// <summary>
    /// Player actors always report the friendly side.
    /// </summary>
    public override ECombatAffiliation Affiliation
    {
        get { return ECombatAffiliation.Friendly; }
    }

    /// <summary>
    /// OpenDefenseWindow sets this to true. CloseDefenseWindow clears it only when the defense
    /// failed, so after a successful defense it stays true until the next window resets the success
    /// flag.
    /// </summary>
    public bool IsDefenseWindowOpened { get; private set; }

    /// <summary>
    /// Besides the base conditions, the actor must be in WaitingForInput, which OnSpeedBarFilled
    /// enters only when no power ability is pending.
    /// </summary>
    public override bool IsEligibleForCommand
    {
        get
        {
            bool aIsEligibleForCommand = base.IsEligibleForCommand;
            if (!aIsEligibleForCommand)
            {
                return false;
            }

            if (!IsCurrentFlowStage(ECombatTeamMemberFlowStage.WaitingForInput))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// No condition is added here beyond the base one.
    /// </summary>
    public override bool IsReadyToPerformActions
    {
        get
        {
            bool aIsReadyToPerformActions = base.IsReadyToPerformActions;
            if (!aIsReadyToPerformActions)
            {
                return false;
            }

            return true;
        }
    }

    #endregion Properties

    #region Variables

    /// <summary>
    /// Set by FromData; it selects the skin in PrepareVisual and the per-character voice lines.
    /// </summary>
    public ESuperfan SuperfanId;
    public CombatActorBaseVfx ReadyVisual;
    public CombatDefenseTouchHandler CombatDefenseTouchHandler;
    public GameObject PowerAbilityVisual;

    private int mPowerUsage;

    #endregion Variables

    #region Initialization

    /// <summary>
    /// This pairs with the subscriptions made in Start. The IsInstantiated check skips the
    /// unsubscription when the operator instance is no longer present during teardown.
    /// </summary>
    protected void OnDestroy()
    {
        if(MonoSingleton<CombatPowerMeterOperator>.IsInstantiated)
        {
            MonoSingleton<CombatPowerMeterOperator>.Instance.DragStarted -= OnCombatPowerMeterDragStarted;
            MonoSingleton<CombatPowerMeterOperator>.Instance.DragEnded -= OnCombatPowerMeterDragEnded;
        }
        
        base.OnDestroy();
    }

    protected override void Awake()
    {
        base.Awake();

        PowerUsage = 0;
    }

    protected void Start()
    {
        // The ready visual is hidden after a delay through the application manager, while the
        // power visual is hidden at once.
        MonoSingleton<ApplicationManager>.Instance.DelayCall(HideReadyFeedback, 1);
        HidePowerAbilityFeedback();

        // Both handlers are empty, but OnDestroy removes these subscriptions, so the two must stay
        // paired.
        MonoSingleton<CombatPowerMeterOperator>.Instance.DragStarted += OnCombatPowerMeterDragStarted;
        MonoSingleton<CombatPowerMeterOperator>.Instance.DragEnded += OnCombatPowerMeterDragEnded;
    }

    /// <summary>
    /// The cast throws if the data is not PlayerCombatActorData. SuperfanId and Rank are set before
    /// the base call because PrepareVisual reads both.
    /// </summary>
    public override void FromData(int aIndex, CombatActorData aCombatActorData)
    {
        SuperfanId = ((PlayerCombatActorData)aCombatActorData).SuperfanId;
        Rank = ((PlayerCombatActorData)aCombatActorData).Rank;

        base.FromData(aIndex, aCombatActorData);
    }

    protected override void PrepareVisual()
    {
        AnimationController.SetSkin(SuperfanId, Rank);
    }

    /// <summary>
    /// When a power ability is already activated, the actor skips input and goes straight to
    /// ReadyToAttack with the ability queued. Otherwise it waits for a target command, shows the
    /// ready visual and plays the ready sound.
    /// </summary>
    protected override void OnSpeedBarFilled()
    {
        if (mPowerAbilityController != null && mPowerAbilityController.IsPowerAbilityActivated)
        {
            ChangeFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack);
            QueuePowerAbility();
        }
        else
        {
            ChangeFlowStage(ECombatTeamMemberFlowStage.WaitingForInput);
            ShowReadyFeedback();
            ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanReadyToAttack", 0.9f);
        }
    }

    #endregion Initialization

    #region Implementations

    public override void PrepareToLaunchActions()
    {
        base.PrepareToLaunchActions();

        HidePowerAbilityFeedback();
    }

    /// <summary>
    /// Player actors never substitute another action, so the caller always gets false.
    /// </summary>
    public override bool FindAlternateActionAtIndex(int aIndex)
    {
        return false;
    }

    /// <summary>
    /// The flow stage and the action list are reset in every case. The idle timer reset and the
    /// showing of the speed bar happen only when aIndex is above 0.
    /// </summary>
    public override void OnNoActionAvailableAtIndex(int aIndex)
    {
        ChangeFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar);
        ActionList.Clear();

        if (aIndex > 0)
        {
            mSpeedController.ResetTimeSpentIdle();
            mSpeedController.ShowSpeedBar();
        }
    }

    /// <summary>
    /// A successful defense replaces the base hit effect entirely with the shield consume
    /// animation, the defend sound and the defend voice.
    /// </summary>
    protected override void PlayHitFxWithRandom(ECombatVfx aCombatVfx)
    {
        if (mDefenseController.IsDefenseSuccessful)
        {
            CombatDefenseTouchHandler.PlayConsumeAnimation();
            ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanDefend", 0.9f);
            PlayDefenseVoiceOver();
        }
        else
        {
            base.PlayHitFxWithRandom(aCombatVfx);
            ConManAudioManager.Instance.PlaySFX("sfx_battle_superfanTakeHit", 0.9f);
            PlayHitVoiceOver();
        }
    }

    /// <summary>
    /// After the base knockout, both visuals are hidden and the actor returns to FillingSpeedBar
    /// with its idle time reset. It then slides one unit along negative local x over 0.3 before the
    /// KO voice plays.
    /// </summary>
    protected override void KnockOut()
    {
        base.KnockOut();

        HideReadyFeedback();
        HidePowerAbilityFeedback();

        mSpeedController.ResetTimeSpentIdle();

        ChangeFlowStage(ECombatTeamMemberFlowStage.FillingSpeedBar);

        Vector3 aPos = transform.localPosition + new Vector3(-1, 0, 0);
        MoveTo(aPos, 0.3f);

        PlayKoVoiceOver();
    }

    public override void ReceiveTargetCommand(CombatTeamMember aTargetCombatTeamMember)
    {
        TargetCombatActor(aTargetCombatTeamMember);
        HideReadyFeedback();
    }

    /// <summary>
    /// Add appends without clearing the list, unlike OnPowerAbilityActivated, which clears queued
    /// actions before adding the power ability.
    /// </summary>
    private void TargetCombatActor(CombatTeamMember aTarget)
    {
        ChangeFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack);

        AbstractCombatActionData aCombatActionData = CombatSkillFactory.CreateSkillData(this, mAttackController.BasicAttackSkill, aTarget);
        ActionList.Add(aCombatActionData);
    }

    #endregion Implementations

    #region Defense

    /// <summary>
    /// Opens the player defense window.
    /// </summary>
    public void OpenDefenseWindow()
    {
        // The success flag is reset on every opening, so a success from an earlier window does not
        // carry over.
        ShowDefenseWindow();

        IsDefenseWindowOpened = true;
        mDefenseController.IsDefenseSuccessful = false;
    }

    /// <summary>
    /// Closes the player defense window.
    /// </summary>
    public void CloseDefenseWindow()
    {
        // After a successful touch this returns early, so the miss animation is not played and
        // IsDefenseWindowOpened stays true.
        if (mDefenseController.IsDefenseSuccessful)
        {
            return;
        }

        HideDefenseWindow();

        IsDefenseWindowOpened = false;
    }

    #endregion Defense

    #region Power

    /// <summary>
    /// The power visual is shown in every case, but the ability is queued here only in
    /// WaitingForInput or ReadyToAttack. In any other stage, OnSpeedBarFilled picks it up later
    /// through the controller's IsPowerAbilityActivated.
    /// </summary>
    protected override void OnPowerAbilityActivated()
    {
        base.OnPowerAbilityActivated();

        ShowPowerAbilityFeedback();

        if (!IsCurrentFlowStage(ECombatTeamMemberFlowStage.WaitingForInput) && !IsCurrentFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack))
        {
            return;
        }

        ChangeFlowStage(ECombatTeamMemberFlowStage.ReadyToAttack);

        // Clearing first drops a basic attack queued by ReceiveTargetCommand, so the power ability
        // takes its place instead of running after it.
        ClearQueuedActions();
        QueuePowerAbility();
        HideReadyFeedback();

        PowerUsage += 1;
    }

    private void QueuePowerAbility()
    {
        // The power ability skill data is built with a null target.
        AbstractCombatActionData anAbilityCombatActionData = CombatSkillFactory.CreateSkillData(this, mPowerAbilityController.PowerAbilitySkill, null);
        ActionList.Add(anAbilityCombatActionData);
    }

    /// <summary>
    /// Power drag start.
    /// </summary>
    private void OnCombatPowerMeterDragStarted()
    {
    }

    /// <summary>
    /// Power drag end.
    /// </summary>
    private void OnCombatPowerMeterDragEnded()
    {
    }

    #endregion Power

    public void ShowReadyFeedback()
    {
        // The object is activated before the animation starts, so the animation plays on a visible
        // object.
        ReadyVisual.gameObject.SetActive(true);
        ReadyVisual.PlayReadyAnimation();
    }

    public void HideReadyFeedback()
    {
        ReadyVisual.gameObject.SetActive(false);
    }

    #region DefenseWindow

    public void ShowDefenseWindow()
    {
        // Index is passed on to the touch handler's shield animation.
        CombatDefenseTouchHandler.ShowShieldAnimation(Index);
    }

    public void HideDefenseWindow()
    {
        // Closing an unused window is shown as a miss.
        CombatDefenseTouchHandler.PlayMissAnimation();
    }

    public void ActivateDefense()
    {
        CombatDefenseTouchHandler.PlayActivateAnimation();
    }

    /// <summary>
    /// Calls on the player touch the defense bar.
    /// </summary>
    public void OnDefenseVisualTouched()
    {
        // Only the first touch in an open window counts. It broadcasts the success message, sets
        // the flag and plays the activate animation, and later touches are ignored until
        // OpenDefenseWindow resets the flag.
        if (!IsDefenseWindowOpened)
        {
            return;
        }

        if (mDefenseController.IsDefenseSuccessful)
        {
            return;
        }

        Messenger.Broadcast("PlayerDefenseSuccessful");

        mDefenseController.IsDefenseSuccessful = true;

        ActivateDefense();
    }

    #endregion DefenseWindow

    #region PowerAbility

    public void ShowPowerAbilityFeedback()
    {
        PowerAbilityVisual.SetActive(true);
    }

    public void HidePowerAbilityFeedback()
    {
        PowerAbilityVisual.SetActive(false);
    }

    #endregion PowerAbility

    public override string ToString()
    {
        // Example: an actor with Index 2 gives "[PlayerCombatActor Index=2]".
        return "[PlayerCombatActor Index=" + Index + "]";
    }

    public override void StartDragging()
    {
        // Selection and release of a drag swap the ready visual between its select and ready-loop
        // animations.
        ReadyVisual.PlaySelectAnimation();
    }

    public override void EndDragging()
    {
        ReadyVisual.PlayReadyLoopAnimation();
    }

    public override void ShowAsTargeted()
    {
        // This reacts only while the power meter is being dragged, and it forwards pointer-enter
        // to a drag receiver on this object when one exists.
        if (BelmeZa.MonoSingleton<CombatPowerMeterOperator>.Instance.IsPowerMeterDrag)
        {
            CombatPowerMeterDragReceiver aDragReceiver = GetComponent<CombatPowerMeterDragReceiver>();
            if (aDragReceiver != null)
                aDragReceiver.OnPointerEnter();
        }
    }

    public override void ShowAsNotTargeted()
    {
        // It mirrors ShowAsTargeted and forwards pointer-exit under the same conditions.
        if (BelmeZa.MonoSingleton<CombatPowerMeterOperator>.Instance.IsPowerMeterDrag)
        {
            CombatPowerMeterDragReceiver aDragReceiver = GetComponent<CombatPowerMeterDragReceiver>();
            if (aDragReceiver != null)
                aDragReceiver.OnPointerExit();
        }
    }

    #region Voice Over

    private void PlayHitVoiceOver()
    {
        // The shared hurt line is skipped while either the shared hurt line or the shared defend
        // line is still playing, so they do not stack. The per-character hit line below always
        // plays.
        if (!ConManAudioManager.Instance.IsVoiceOverPlaying("wray_combat_superfan_defend") && !ConManAudioManager.Instance.IsVoiceOverPlaying("wray_combat_superfan_hurt"))
        {
            ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_hurt");
        }

        ConManAudioManager.Instance.PlayVoiceOver(GetSuperFanHitVoiceOver(SuperfanId));
    }

    private void PlayDefenseVoiceOver()
    {
        // Only the shared defend line is used here, with the same overlap check as
        // PlayHitVoiceOver; there is no per-character defend line.
        if (!ConManAudioManager.Instance.IsVoiceOverPlaying("wray_combat_superfan_hurt") && !ConManAudioManager.Instance.IsVoiceOverPlaying("wray_combat_superfan_defend"))
        {
            ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_defend");
        }
    }

    private void PlayKoVoiceOver()
    {
        // For an id with no mapping, the KO lookup returns an empty string, and that empty string
        // is what gets passed on.
        ConManAudioManager.Instance.PlayVoiceOver(GetSuperFanKoVoiceOver(SuperfanId));
    }

    /// <summary>
    /// Maps each listed superfan to its hit voice name; any id not listed falls through and returns
    /// string.Empty.
    /// </summary>
    private static string GetSuperFanHitVoiceOver(ESuperfan aSuperfanId)
    {
        string aVoice = string.Empty;

        switch (aSuperfanId)
        {
            case ESuperfan.AssistantPrincipalLewis:
                aVoice = "assistant_principal_lewis_get_hit";
                break;
            case ESuperfan.BrandyGentile:
                aVoice = "brandy_get_hit";
                break;
            case ESuperfan.FlamingAHoal:
                aVoice = "flamming_a_hoal_get_hit";
                break;
            case ESuperfan.GlennSmeary:
                aVoice = "glenn_smeary_get_hit";
                break;
            case ESuperfan.JessicaTheGreat:
                aVoice = "jessica_get_hit";
                break;
            case ESuperfan.LordOfTheSeth:
                aVoice = "lord_of_seth_get_hit";
                break;
            case ESuperfan.Prelene:
                aVoice = "prelene_get_hit";
                break;
            case ESuperfan.RichardTrimmings:
                aVoice = "richard_trimmings_get_hit";
                break;
            case ESuperfan.RustyPants:
                aVoice = "rusty_pants_get_hit";
                break;
            case ESuperfan.SakuraAi:
                aVoice = "sakura_get_hit";
                break;
            case ESuperfan.ScaryBarry:
                aVoice = "barrie_get_hit";
                break;
            case ESuperfan.TarraTina:
                aVoice = "tarra_tino_get_hit";
                break;
        }

        return aVoice;
    }

    /// <summary>
    /// Same mapping pattern as GetSuperFanHitVoiceOver, but for KO lines; unlisted ids return
    /// string.Empty.
    /// </summary>
    private static string GetSuperFanKoVoiceOver(ESuperfan aSuperfanId)
    {
        string aVoice = string.Empty;

        switch (aSuperfanId)
        {
            case ESuperfan.AssistantPrincipalLewis:
                aVoice = "assistant_principal_lewis_koed";
                break;
            case ESuperfan.BrandyGentile:
                aVoice = "brandy_koed";
                break;
            case ESuperfan.FlamingAHoal:
                aVoice = "flamming_a_hoal_koed";
                break;
            case ESuperfan.GlennSmeary:
                aVoice = "glenn_smeary_koed";
                break;
            case ESuperfan.JessicaTheGreat:
                aVoice = "jessica_koed";
                break;
            case ESuperfan.LordOfTheSeth:
                aVoice = "lord_of_seth_koed";
                break;
            case ESuperfan.Prelene:
                aVoice = "prelene_koed";
                break;
            case ESuperfan.RichardTrimmings:
                aVoice = "richard_trimmings_koed";
                break;
            case ESuperfan.RustyPants:
                aVoice = "rusty_pants_koed";
                break;
            case ESuperfan.SakuraAi:
                aVoice = "sakura_koed";
                break;
            case ESuperfan.ScaryBarry:
                aVoice = "barrie_koed";
                break;
            case ESuperfan.TarraTina:
                aVoice = "tarra_tino_koed";
                break;
        }

        return aVoice;
    }

    #endregion Voice Over
}
