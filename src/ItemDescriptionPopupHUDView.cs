/*
 * Fills a booth details popup in one of two layouts and keeps the live layout current. Template
 * mode shows static catalog numbers in the level editor container and starts nothing. Floor-object
 * mode reads ConventionFloorObject and SelectedVip from the controller, shows the convention
 * container, and chooses refresh coroutines by booth type, each ticking once per second.
 * SetConventionData starts those coroutines itself when the view is already enabled; otherwise it
 * sets mDataAllSet and leaves the start to OnEnable. The repair flow ends in
 * OnSpeedUpRepairConfirmed, reached from the controller's paid confirm or from the health loop
 * when repair time runs out, and it stops all coroutines and resumes cash only.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

using com.garrarel.conman.booth.type;
using System.Collections.Generic;

using com.garrarel.conman.buff.type;

/// <summary>
/// Reaches its controller through the base class's mController; the controller owns the chosen
/// booth and VIP, and this view reads them through the Controller property.
/// </summary>
public class ItemDescriptionPopupHUDView : BaseView
{
    #region Inspector

    /// <summary>
    /// The two roots are exclusive: each SetFloorObjectDescription overload activates one and
    /// deactivates the other.
    /// </summary>
    [Header("Main GameObject Container")]
    [Space(10)]
    public GameObject m_LevelEditorContainer;
    public GameObject m_ConventionContainer;

    //Level Editor Container
    [Header("LevelEditor Toggleable")]
    public GameObject m_LevelEditorCashCapacityContainer;
    public GameObject m_LevelEditorToiletsCapacityContainer;
    public GameObject m_LevelEditorGarbageBinsCapacityContainer;
    public GameObject m_LevelEditorHpContainer;
    public GameObject m_LevelEditorBuildingInfoContainer;
    public GameObject m_LevelEditorDescriptionContainer;
    public GameObject m_LevelEditorDecoBuffContainer;
    /// <summary>
    /// Indexed in parallel with m_LevelEditorDecoBuffEntryTextList, so the text list must have an
    /// entry at every index that receives a buff.
    /// </summary>
    public List<GameObject> m_LevelEditorDecoBuffEntryContainerList;

    //Convention Floor Object Container
    [Header("Convention Toggleable")]
    public GameObject m_ConventionDescriptionContainer;
    public GameObject m_ConventionToiletsCapacityContainer;
    public GameObject m_ConventionGarbageBinsCapacityContainer;
    public GameObject m_ConventionVipBuffContainer;
    public GameObject m_ConventionCashCapacityContainer;
    public GameObject m_ConventionHpContainer;
    public GameObject m_ConventionRepairContainer;
    public GameObject m_ConventionConfirmButtonsContainer;
    public GameObject m_ConventionDecoBuffContainer;
    public GameObject m_ConventionDecoBuffSpacingLineContainer;
    /// <summary>
    /// Indexed in parallel with m_ConventionDecoBuffEntryTextList in the same way as the level
    /// editor lists.
    /// </summary>
    public List<GameObject> m_ConventionDecoBuffEntryContainerList;

    [Header("Global Members")]
    public Text m_BoothNameText;
    public Text m_BoothTypeText;

    //Level Editor
    [Header("LevelEditor Members")]
    public Text m_LevelEditorCashCapacityText;
    public Text m_LevelEditorToiletCapacityText;
    public Text m_LevelEditorGarbageBinsCapacityText;
    public Text m_LevelEditorMaxHpText;
    public Text m_LevelEditorBuildingTimeText;
    public Text m_LevelEditorDescriptionText;
    public Text m_LevelEditorDecoBuffTitleText;
    public List<Text> m_LevelEditorDecoBuffEntryTextList;

    //Convention Floor Object
    [Header("Convention Members")]
    public Text m_ConventionDescriptionText;
    public Text m_ConventionToiletCapacityText;
    public Text m_ConventionGarbageBinsCapacityText;
    public Text m_ConventionVipBuffDescriptionText;
    public Text m_ConventionSelectedVipTimeLeft;
    public Text m_ConventionCashCapacityText;
    /// <summary>
    /// The parent of this slider is hidden when the booth's money cap is removed, since only the
    /// bank amount is shown then.
    /// </summary>
    public SliderIgloo m_ConventionCashCapacitySlider;
    public Text m_ConventionHPText;
    public SliderIgloo m_ConventionHPSlider;
    /// <summary>
    /// Enabled while the cash-and-health loop runs; disabled once the HP slider reaches its maximum
    /// or the repair completes.
    /// </summary>
    public Animator m_ConventionHpAnimator;
    /// <summary>
    /// Both repair price labels always get the same text, and the controller recolours both
    /// together each frame.
    /// </summary>
    public Text m_ConventionRepairButtonPrice;
    public Text m_ConventionConfirmRepairButtonPrice;
    public Text m_ConventionDecoBuffTitleText;
    public List<Text> m_ConventionDecoBuffEntryTextList;

    [Header("Localization")]
    public Text m_CashCapacityLabel;
    public Text m_HpLabel;
    public Text m_BuildInLabel;
    public Text m_CapacityLabel;
    public Text m_Capacity2Label;
    public Text m_VipBuffLabel;
    public Text m_RepairBtnLabel;
    public Text m_ConfirmRepairBtnLabel;
    public Text m_CancelRepairBtnLabel;

    #endregion Inspector

    /// <summary>
    /// mDataAllSet means SetConventionData finished while the object was inactive, so OnEnable must
    /// start the refresh coroutines. mEnabled means OnEnable already ran, so SetConventionData
    /// starts them itself.
    /// </summary>
    private bool mDataAllSet;
    private bool mEnabled;

    /// <summary>
    /// These record which coroutines OnEnable should start for the current booth; SetConventionData
    /// clears all four before setting any.
    /// </summary>
    private bool mShouldUpdateCash;
    private bool mShouldUpdateHealth;
    private bool mShouldUpdateToilet;
    private bool mShouldUpdateGarbage;

    /// <summary>
    /// OnEnable never clears mDataAllSet, so activating the popup again after HidePopup, which
    /// stops the coroutines, starts the same set again until SetConventionData runs.
    /// </summary>
    protected void OnEnable()
    {
        if (mDataAllSet)
        {
            // Health takes priority because UpdateCashAndHealthRoutine also refreshes cash, and
            // the early return skips the toilet and garbage checks.
            if (mShouldUpdateHealth)
            {
                StartCoroutine(UpdateCashAndHealthRoutine());
                return;
            }
            else if (mShouldUpdateCash)
            {
                StartCoroutine(UpdateCashRoutine());

                // Only the cash-only path starts the VIP timer; a VIP booth needing repair gets no
                // timer refresh here.
                if (Controller.ConventionFloorObject.BoothController.BoothType == EBoothType.Vip)
                {
                    StartCoroutine(UpdateVipTimerRoutine());
                }
            }
            // Only toilet and garbage bin booths set these flags, and their branches return before
            // the cash flag is set, so each of these loops runs alone.
            if (mShouldUpdateToilet)
            {
                StartCoroutine(UpdateToiletRoutine());
            }

            if (mShouldUpdateGarbage)
            {
                StartCoroutine(UpdateGarbageBinRoutine());
            }
        }
        // ToggleAllConventionContainerOff later overwrites this with isActiveAndEnabled, so it
        // reflects the state when the last data was set.
        mEnabled = true;
    }

    protected override void Destroy()
    {
    }

    /// <summary>
    /// The model callbacks do nothing; every displayed value is read through the controller
    /// instead.
    /// </summary>
    public override void OnModelInitialized(BaseModel aModel)
    {

    }

    public override void OnModelReady(BaseModel aModel)
    {

    }

    public override void OnModelUpdated(BaseModel aModel)
    {

    }

    /// <summary>
    /// Sets only the fixed labels; booth-specific text is written by the SetFloorObjectDescription
    /// overloads.
    /// </summary>
    protected override void Localize()
    {
        m_CashCapacityLabel.text = EUiStringId.GetString(EUiStringId.Item_Description_Popup_Hud_Cash_Capacity);
        m_HpLabel.text = EUiStringId.GetString(EUiStringId.Item_Description_Popup_Hud_Hp);
        m_BuildInLabel.text = EUiStringId.GetString(EUiStringId.Item_Description_Popup_Hud_Build_In);
        m_CapacityLabel.text = EUiStringId.GetString(EUiStringId.Item_Description_Popup_Hud_Capacity_Toilet);
        m_Capacity2Label.text = EUiStringId.GetString(EUiStringId.Item_Description_Popup_Hud_Capacity_Toilet);
        m_VipBuffLabel.text = EUiStringId.GetString(EUiStringId.Vip_Buff_Label);
        m_RepairBtnLabel.text = EUiStringId.GetString(EUiStringId.Ui_Repair_Button);
        m_ConfirmRepairBtnLabel.text = EUiStringId.GetString(EUiStringId.Ui_Shop_Confrimation);
        m_CancelRepairBtnLabel.text = EUiStringId.GetString(EUiStringId.General_Button_Cancel);

    }

    protected override void OnStart()
    {
        // Starts hidden; the popup appears only through DisplayPopup.
        this.Controller.HidePopup();
    }

    /// <summary>
    /// The as-cast gives null when mController is another type, and every member read through this
    /// property would then throw.
    /// </summary>
    private ItemDescriptionPopupHUDController Controller { get { return this.mController as ItemDescriptionPopupHUDController; } }

    #region Main Content Methods

    /// <summary>
    /// Template mode: every value comes from aBoothTemplate, no coroutine starts, and none of the
    /// refresh flags change.
    /// </summary>
    public void SetFloorObjectDescription(AbstractBooth aBoothTemplate)
    {
        this.m_LevelEditorContainer.SetActive(true);
        this.m_ConventionContainer.SetActive(false);

        SetNameAndType(LocalizationDriver.Instance.GetStringOrElse(aBoothTemplate.nameLocalizationId), aBoothTemplate);
        SetLevelEditorData(aBoothTemplate);
    }

    /// <summary>
    /// Floor-object mode: the convention container is activated first so the rows toggled in
    /// SetConventionData show inside it.
    /// </summary>
    public void SetFloorObjectDescription()
    {
        this.m_LevelEditorContainer.SetActive(false);
        this.m_ConventionContainer.SetActive(true);

        // The name comes from the BoothController template, but the type and layout come from the
        // floor object's own template.
        SetNameAndType(LocalizationDriver.Instance.GetStringOrElse(this.Controller.ConventionFloorObject.BoothController.Template.nameLocalizationId), this.Controller.ConventionFloorObject.Template, true);
        
        SetConventionData();
    }

    /// <summary>
    /// The VIP name replaces aName only for a VIP-type template in floor-object mode with a
    /// selected VIP; template mode always shows aName. The type line is empty for None and
    /// otherwise comes from GetLocalizedBoothTypeString.
    /// </summary>
    private void SetNameAndType(string aName, AbstractBooth aTemplate, bool aFromConvention = false)
    {
        //Name
        m_BoothNameText.text = ((EBoothType)aTemplate.boothType == EBoothType.Vip && aFromConvention && this.Controller.SelectedVip != null)
                            ? this.Controller.VipName
                            : aName;
        //Type
        if ((EBoothType)aTemplate.boothType == EBoothType.None)
        {
            m_BoothTypeText.text = string.Empty;
        }
        else
        {
            m_BoothTypeText.text = GetLocalizedBoothTypeString(aTemplate);
        }
    }

    /// <summary>
    /// For Generic booths the theme string is returned in place of the type string; every other
    /// type returns its type string.
    /// </summary>
    private string GetLocalizedBoothTypeString(AbstractBooth aAbstractBooth)
    {
        return ((EBoothType)aAbstractBooth.boothType) != EBoothType.Generic ?
            LocalizationUtil.GetLocalizedBoothType((EBoothType)aAbstractBooth.boothType)
            : LocalizationUtil.GetLocalizedBoothTheme((EBoothTheme)aAbstractBooth.boothTheme);
    }

    #endregion Main Content Methods

    #region Custom Content Methods

    private void SetLevelEditorData(AbstractBooth aBoothTemplate)
    {
        // Clears every optional row first, since the same view is reused for templates of
        // different types.
        ToggleAllLevelEditorContainerOff();

        // Deco Buff Data
        if ((EBoothType)aBoothTemplate.boothType == EBoothType.Decoration)
        {
            this.m_LevelEditorDescriptionContainer.SetActive(false);

            // Get Buffs Data
            List<DecorationBuff> buffTemplateList = TemplateManager.Instance.GetTemplateList<DecorationBuff>();
            // The as-cast gives null for a Decoration-type template that is not a DecorationBooth,
            // and reading buffs on it then throws.
            DecorationBooth decoTemplate = aBoothTemplate as DecorationBooth;
            List<BuffDescription> buffDescList = decoTemplate.buffs.CreateListNonNull(buffReferenceId =>
            {
                // Find returns null when no decoration buff has this reference id, and reading
                // enabled on it then throws. Disabled buffs return null, which CreateListNonNull
                // is expected to drop.
                DecorationBuff buffTemplate = buffTemplateList.Find(template => template.referenceIdentifier == buffReferenceId);
                if (!buffTemplate.enabled)
                {
                    return null;
                }

                // The template value is narrowed to float before it reaches the format string.
                return new BuffDescription(
                    (EDecorationBuff)buffTemplate.buffType,
                    (float) buffTemplate.value,
                    buffTemplate.interval,
                    buffTemplate.nameLocalizationId
                );
            });


            // Update UI Container Data
            for (int buffIndex = 0; buffIndex < m_LevelEditorDecoBuffEntryContainerList.Count; buffIndex++)
            {
                GameObject buffEntryContainer = m_LevelEditorDecoBuffEntryContainerList[buffIndex];

                // Slots past the buff count are hidden and buffs past the slot count are not
                // shown. For example, 2 buffs and 4 slots fill slots 0 and 1 and hide 2 and 3.
                if (buffIndex >= buffDescList.Count)
                {
                    buffEntryContainer.SetActive(false);
                    continue;
                }

                BuffDescription buffDescription = buffDescList[buffIndex];
                Text buffEntryText = m_LevelEditorDecoBuffEntryTextList[buffIndex];

                string buffName = LocalizationDriver.Instance.GetStringOrElse(buffDescription.NameLocalizationId);
                // The localized buff name is a format string: {0} is the value and {1} is the
                // interval.
                buffEntryText.text = string.Format(buffName, buffDescription.Value, buffDescription.Interval);

                buffEntryContainer.SetActive(true);
            }
            // The whole buff section is hidden when the list is empty, which includes the case
            // where every buff was disabled and dropped.
            this.m_LevelEditorDecoBuffContainer.SetActive(buffDescList.Count > 0);
        }
        else
        {
            // Non-decoration templates show build time in place of buffs.
            this.m_LevelEditorDecoBuffContainer.SetActive(false);

            // Set building information for non-deco booth
            m_LevelEditorBuildingTimeText.text = TimeFormatUtil.FormatTimeFromValue(aBoothTemplate.buildingTime);
            this.m_LevelEditorBuildingInfoContainer.SetActive(true);
        }

        // Adds the one type-specific row; decoration and VIP templates get none beyond what was
        // set above.
        switch ((EBoothType)aBoothTemplate.boothType)
        {
            case EBoothType.Decoration:
                //Nothing Else to do for Decoration
                break;
            case EBoothType.Vip:
                //Nothing Else to do for VIP
                
                break;
            case EBoothType.Toilet:
                m_LevelEditorToiletCapacityText.text =  aBoothTemplate.attendeeCapacity.ToString();
                m_LevelEditorToiletsCapacityContainer.SetActive(true);
                break;
            // Garbage bin capacity is a fixed label chosen by reference id rather than a number
            // read from the template.
            case EBoothType.GarbageBin:
                m_LevelEditorGarbageBinsCapacityText.text = GetGarbageBinCapacity(aBoothTemplate.referenceId);
                m_LevelEditorGarbageBinsCapacityContainer.SetActive(true);
                break;
            // Every type without its own case lands here, including Shelf, Generic and None.
            default:
                // Cash capacity is sales times income. For example, 20 maximum sales at 15 income
                // per sale shows 300.
                m_LevelEditorCashCapacityText.text =  LocalizationUtil.Format(aBoothTemplate.maximumSales * aBoothTemplate.incomePerSale);
                m_LevelEditorCashCapacityContainer.SetActive(true);

                // Shelves show cash capacity but no HP row.
                if ((EBoothType)aBoothTemplate.boothType == EBoothType.Shelf)
                    break;

                // Max health is the template value, written without number formatting.
                m_LevelEditorMaxHpText.text =  aBoothTemplate.health.ToString();
                m_LevelEditorHpContainer.SetActive(true);
                break;
        }
    }

    private static string GetGarbageBinCapacity(int aBoothReferenceIdentifier)
    {
        // These reference ids map to fixed low, medium and high capacity labels; any other id
        // shows an empty string.
        switch (aBoothReferenceIdentifier)
        {
            case 36:
                return EUiStringId.GetString(EUiStringId.Ui_Buff_Capacity_Low);
            case 37:
                return EUiStringId.GetString(EUiStringId.Ui_Buff_Capacity_Medium);
            case 38:
                return EUiStringId.GetString(EUiStringId.Ui_Buff_Capacity_High);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Lays out the convention rows for the current floor object and picks its refresh mode. The
    /// checks run in a fixed order: decoration, VIP without a selected VIP, toilet, garbage bin,
    /// then cash for every other type, then the VIP and shelf exits, and finally health and repair.
    /// Each branch that returns must set mDataAllSet or start its coroutines before it does.
    /// </summary>
    private void SetConventionData()
    {
        // Clears every refresh flag so a booth shown earlier in this popup cannot leak its refresh
        // mode into this one.
        mShouldUpdateCash = false;
        mShouldUpdateHealth = false;
        mShouldUpdateToilet = false;
        mShouldUpdateGarbage = false;

        // This also resets mDataAllSet and sets mEnabled from the current active state, so a call
        // while the popup stays visible starts its coroutines directly.
        ToggleAllConventionContainerOff();

        //Description
        m_ConventionDescriptionText.text = LocalizationDriver.Instance.GetStringOrElse(this.Controller.ConventionFloorObject.Template.descriptionLocalizationId);
        // The description and spacing line are shown by default and hidden again only in the
        // decoration case below.
        m_ConventionDescriptionContainer.SetActive(true);
        m_ConventionDecoBuffSpacingLineContainer.SetActive(true);

        // Buff Description
        List<BuffDescription> boothBuffDescList = this.Controller.ConventionFloorObject.BoothController.GetActiveBuffDescriptionList();

        // Uses the same slot rule as the template buff list, but with the booth's active buffs at
        // this moment; no coroutine refreshes these rows later.
        for (int buffIndex = 0; buffIndex < m_ConventionDecoBuffEntryContainerList.Count; buffIndex++)
        {
            GameObject buffEntryContainer = m_ConventionDecoBuffEntryContainerList[buffIndex];

            if (buffIndex >= boothBuffDescList.Count)
            {
                buffEntryContainer.SetActive(false);
                continue;
            }

            BuffDescription buffDescription = boothBuffDescList[buffIndex];
            Text buffEntryText = m_ConventionDecoBuffEntryTextList[buffIndex];

            string buffName = LocalizationDriver.Instance.GetStringOrElse(buffDescription.NameLocalizationId);
            buffEntryText.text = string.Format(buffName, buffDescription.Value, buffDescription.Interval);

            buffEntryContainer.SetActive(true);
        }
        m_ConventionDecoBuffContainer.SetActive(boothBuffDescList.Count > 0);

        // Decoration booths and VIP booths without a VIP show only the buff rows and start no
        // refresh.
        switch ((EBoothType)this.Controller.ConventionFloorObject.Template.boothType)
        {
            case EBoothType.Decoration:
                m_ConventionDescriptionContainer.SetActive(false);
                m_ConventionDecoBuffSpacingLineContainer.SetActive(false);
                mDataAllSet = true;
                return;
            case EBoothType.Vip:
                if (this.Controller.SelectedVip == null)
                {
                    mDataAllSet = true;
                    return;
                }
                break;
        }

        // Shows visitors in use over capacity, for example 3/8, and sets only the toilet flag, so
        // UpdateToiletRoutine is started by OnEnable.
        if ((EBoothType)this.Controller.ConventionFloorObject.Template.boothType == EBoothType.Toilet)
        {
            m_ConventionToiletCapacityText.text = string.Concat(
                this.Controller.ConventionFloorObject.BoothController.VisitorsSystem.VisitorsInUseCount,
                "/",
                this.Controller.ConventionFloorObject.BoothController.VisitorsSystem.Capacity);
            m_ConventionToiletsCapacityContainer.SetActive(true);

            mDataAllSet = true;
            mShouldUpdateToilet = true;
            return;
        }

        if ((EBoothType)this.Controller.ConventionFloorObject.Template.boothType == EBoothType.GarbageBin)
        {
            // The cast assumes every booth of GarbageBin type has a GarbageBin controller;
            // otherwise it throws.
            GarbageBin garbageBin = (GarbageBin)this.Controller.ConventionFloorObject.BoothController;
            m_ConventionGarbageBinsCapacityText.text = string.Concat(
                (int)garbageBin.LitterQuantity,
                "/",
                (int)garbageBin.LitterCapacity);
            m_ConventionGarbageBinsCapacityContainer.SetActive(true);
            mDataAllSet = true;
            mShouldUpdateGarbage = true;
            return;
        }

        // Without a cap, cash shows only the bank amount and the slider's parent is hidden, since
        // there is no maximum to measure against.
        if (this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoneyCapRemoved)
        {
            m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank);
            m_ConventionCashCapacitySlider.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // With a cap, the text reads bank over maximum, for example 120/300, and the slider
            // takes NormalizedBank.
            m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank) + "/" + LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoney, 0);
            m_ConventionCashCapacitySlider.value = this.Controller.ConventionFloorObject.BoothController.Merchand.NormalizedBank;
            m_ConventionCashCapacitySlider.transform.parent.gameObject.SetActive(true);
        }
        m_ConventionCashCapacityContainer.SetActive(true);

        // Every type that reaches this point refreshes cash; the VIP, shelf and health paths below
        // differ only in what else they show and start.
        mShouldUpdateCash = true;
        
        if ((EBoothType)this.Controller.ConventionFloorObject.Template.boothType == EBoothType.Vip)
        {
            // Both reads go through SelectedVip, which the VIP case above has already checked is
            // set.
            m_ConventionVipBuffDescriptionText.text = this.Controller.VipBuffDescription;
            m_ConventionSelectedVipTimeLeft.text = TimeFormatUtil.FormatTimeFromValue(this.Controller.VipContractsRemainingTime);
            m_ConventionVipBuffContainer.SetActive(true);

            // VIP and shelf booths stop here and never show health or repair.
            if (mEnabled)
            {
                StartCoroutine(UpdateCashRoutine());

                if (Controller.ConventionFloorObject.BoothController.BoothType == EBoothType.Vip )
                {
                    StartCoroutine(UpdateVipTimerRoutine());
                }
            }
            else
            {
                // When inactive, OnEnable later starts cash and, for a VIP booth controller, the
                // VIP timer from these same flags.
                mDataAllSet = true;
            }
            return;
        }

        if ((EBoothType)this.Controller.ConventionFloorObject.Template.boothType == EBoothType.Shelf)
        {
            if (mEnabled)
            {
                StartCoroutine(UpdateCashRoutine());
            }
            else
            {
                mDataAllSet = true;
            }
            
            return;
        }

        //Health
        m_ConventionHPText.text = string.Concat(
            this.GetBoothCurrentHealth(this.Controller.ConventionFloorObject),
            "/",
            this.Controller.ConventionFloorObject.Template.health);
        // Truncated current health over the template maximum, for example 47/100, with the slider
        // at NormalizedHealth.
        m_ConventionHPSlider.value = this.Controller.ConventionFloorObject.BoothController.Health.NormalizedHealth;
        m_ConventionHpContainer.SetActive(true);

        // While damaged, the repair row replaces the cash row. A price of zero or less shows the
        // free text.
        if (!this.Controller.ConventionFloorObject.BoothController.Health.IsAtMaxHealth)
        {
            int price = EconomyModule.Instance.GetRepairCostForRemainingTime(this.Controller.ConventionFloorObject.RemainingRepairTime);
            string priceLabel = price <= 0 ? EconomyModule.Instance.FreeText : LocalizationUtil.Format(price);
            m_ConventionRepairButtonPrice.text = m_ConventionConfirmRepairButtonPrice.text = priceLabel;

            m_ConventionRepairContainer.SetActive(true);
            m_ConventionCashCapacityContainer.SetActive(false);

            mShouldUpdateHealth = true;
        }

        // When enabled, the cash-and-health loop starts whether the booth is damaged or not; when
        // inactive, the choice is left to OnEnable's flags.
        if (mEnabled)
        {
            StartCoroutine(UpdateCashAndHealthRoutine());
        }
        else
        {
            mDataAllSet = true;
        }
    }

    /// <summary>
    /// Loops until StopAllCoroutines runs or the popup's GameObject is deactivated. Each pass
    /// checks MaxMoneyCapRemoved but never shows or hides the slider's parent, so that stays as
    /// SetConventionData left it.
    /// </summary>
    private IEnumerator UpdateCashRoutine()
    {
        // One suspend object is reused for every wait, giving one refresh per second in the
        // convention time context.
        var suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1.0f);

        while (true)
        {
            if (this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoneyCapRemoved)
            {
                m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank);
            }
            else
            {
                m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank) + "/" + LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoney, 0);
                m_ConventionCashCapacitySlider.value = this.Controller.ConventionFloorObject.BoothController.Merchand.NormalizedBank;
            }

            yield return suspend;
        }
    }

    /// <summary>
    /// Writes cash, health and both repair price labels each second. The first pass runs at once on
    /// start, so a booth whose remaining repair time is already zero completes before any wait.
    /// </summary>
    private IEnumerator UpdateCashAndHealthRoutine()
    {
        m_ConventionHpAnimator.enabled = true;

        var suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1.0f);

        while (true)
        {
            if (this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoneyCapRemoved)
            {
                m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank);
            }
            else
            {
                m_ConventionCashCapacityText.text = LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.Bank) + "/" + LocalizationUtil.Format(this.Controller.ConventionFloorObject.BoothController.Merchand.MaxMoney, 0);
                m_ConventionCashCapacitySlider.value = this.Controller.ConventionFloorObject.BoothController.Merchand.NormalizedBank;
            }

            m_ConventionHPText.text = this.GetBoothCurrentHealth(this.Controller.ConventionFloorObject) + "/" + this.Controller.ConventionFloorObject.Template.health;
            m_ConventionHPSlider.value = this.Controller.ConventionFloorObject.BoothController.Health.NormalizedHealth;

            // The HP animator runs until the slider reaches its maximum.
            if (m_ConventionHPSlider.value >= m_ConventionHPSlider.maxValue)
            {
                m_ConventionHpAnimator.enabled = false;
            }
            
            int price = EconomyModule.Instance.GetRepairCostForRemainingTime(this.Controller.ConventionFloorObject.RemainingRepairTime);
            string priceLabel = price <= 0 ? EconomyModule.Instance.FreeText : LocalizationUtil.Format(price);
            m_ConventionRepairButtonPrice.text = m_ConventionConfirmRepairButtonPrice.text = priceLabel;

            // When repair time runs out on its own, this takes the same completion path as a paid
            // speed-up, which also stops this coroutine.
            if (this.Controller.ConventionFloorObject.RemainingRepairTime <= 0)
            {
                this.OnSpeedUpRepairConfirmed();
                yield break;
            }            

            yield return suspend;
        }
    }

    /// <summary>
    /// Refreshes from VipContractSecondReminaing, while the first write in SetConventionData uses
    /// VipContractsRemainingTime.
    /// </summary>
    private IEnumerator UpdateVipTimerRoutine()
    {
        var suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1.0f);

        while(true)
        {
            m_ConventionSelectedVipTimeLeft.text = TimeFormatUtil.FormatTimeFromValue(this.Controller.VipContractSecondReminaing);
            yield return suspend;
        }
    }

    /// <summary>
    /// Repeats the toilet write from SetConventionData each second until coroutines are stopped or
    /// the popup is deactivated.
    /// </summary>
    private IEnumerator UpdateToiletRoutine()
    {
        var suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1.0f);

        while (true)
        {
            m_ConventionToiletCapacityText.text = string.Concat(
                this.Controller.ConventionFloorObject.BoothController.VisitorsSystem.VisitorsInUseCount,
                "/",
                this.Controller.ConventionFloorObject.BoothController.VisitorsSystem.Capacity);

            yield return suspend;
        }
    }

    private IEnumerator UpdateGarbageBinRoutine()
    {
        var suspend = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention, 1.0f);
        // The bin is cast once and reused for the coroutine's lifetime.
        GarbageBin garbageBin = (GarbageBin)this.Controller.ConventionFloorObject.BoothController;

        while (true)
        {
            m_ConventionGarbageBinsCapacityText.text = string.Concat(
                (int)garbageBin.LitterQuantity,
                "/",
                (int)garbageBin.LitterCapacity);

            yield return suspend;
        }
    }

    private int GetBoothCurrentHealth(ConventionFloorObject aBooth)
    {
        // Health is truncated to a whole number for display; for example, 47.9 shows as 47.
        return (int)aBooth.BoothController.Health.CurrentHealth;
    }

    /// <summary>
    /// Leaves the deco buff container alone, since SetLevelEditorData sets it on both of its
    /// branches.
    /// </summary>
    private void ToggleAllLevelEditorContainerOff()
    {
        m_LevelEditorCashCapacityContainer.SetActive(false);
        m_LevelEditorToiletsCapacityContainer.SetActive(false);
        m_LevelEditorGarbageBinsCapacityContainer.SetActive(false);
        m_LevelEditorHpContainer.SetActive(false);
        m_LevelEditorBuildingInfoContainer.SetActive(false);
        m_LevelEditorDescriptionContainer.SetActive(false);
    }

    /// <summary>
    /// Hides every convention row except the deco buff spacing line, which SetConventionData turns
    /// on again right after.
    /// </summary>
    private void ToggleAllConventionContainerOff()
    {
        mEnabled = isActiveAndEnabled;
        mDataAllSet = false;

        m_ConventionDescriptionContainer.SetActive(false);
        m_ConventionToiletsCapacityContainer.SetActive(false);
        m_ConventionGarbageBinsCapacityContainer.SetActive(false);
        m_ConventionVipBuffContainer.SetActive(false);
        m_ConventionCashCapacityContainer.SetActive(false);
        m_ConventionHpContainer.SetActive(false);
        m_ConventionRepairContainer.SetActive(false);
        m_ConventionConfirmButtonsContainer.SetActive(false);
        m_ConventionDecoBuffContainer.SetActive(false);
    }

    /// <summary>
    /// Shows either the repair button or the confirm and cancel pair, never both.
    /// </summary>
    public void ToggleRepairStatus(bool aDisplayConfirmButton)
    {
        m_ConventionRepairContainer.SetActive(!aDisplayConfirmButton);
        m_ConventionConfirmButtonsContainer.SetActive(aDisplayConfirmButton);
    }

    /// <summary>
    /// Called by the controller after a paid speed-up and by the cash-and-health loop when repair
    /// time reaches zero.
    /// </summary>
    public void OnSpeedUpRepairConfirmed()
    {
        // Stops every refresh, including the VIP timer and the toilet and garbage loops, and then
        // restarts only cash.
        this.StopAllCoroutines();

        // Hides both repair rows and shows cash again, the same layout an undamaged booth gets.
        this.m_ConventionRepairContainer.SetActive(false);
        this.m_ConventionConfirmButtonsContainer.SetActive(false);
        this.m_ConventionCashCapacityContainer.SetActive(true);

        // Shows full health directly rather than reading it back from the booth.
        this.m_ConventionHPText.text = this.Controller.ConventionFloorObject.Template.health + "/" + this.Controller.ConventionFloorObject.Template.health;
        this.m_ConventionHPSlider.value = this.m_ConventionHPSlider.maxValue;
        this.m_ConventionHpAnimator.enabled = false;

        this.StartCoroutine(UpdateCashRoutine());
    }

    #endregion Custom Content Methods
}
