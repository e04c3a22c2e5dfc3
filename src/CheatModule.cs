/*
 * Collects developer cheats into categories and feeds one category at a time to a CheatConsole.
 * OnModuleReady registers for updates, subscribes to SaveStateLoaded and adds the permanent
 * cheats. Each save-state load adds the account cheats, which are tracked in mAccountCheatList and
 * removed again by OnSaveStateUnloaded. Every add and remove goes through AddCheat or
 * RemoveCheatFromCategory, which keep mCheatListByCategoryMap, the Priority-sorted
 * mCheatCategoryList and mCheatCategoryIndex in step and redraw the console when the shown
 * category changes. A console is only attached through LoadCheatConsole, whose calls compile only
 * where CHEATS is defined; until then F2 and every redraw do nothing. The remaining methods are
 * cheat handlers, mostly forwarding to game singletons.
 */
using DG.Tweening;
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using com.garrarel.conman.booth.type;

public class CheatModule : AbstractModule<CheatModule>, IUpdatable
{
    /// <summary>
    /// These match the three handler shapes registered below: a plain action, one that receives the
    /// typed input text, and one that receives the new toggle state.
    /// </summary>
    public delegate void Callback();
    public delegate void InputCallback(String aValue);
    public delegate void ToggleCallback(Boolean aValue);

    /// <summary>
    /// Categories that currently hold at least one cheat, kept sorted by Priority;
    /// mCheatCategoryIndex indexes into this list.
    /// </summary>
    private readonly List<ECheatCategory> mCheatCategoryList = new List<ECheatCategory>();
    /// <summary>
    /// Cheats per category. An entry exists only while its list is non-empty, and every key also
    /// appears in mCheatCategoryList.
    /// </summary>
    private readonly Dictionary<ECheatCategory, List<AbstractCheat>> mCheatListByCategoryMap = new Dictionary<ECheatCategory, List<AbstractCheat>>();
    /// <summary>
    /// Cheats to drop when the save state unloads: every cheat added in OnSaveStateLoaded plus the
    /// four convention toggles from AddPermanentCheats.
    /// </summary>
    private readonly List<AbstractCheat> mAccountCheatList = new List<AbstractCheat>();

    private CheatConsole mCheatConsole;

    /// <summary>
    /// Position in mCheatCategoryList of the category the console shows; it only means something
    /// while that list is non-empty.
    /// </summary>
    private Int32 mCheatCategoryIndex;

    /// <summary>
    /// Flipped by the Attendants Flow and Attendants Tsunami toggles; their starting values also
    /// seed those toggles' initial state.
    /// </summary>
    public Boolean IsAttendantsFlowOn = true;
    public Boolean IsAttendantsTsunamiOn;

    /// <summary>
    /// The running save-stress loop, kept so a toggle can stop it; both save-stress toggles share
    /// this one field.
    /// </summary>
    private IEnumerator mSavingCoroutine;

    /// <summary>
    /// The running touch-polling loop, kept so its toggle can stop it.
    /// </summary>
    private IEnumerator mCheckForUICoroutine;

    /// <summary>
    /// Shadow objects found on the first Toggle Shadows use and reused by every later use.
    /// </summary>
    private readonly List<GameObject> mMeshRendererCache = new List<GameObject>();
    //==========================================================================================
    // MONO
    //==========================================================================================

    protected override void Destroy()
    {
        // Checks IsInstantiated first, so the unsubscribe only runs when a SaveModule instance
        // exists.
        if (MonoSingleton<SaveModule>.IsInstantiated)
        {
            MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        }

        // The registry is cleared before the console check, so it is emptied even when no console
        // was ever loaded.
        mCheatListByCategoryMap.Clear();
        mCheatCategoryList.Clear();

        if (mCheatConsole == null)
        {
            return;
        }

        // The three console events are detached before its GameObject is destroyed, so the console
        // can no longer call back into this module.
        mCheatConsole.CloseRequested -= HideCheatConsole;
        mCheatConsole.PreviousCategoryRequested -= OnPreviousCategoryRequested;
        mCheatConsole.NextCategoryRequested -= OnNextCategoryRequested;

        Destroy(mCheatConsole.gameObject);
        mCheatConsole = null;
    }

    protected override void OnModuleReady()
    {
        // Registering with UpdateManager is what makes OnUpdate run, and with it the F2 shortcut.
        MonoSingleton<UpdateManager>.Instance.Register(this);

        // Account cheats are added per save state through this event, not here.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateLoaded;

        AddPermanentCheats();

        // Compiled out unless CHEATS is defined, because ShowForeground is conditional.
        ShowForeground();
    }

    /// <summary>
    /// The foreground, over every screen for the whole run, holds the cheat button; like
    /// LoadCheatConsole, only a build with the CHEATS symbol shows it.
    /// </summary>
    [Conditional("CHEATS")]
    private static void ShowForeground()
    {
        ConManScreenManager.Instance.ShowScreen(EScreen.Foreground);
    }

    /// <summary>
    /// Empty: nothing in this module reacts to template updates.
    /// </summary>
    protected override void OnTemplateFilesUpdated()
    {
    }

    protected override void OnSaveStateUnloaded()
    {
        // Takes every tracked cheat out of its category, then forgets them. RemoveCheat leaves
        // each cheat's CheatCategory as it was.
        mAccountCheatList.ForEach(RemoveCheat);
        mAccountCheatList.Clear();
    }

    /// <summary>
    /// Adds the cheats that exist for the whole run, independent of any save state. Each AddCheat
    /// call sorts categories and redraws as needed.
    /// </summary>
    private void AddPermanentCheats()
    {
        //  GENERAL
        ToggleCheat tToggleCheat = new ToggleCheat("Toggle Debug Console", OnDebugConsoleToggled, false);
        AddCheat(tToggleCheat, ECheatCategory.General);

        CallbackCheat tCheatToHideIt = new CallbackCheat("Remove Cheat Button (CAUTION!)", OnRemoveCheatButton);
        AddCheat(tCheatToHideIt, ECheatCategory.General);

        tCheatToHideIt = new CallbackCheat("Change Cheat Button Position", OnChangeCheatButtoPositionn);
        AddCheat(tCheatToHideIt, ECheatCategory.General);

        // The toggle starts from CameraUtil.CanSelectAttendees so it matches the current setting.
        tToggleCheat = new ToggleCheat("Toggle Attendee Selection", OnToggleAllowAttendeeSelection, CameraUtil.CanSelectAttendees);
        AddCheat(tToggleCheat, ECheatCategory.Convention);

        tCheatToHideIt = new CallbackCheat("Damage Current Selected Booth (half HP)", OnDamageBoothCheatClicked);
        AddCheat(tCheatToHideIt, ECheatCategory.Convention);

        tCheatToHideIt = new CallbackCheat("Destroy Current Selected Booth", OnDestroyBoothCheatClicked);
        AddCheat(tCheatToHideIt, ECheatCategory.Convention);

        tCheatToHideIt = new CallbackCheat("Give All Deco", OnGiveDecoClicked);
        AddCheat(tCheatToHideIt, ECheatCategory.Convention);

        tCheatToHideIt = new CallbackCheat("Give All Theme Booths", OnGiveThemeBoothsClicked);
        AddCheat(tCheatToHideIt, ECheatCategory.Convention);

        tCheatToHideIt = new CallbackCheat("Reset Hype to default value", OnResetHypeValueClicked);
        AddCheat(tCheatToHideIt, ECheatCategory.Convention);
        
        //  DEVELOPMENT
        ToggleCheat tTestSavingPerformances = new ToggleCheat("Test Saving Performances (256ko)", OnToggleTestSavingPerformances, false);
        AddCheat(tTestSavingPerformances, ECheatCategory.Development);

        ToggleCheat tTestSavingPerformancesLow = new ToggleCheat("Test Saving Performances (1ko)", OnToggleTestSavingPerformancesLow, false);
        AddCheat(tTestSavingPerformancesLow, ECheatCategory.Development);

        ToggleCheat tCheckForUI = new ToggleCheat("Check for phantom UI", OnToggleCheckForUI, false);
        AddCheat(tCheckForUI, ECheatCategory.Development);

        ToggleCheat tUniRatePreviewMode = new ToggleCheat("Activate UniRate Preview Mode", OnUniRatePreviewMode, false);
        AddCheat(tUniRatePreviewMode, ECheatCategory.Development);

        CallbackCheat tForceBackup = new CallbackCheat("Force Backup on next save", OnForceBackupOnNextSave);
        AddCheat(tForceBackup, ECheatCategory.Development);

        CallbackCheat tPrintCloudSaveState = new CallbackCheat("Print Cloud Save State", OnPrintCloudSaveState);
        AddCheat(tPrintCloudSaveState, ECheatCategory.Development);


        // CONVENTION
        tToggleCheat = new ToggleCheat("Toggle Attendants Flow", OnToggleAttendantsFlow, IsAttendantsFlowOn);
        mAccountCheatList.Add(tToggleCheat);
        AddCheat(tToggleCheat, ECheatCategory.Convention);

        tToggleCheat = new ToggleCheat("Toggle Attendants Tsunami", OnToggleAttendantsTsunami, IsAttendantsTsunamiOn);
        mAccountCheatList.Add(tToggleCheat);
        AddCheat(tToggleCheat, ECheatCategory.Convention);

        // Shadows and UI start as on because their handlers treat the toggle value as the active
        // state.
        tToggleCheat = new ToggleCheat("Toggle Shadows", OnToggleShadows, true);
        mAccountCheatList.Add(tToggleCheat);
        AddCheat(tToggleCheat, ECheatCategory.Convention);

        tToggleCheat = new ToggleCheat("Toggle UI", OnToggleUI, true);
        mAccountCheatList.Add(tToggleCheat);
        AddCheat(tToggleCheat, ECheatCategory.Convention);


        //  SHOP
        CallbackCheat tTestPurchase = new CallbackCheat("Test Purchase", OnTestPurchase);
        AddCheat(tTestPurchase, ECheatCategory.Shop);

        //  SOCIAL
        CallbackCheat tForceLogin = new CallbackCheat("Force Social Login", OnForceSocialLogin);
        AddCheat(tForceLogin, ECheatCategory.Social);

        CallbackCheat tShowLeaderboards = new CallbackCheat("Show Leaderboards", OnShowLeaderboards);
        AddCheat(tShowLeaderboards, ECheatCategory.Social);

        CallbackCheat tShowVisitorsLeaderboards = new CallbackCheat("Show Visitors Leaderboard", OnShowVisitorsLeaderboard);
        AddCheat(tShowVisitorsLeaderboards, ECheatCategory.Social);

        CallbackCheat tShowFeverModesLeaderboards = new CallbackCheat("Show Fever Modes Leaderboard", OnShowFeverModesLeaderboard);
        AddCheat(tShowFeverModesLeaderboards, ECheatCategory.Social);

        CallbackCheat tShowAchievements = new CallbackCheat("Show Achievements", OnShowAchievements);
        AddCheat(tShowAchievements, ECheatCategory.Social);
    }

    /// <summary>
    /// Runs on every SaveStateLoaded and adds the account cheats. Each one also goes into
    /// mAccountCheatList so OnSaveStateUnloaded can take it out again. The status argument is not
    /// read.
    /// </summary>
    private void OnSaveStateLoaded(GenericSaveState aStatusCode)
    {
        CallbackCheat tExportSaveState = new CallbackCheat("Export Save State", OnExportSaveState);
        mAccountCheatList.Add(tExportSaveState);
        AddCheat(tExportSaveState, ECheatCategory.User);

        InputCheat tAddSoftCurrencyCheat = new InputCheat("Add Soft Currency", OnAddSoftCurrencyCheat, "10000");
        mAccountCheatList.Add(tAddSoftCurrencyCheat);
        AddCheat(tAddSoftCurrencyCheat, ECheatCategory.User);

        InputCheat tAddHardCurrencyCheat = new InputCheat("Add Hard Currency", OnAddHardCurrencyCheat, "100");
        mAccountCheatList.Add(tAddHardCurrencyCheat);
        AddCheat(tAddHardCurrencyCheat, ECheatCategory.User);

        CallbackCheat tClearCurrenciesCheat = new CallbackCheat("Clear Currencies", OnClearCurrenciesCheat);
        mAccountCheatList.Add(tClearCurrenciesCheat);
        AddCheat(tClearCurrenciesCheat, ECheatCategory.User);

        InputCheat tAddExperienceCheat = new InputCheat("Add Experience", OnAddExperienceCheat, "50");
        mAccountCheatList.Add(tAddExperienceCheat);
        AddCheat(tAddExperienceCheat, ECheatCategory.User);

        InputCheat tSetExperienceCheat = new InputCheat("Set Experience", OnSetExperienceCheat, "0");
        mAccountCheatList.Add(tSetExperienceCheat);
        AddCheat(tSetExperienceCheat, ECheatCategory.User);

        // Filed under General, not User, although it is added here with the account cheats.
        CallbackCheat tProgressDailyReward = new CallbackCheat("Progress Daily Reward", OnProgressDailyRewardRequested);
        mAccountCheatList.Add(tProgressDailyReward);
        AddCheat(tProgressDailyReward, ECheatCategory.General);

        InputCheat tSetUserLevelCheat = new InputCheat("Set User Level", OnSetUserLevelCheat, "1");
        mAccountCheatList.Add(tSetUserLevelCheat);
        AddCheat(tSetUserLevelCheat, ECheatCategory.User);

        // HR
        CallbackCheat tAddMaintenanceStaffCheat = new CallbackCheat("Hire Maintenance Staff", OnAddMaintenanceStaffCheat);
        // Each hire cheat calls InventoryModule once per use.
        mAccountCheatList.Add(tAddMaintenanceStaffCheat);
        AddCheat(tAddMaintenanceStaffCheat, ECheatCategory.HumanResource);

        CallbackCheat tAddPromoStaffCheat = new CallbackCheat("Hire Promo Staff", OnAddPromoStaffCheat);
        mAccountCheatList.Add(tAddPromoStaffCheat);
        AddCheat(tAddPromoStaffCheat, ECheatCategory.HumanResource);

        CallbackCheat tAddSecurityStaffCheat = new CallbackCheat("Hire Security Staff", OnAddSecurityStaffCheat);
        mAccountCheatList.Add(tAddSecurityStaffCheat);
        AddCheat(tAddSecurityStaffCheat, ECheatCategory.HumanResource);

        CallbackCheat tSetAllStaffRemainingTaskCountTo1 = new CallbackCheat("Set all staff's remaining task count to 1", OnSetAllStaffRemainingTaskCountTo1);
        mAccountCheatList.Add(tSetAllStaffRemainingTaskCountTo1);
        AddCheat(tSetAllStaffRemainingTaskCountTo1, ECheatCategory.HumanResource);

        CallbackCheat tUnhireAllStaff = new CallbackCheat("Unhire all staff", OnUnhireAllStaff);
        mAccountCheatList.Add(tUnhireAllStaff);
        AddCheat(tUnhireAllStaff, ECheatCategory.HumanResource);


        // DEV
        InputCheat tStressTestShop = new InputCheat("Stress Test: Shop Item Multiplier", OnStressTestShopCheat, "1");
        mAccountCheatList.Add(tStressTestShop);
        AddCheat(tStressTestShop, ECheatCategory.Development);


        // GENERAL
        CallbackCheat tTweeterFeed = new CallbackCheat("Display Tweeter Feed", OnDisplayTweeterFeedRequested);
        mAccountCheatList.Add(tTweeterFeed);
        AddCheat(tTweeterFeed, ECheatCategory.General);

        //  Conbag
        CallbackCheat tConbagDoober = new CallbackCheat("Spawn conbag doober", OnSpawnConbagDoober);
        mAccountCheatList.Add(tConbagDoober);
        AddCheat(tConbagDoober, ECheatCategory.General);

        CallbackCheat tWhatsNewPopup = new CallbackCheat("Display What's New Popup", OnDisplayWhatsNewPopup);
        mAccountCheatList.Add(tWhatsNewPopup);
        AddCheat(tWhatsNewPopup, ECheatCategory.General);

        //  SUPERFAN
        InputCheat tSuperfanMaxRank = new InputCheat("Set Superfan at max rank", OnSuperfanMaxRank, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanMaxRank);
        AddCheat(tSuperfanMaxRank, ECheatCategory.HumanResource);

        InputCheat tSuperfanResetProgress = new InputCheat("Reset progress of Superfan", OnSuperfanResetProgress, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanResetProgress);
        AddCheat(tSuperfanResetProgress, ECheatCategory.HumanResource);

        InputCheat tSuperfanAddToken = new InputCheat("Add token to Superfan", OnSuperfanAddToken, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanAddToken);
        AddCheat(tSuperfanAddToken, ECheatCategory.HumanResource);

        InputCheat tSuperfanTakePicture = new InputCheat("Make Superfan take a picture", OnSuperfanTakePicture, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanTakePicture);
        AddCheat(tSuperfanTakePicture, ECheatCategory.HumanResource);

        InputCheat tSuperfanRestoreHealthFully = new InputCheat("Restore Superfan health to maximum", OnSuperfanRestoreHealthFully, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanRestoreHealthFully);
        AddCheat(tSuperfanRestoreHealthFully, ECheatCategory.HumanResource);

        InputCheat tSuperfanReduceHealthToMinimum = new InputCheat("Reduce Superfan health to minimum", OnSuperfanReduceHealthToMinimum, ESuperfan.BrandyGentile.ToString());
        mAccountCheatList.Add(tSuperfanReduceHealthToMinimum);
        AddCheat(tSuperfanReduceHealthToMinimum, ECheatCategory.HumanResource);

        CallbackCheat tResetFairyGuyAdView = new CallbackCheat("Reset Fairy Guy's Ad Views", OnResetFairyGuyAddView);
        mAccountCheatList.Add(tResetFairyGuyAdView);
        AddCheat(tResetFairyGuyAdView, ECheatCategory.HumanResource);

        CallbackCheat tenableFairyGuyNextAdView = new CallbackCheat("Enable Fairy Guy's Next Ad View", OnEnableFairyGuyNextView);
        mAccountCheatList.Add(tenableFairyGuyNextAdView);
        AddCheat(tenableFairyGuyNextAdView, ECheatCategory.HumanResource);

        ToggleCheat tCrowdHardCapLimit = new ToggleCheat("Toggle Crowd Hard Cap limit", OnToggleCrowdHardCapLimit, false);
        mAccountCheatList.Add(tCrowdHardCapLimit);
        AddCheat(tCrowdHardCapLimit, ECheatCategory.Convention);

        //  COLLECTIBLE
        ToggleCheat tForceCollectibleInConBag = new ToggleCheat("Force collectible rewards in Con Bags", OnForceCollectibleInConBag, false);
        mAccountCheatList.Add(tForceCollectibleInConBag);
        AddCheat(tForceCollectibleInConBag, ECheatCategory.Collectible);

        CallbackCheat tAddAllCollectible = new CallbackCheat("Collect all collectibles", OnAddAllCollectible);
        mAccountCheatList.Add(tAddAllCollectible);
        AddCheat(tAddAllCollectible, ECheatCategory.Collectible);

        CallbackCheat tResetAllCollectible = new CallbackCheat("Reset all collectibles", OnResetAllCollectible);
        mAccountCheatList.Add(tResetAllCollectible);
        AddCheat(tResetAllCollectible, ECheatCategory.Collectible);

        // The collectible input cheats start empty and expect an integer id; text that fails to
        // parse does nothing.
        InputCheat tAddCollectible = new InputCheat("Collect a collectible", OnAddCollectible, string.Empty);
        mAccountCheatList.Add(tAddCollectible);
        AddCheat(tAddCollectible, ECheatCategory.Collectible);

        InputCheat tRemoveCollectible = new InputCheat("Remove a collectible", OnRemoveCollectible, string.Empty);
        mAccountCheatList.Add(tRemoveCollectible);
        AddCheat(tRemoveCollectible, ECheatCategory.Collectible);

        InputCheat tCompleteSeries = new InputCheat("Complete a collectible series", OnCompleteCollectibleSeries, string.Empty);
        mAccountCheatList.Add(tCompleteSeries);
        AddCheat(tCompleteSeries, ECheatCategory.Collectible);

        InputCheat tResetSeries = new InputCheat("Reset a collectible series", OnResetCollectibleSeries, string.Empty);
        mAccountCheatList.Add(tResetSeries);
        AddCheat(tResetSeries, ECheatCategory.Collectible);

        InputCheat tCompleteTask = new InputCheat("Complete a collectible task", OnCompleteCollectibleTask, string.Empty);
        mAccountCheatList.Add(tCompleteTask);
        AddCheat(tCompleteTask, ECheatCategory.Collectible);

        InputCheat tResetTask = new InputCheat("Reset a collectible task", OnResetCollectibleTask, string.Empty);
        mAccountCheatList.Add(tResetTask);
        AddCheat(tResetTask, ECheatCategory.Collectible);

        CallbackCheat tCollectImpossible = new CallbackCheat("Collect impossible collectibles", OnCollectImpossibleCollectibles);
        mAccountCheatList.Add(tCollectImpossible);
        AddCheat(tCollectImpossible, ECheatCategory.Collectible);

        // The fever mode reset is filed under General.
        CallbackCheat tResetFevermodeTimestamp = new CallbackCheat("Reset Fevermode Timestamp", OnResetFevermodeTimestamp);
        mAccountCheatList.Add(tResetFevermodeTimestamp);
        AddCheat(tResetFevermodeTimestamp, ECheatCategory.General);
    }

    /// <summary>
    /// Called by UpdateManager each frame. F2 toggles the console if one has been loaded.
    /// </summary>
    public void OnUpdate()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            DisplayCheatConsole();
        }
    }

    /// <summary>
    /// Add a cheat in a category.
    /// Note: The parameter aCategory overwrite the cheat's CheatCategory attribute
    /// </summary>
    public void AddCheat(AbstractCheat aCheat, ECheatCategory aCheatCategory)
    {
        // The cheat is pulled out of whatever category it was in first, so re-adding moves it
        // instead of listing it twice; this can also drop its old, now empty category.
        RemoveCheatFromCategory(aCheat);

        aCheat.CheatCategory = aCheatCategory;

        List<AbstractCheat> tCheatList;

        if (mCheatListByCategoryMap.ContainsKey(aCheatCategory))
        {
            tCheatList = mCheatListByCategoryMap[aCheatCategory];
        }
        else
        {
            tCheatList = new List<AbstractCheat>();
            mCheatListByCategoryMap.Add(aCheatCategory, tCheatList);
        }

        // The shown category is remembered before the list changes, because a new category can
        // sort in front of it. Example: [B] at index 0, then A with lower Priority is added,
        // giving [A, B]; the index is looked up again as 1 and B stays shown. With no categories
        // yet, the new one becomes the shown category.
        ECheatCategory tActiveCategory = mCheatCategoryList.Count > 0 ? mCheatCategoryList[mCheatCategoryIndex] : aCheatCategory;

        // AddUnique keeps a repeated add of the same cheat from creating a second entry.
        tCheatList.AddUnique(aCheat);

        if (!mCheatCategoryList.Contains(aCheatCategory))
        {
            mCheatCategoryList.AddUnique(aCheatCategory);
            // Ascending Priority is the order the console's previous and next requests step
            // through.
            mCheatCategoryList.Sort((a, b) => a.Priority.CompareTo(b.Priority));
        }

        mCheatCategoryIndex = mCheatCategoryList.IndexOf(tActiveCategory);

        // Only a change to the shown category needs a redraw.
        if (aCheatCategory == tActiveCategory)
        {
            RefreshCheatConsole();
        }
    }

    /// <summary>
    /// Public removal entry; the cheat keeps its CheatCategory value afterwards.
    /// </summary>
    public void RemoveCheat(AbstractCheat aCheat)
    {
        RemoveCheatFromCategory(aCheat);
    }

    public void RemoveCheatsFromCategory(ECheatCategory aCheatCategory)
    {
        if (!mCheatListByCategoryMap.ContainsKey(aCheatCategory))
        {
            return;
        }

        List<AbstractCheat> tCheatList = mCheatListByCategoryMap[aCheatCategory];

        // Iterates over a copy because each RemoveCheat removes from tCheatList, and can drop the
        // category entry, while the loop runs.
        new List<AbstractCheat>(tCheatList).ForEach(RemoveCheat);

        if (aCheatCategory == mCheatCategoryList[mCheatCategoryIndex])
        {
            RefreshCheatConsole();
        }
    }

    /// <summary>
    /// Empties the registry without touching mAccountCheatList, resets the index and hides the
    /// console instead of redrawing it.
    /// </summary>
    public void RemoveAllCheats()
    {
        mCheatListByCategoryMap.Clear();
        mCheatCategoryList.Clear();
        mCheatCategoryIndex = 0;
        HideCheatConsole();
    }

    private void RemoveCheatFromCategory(AbstractCheat aCheat)
    {
        // The cheat's own CheatCategory says where to look. None or an unknown category means it
        // is not registered, so nothing changes.
        ECheatCategory tCheatCategory = aCheat.CheatCategory;

        if (tCheatCategory == ECheatCategory.None || !mCheatListByCategoryMap.ContainsKey(tCheatCategory))
        {
            return;
        }

        List<AbstractCheat> tCheatList = mCheatListByCategoryMap[tCheatCategory];

        tCheatList.Remove(aCheat);

        // An emptied category is dropped entirely, so the console never steps onto an empty page.
        if (tCheatList.Count == 0)
        {
            mCheatListByCategoryMap.Remove(tCheatCategory);
            mCheatCategoryList.Remove(tCheatCategory);

            // If the dropped category was the last one, the index would point past the end, so it
            // steps back. Example: [A, B, C] at index 2, C is emptied, the list becomes [A, B] and
            // the index moves to 1. When an earlier category is dropped, the index is left alone
            // and now names the category that followed it.
            if (mCheatCategoryIndex == mCheatCategoryList.Count)
            {
                mCheatCategoryIndex--;
            }
        }

        // Redraws only when the cheat's category is the one shown.
        if (tCheatCategory == mCheatCategoryList[mCheatCategoryIndex])
        {
            RefreshCheatConsole();
        }
    }

    /// <summary>
    /// Does nothing until LoadCheatConsole has supplied a console.
    /// </summary>
    public void DisplayCheatConsole()
    {
        if (mCheatConsole != null)
            mCheatConsole.ToggleShowHideConsole();
    }

    /// <summary>
    /// Calls are compiled out unless CHEATS is defined. The first call adopts the given console.
    /// Later calls ignore the argument and show or hide the console already held.
    /// </summary>
    [Conditional("CHEATS")]
    public void LoadCheatConsole(CheatConsole CheatConsole)
    {
        if (mCheatConsole != null)
        {
            if (mCheatConsole.gameObject.activeSelf)
            {
                HideCheatConsole();
            }
            else
            {
                mCheatConsole.ToggleShowHideConsole(true);
            }
            return;
        }

        mCheatConsole = CheatConsole;
        mCheatConsole.CloseRequested += HideCheatConsole;
        mCheatConsole.PreviousCategoryRequested += OnPreviousCategoryRequested;
        mCheatConsole.NextCategoryRequested += OnNextCategoryRequested;

        // Shows the current category at once, or the empty state when there are no cheats.
        if (mCheatCategoryList.Count > 0)
        {
            ECheatCategory tCategory = mCheatCategoryList[mCheatCategoryIndex];
            mCheatConsole.Refresh(tCategory, mCheatListByCategoryMap[tCategory]);
        }
        else
        {
            mCheatConsole.Refresh();
        }
    }

    private void HideCheatConsole()
    {
        if (mCheatConsole == null)
            return;

        mCheatConsole.ToggleShowHideConsole(false);
    }

    /// <summary>
    /// This overload takes one argument so HideCheatConsole can also subscribe to events whose
    /// delegate passes a value.
    /// </summary>
    private void HideCheatConsole(object aObject)
    {
        HideCheatConsole();
    }



    /// <summary>
    /// Steps back through the Priority-sorted categories, wrapping from the first to the last.
    /// Example: with three categories, index 0 becomes index 2.
    /// </summary>
    private void OnPreviousCategoryRequested()
    {
        mCheatCategoryIndex--;

        if (mCheatCategoryIndex < 0)
        {
            mCheatCategoryIndex = mCheatCategoryList.Count - 1;
        }

        RefreshCheatConsole();
    }

    /// <summary>
    /// Steps forward, wrapping from the last category back to index 0.
    /// </summary>
    private void OnNextCategoryRequested()
    {
        mCheatCategoryIndex++;

        if (mCheatCategoryIndex >= mCheatCategoryList.Count)
        {
            mCheatCategoryIndex = 0;
        }

        RefreshCheatConsole();
    }

    /// <summary>
    /// Single redraw path. It skips when no console is loaded and shows the empty state when there
    /// are no categories. Otherwise it passes the shown category and its cheats.
    /// </summary>
    private void RefreshCheatConsole()
    {
        if (mCheatConsole == null)
        {
            return;
        }

        if (mCheatCategoryList.Count == 0)
        {
            mCheatConsole.Refresh();
            return;
        }

        ECheatCategory tCategory = mCheatCategoryList[mCheatCategoryIndex];
        List<AbstractCheat> tCheatList = mCheatListByCategoryMap[tCategory];

        mCheatConsole.Refresh(tCategory, tCheatList);
    }

    //==========================================================================================
    // CHEAT
    //==========================================================================================

    //  USER

    private static void OnExportSaveState()
    {
        // Serializes the active save state to JSON and places it on the system clipboard through
        // GUIUtility.systemCopyBuffer.
        String tJsonOutput = Snowstorm.Serialization.Json.Json.ToJson(MonoSingleton<SaveModule>.Instance.ActiveSaveState, false, true);

        GUIUtility.systemCopyBuffer = tJsonOutput;
    }

    private static void OnAddSoftCurrencyCheat(String aInputValue)
    {
        Int32 tValue;

        // Text that does not parse as Int32 is ignored. Negative amounts are passed on, unlike in
        // the experience cheats.
        if (!Int32.TryParse(aInputValue, out tValue))
        {
            return;
        }

        MonoSingleton<InventoryModule>.Instance.SoftCurrency.Add(tValue);
    }

    private static void OnAddHardCurrencyCheat(String aInputValue)
    {
        Int32 tValue;

        if (!Int32.TryParse(aInputValue, out tValue))
        {
            return;
        }

        MonoSingleton<InventoryModule>.Instance.HardCurrency.Add(tValue);
    }

    private static void OnClearCurrenciesCheat()
    {
        // Both currencies are zeroed by setting their quantities, not by subtracting.
        MonoSingleton<InventoryModule>.Instance.SoftCurrency.SetQuantity(0);
        MonoSingleton<InventoryModule>.Instance.HardCurrency.SetQuantity(0);
    }

    /// <summary>
    /// Adds a parsed, non-negative amount of experience through InventoryModule.
    /// </summary>
    private static void OnAddExperienceCheat(String aInputValue)
    {
        Int32 tValue;

        if (!Int32.TryParse(aInputValue, out tValue))
        {
            return;
        }

        // Negative amounts are rejected, so this cheat can only add experience.
        if (tValue < 0)
        {
            return;
        }

        MonoSingleton<InventoryModule>.Instance.AddExperience(tValue);
    }

    /// <summary>
    /// Replaces experience with the parsed value. Zero is allowed; negatives are rejected below.
    /// </summary>
    private static void OnSetExperienceCheat(String aInputValue)
    {
        Int32 tValue;

        if (!Int32.TryParse(aInputValue, out tValue))
        {
            return;
        }

        if (tValue < 0)
        {
            return;
        }

        MonoSingleton<InventoryModule>.Instance.SetExperience(tValue);
    }

    /// <summary>
    /// Sets a level by setting experience to that level's lower limit from the experience table.
    /// </summary>
    private static void OnSetUserLevelCheat(String aInputValue)
    {
        Int32 tInputValue;
        if (!Int32.TryParse(aInputValue, out tInputValue))
        {
            return;
        }

        ExperienceTable tExpTable = MonoSingleton<InventoryModule>.Instance.ExperienceTable;
        // Levels above the table are clamped to its highest level; no lower bound is applied here.
        // Example: 999 with a highest level of 50 sets experience to GetLevelLowerLimit(50).
        if (tInputValue > tExpTable.HighestLevel)
        {
            tInputValue = tExpTable.HighestLevel;
        }

        Int32 tLevelLowerLimit = tExpTable.GetLevelLowerLimit(tInputValue);

        MonoSingleton<InventoryModule>.Instance.SetExperience(tLevelLowerLimit);
    }

    // HR
    //  MAINTAINER

    private static void OnAddMaintenanceStaffCheat()
    {
        MonoSingleton<InventoryModule>.Instance.AddMaintenanceStaff();
    }


    //  PROMO

    private static void OnAddPromoStaffCheat()
    {
        MonoSingleton<InventoryModule>.Instance.AddPromoStaff();
    }


    //  SECURITY

    private static void OnAddSecurityStaffCheat()
    {
        MonoSingleton<InventoryModule>.Instance.AddSecurityStaff();
    }

    /// <summary>
    /// Delegates to CrowdComponent's instance, not to InventoryModule.
    /// </summary>
    private static void OnSetAllStaffRemainingTaskCountTo1()
    {
        CrowdComponent.Instance.SetAllStaffsRemainingTaskCountTo1();
    }

    private static void OnUnhireAllStaff()
    {
        // Removes every owned member of each of the three staff kinds by id, one kind after
        // another.
        MonoSingleton<InventoryModule>.Instance.OwnedMaintenanceStaffMemberList().ForEach(staff => MonoSingleton<InventoryModule>.Instance.RemoveMaintenanceStaff(staff.Id));
        MonoSingleton<InventoryModule>.Instance.OwnedPromoStaffMemberList().ForEach(staff => MonoSingleton<InventoryModule>.Instance.RemovePromoStaff(staff.Id));
        MonoSingleton<InventoryModule>.Instance.OwnedSecurityStaffMemberList().ForEach(staff => MonoSingleton<InventoryModule>.Instance.RemoveSecurityStaff(staff.Id));
    }

    //  DEVELOPMENT

    private static void OnStressTestShopCheat(String aInputValue)
    {
        // An unparsable value leaves the multiplier unchanged.
        Int32 tValue;
        if (Int32.TryParse(aInputValue, out tValue))
        {
            MonoSingleton<ShopModule>.Instance.ShopInventoryMultiplier = tValue;
        }
    }

    //==========================================================================================
    // GENERAL
    //==========================================================================================

    private static void OnDebugConsoleToggled(Boolean aValue)
    {
        // Passes the toggle state straight to ConsolePlusScreen.
        ConsolePlusScreen.ActivateDebuggerDevice(aValue);
    }

    private static void OnRemoveCheatButton()
    {
        // Uses the first active ForegroundView that FindObjectOfType returns; ShowForeground opens
        // that screen in CHEATS builds.
        ForegroundView tForeground = FindObjectOfType<ForegroundView>();
        tForeground.HideCheatButton();
    }

    private static void OnChangeCheatButtoPositionn()
    {
        ForegroundView tForeground = FindObjectOfType<ForegroundView>();
        tForeground.ChangeCheatButtonPosition();
    }


    //==========================================================================================
    // CONVENTION
    //==========================================================================================

    private static void OnDestroyBoothCheatClicked()
    {
        // Acts on the object currently selected in the convention editor.
        ConventionFloorObject tSelectedFloorObject = MonoSingleton<ConventionEditorModule>.Instance.SelectedObject;
        Single tCurrentHealth = tSelectedFloorObject.BoothController.Health.CurrentHealth;
        // Deals one more than the current health, so the damage always exceeds what remains.
        // Example: 40 health takes 41 damage.
        tSelectedFloorObject.BoothController.ReceiveDamages(tCurrentHealth + 1);
    }

    private static void OnDamageBoothCheatClicked()
    {
        ConventionFloorObject tSelectedFloorObject = MonoSingleton<ConventionEditorModule>.Instance.SelectedObject;
        Single tCurrentHealth = tSelectedFloorObject.BoothController.Health.CurrentHealth;
        // Halves what is left, not the maximum: 80 current health takes 40 damage, and a second
        // use takes 20.
        tSelectedFloorObject.BoothController.ReceiveDamages(tCurrentHealth / 2);
    }

    private static void OnGiveDecoClicked()
    {
        // For each enabled, stackable decoration template, adds one item to the inventory and
        // queues a phone notification pointing at that template's referenceId.
        MonoSingleton<TemplateManager>.Instance.GetTemplateList<DecorationBooth>().ForAll(decoration => decoration.enabled && decoration.stackable, decoration =>
        {
            MonoSingleton<InventoryModule>.Instance.AddInventoryItem(decoration.referenceId);

            ConventionNotificationManager tNotificationManager = MonoSingleton<ConventionNotificationManager>.Instance;
            ConventionNotificationInfo tInfo = new ConventionNotificationInfo(true);
            tInfo.PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject;
            tInfo.TargetSpecificId = decoration.referenceId;
            tNotificationManager.AddNotification(tInfo);
        });
    }

    private static void OnGiveThemeBoothsClicked()
    {
        // Same steps as OnGiveDecoClicked, for RegularBooth templates.
        MonoSingleton<TemplateManager>.Instance.GetTemplateList<RegularBooth>().ForAll(booth => booth.enabled && booth.stackable, booth =>
        {
            MonoSingleton<InventoryModule>.Instance.AddInventoryItem(booth.referenceId);

            ConventionNotificationManager tNotificationManager = MonoSingleton<ConventionNotificationManager>.Instance;
            ConventionNotificationInfo tInfo = new ConventionNotificationInfo(true);
            tInfo.PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject;
            tInfo.TargetSpecificId = booth.referenceId;
            tNotificationManager.AddNotification(tInfo);
        });
    }

    private static void OnResetHypeValueClicked()
    {
        MonoSingleton<ConventionModule>.Instance.CheatResetHypeToDefaultValue();
    }

    private void OnProgressDailyRewardRequested()
    {
        // Zeroes the last daily reward timestamp, then queues the freebie reward and hides the
        // console.
        MonoSingleton<RewardModule>.Instance.LastDailyRewardTimestamp = 0;
        MonoSingleton<GameModule>.Instance.QueueFreebieReward();
        HideCheatConsole();
    }

    private void OnToggleAllowAttendeeSelection(Boolean aToggleValue)
    {
        // Changes CameraUtil's setting, then hides the console.
        CameraUtil.ToggleAttendeeSelection(aToggleValue);
        HideCheatConsole();
    }


    //==========================================================================================
    // DEVELOPMENT
    //==========================================================================================

    private void OnDisplayTweeterFeedRequested()
    {
        // Shows the tweeter feed popup and closes the console.
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupTweeterFeed);
        HideCheatConsole();
    }

    private static void OnSpawnConbagDoober()
    {
        // Builds a single ConBag reward and spawns it as a doober at a random position inside the
        // convention.
        RewardData tReward = new RewardData();
        tReward.Type = ERewardType.ConBag;
        tReward.Quantity = 1;
        tReward.SpecificId = 1;
        Vector3 tPosition = PositionsFinderUtility.FindRandomPositionWithinTheConvention();

        MonoSingleton<DooberModule>.Instance.SpawnDoober(tPosition, DooberCreationDataUtil.FromRewardData(tReward));
    }

    public void OnDisplayWhatsNewPopup()
    {
        // Refreshes the news state first. The popup is only built when
        // IsWhatsNewPopupDisplayedToUser is true after that refresh.
        MonoSingleton<NewsModule>.Instance.ForceWhatsNewRefresh();

        if (MonoSingleton<NewsModule>.Instance.IsWhatsNewPopupDisplayedToUser == false)
        {
            return;
        }

        // The title is localized from the news configuration; the entries and configuration come
        // straight from NewsModule.
        WhatsNewPopupData tWhatsNewPopupData = new WhatsNewPopupData()
        {
            TitleText = MonoSingleton<LocalizationDriver>.Instance.GetString(MonoSingleton<NewsModule>.Instance.Configuration.whatsNewTitleLocalizationId),
            Entries = MonoSingleton<NewsModule>.Instance.WhatsNewEntries,
            Configuration = MonoSingleton<NewsModule>.Instance.Configuration
        };

        MonoSingleton<PopupManager>.Instance.ShowPopup(tWhatsNewPopupData);
    }

    //  SUPERFAN
    private void OnSuperfanMaxRank(String aId)
    {
        // Only this superfan handler checks for a null result and logs it.
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        if (tSuperfan == null)
        {
            Debug.LogError("Bad SuperFan ID");
            return;
        }

        // HideCheatConsole is attached only for the duration of the request, so only Unlocking or
        // RankingUp raised during RequestMaxRank hide the console. Detaching right after keeps
        // later rank-ups from hiding it.
        tSuperfan.Progression.Unlocking += HideCheatConsole;
        tSuperfan.Progression.RankingUp += HideCheatConsole;
        tSuperfan.Progression.RequestMaxRank();
        tSuperfan.Progression.Unlocking -= HideCheatConsole;
        tSuperfan.Progression.RankingUp -= HideCheatConsole;
    }

    private static void OnSuperfanResetProgress(String aId)
    {
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        // Resets through the superfan's Progression. Unlike OnSuperfanMaxRank, no event is hooked,
        // so the console stays open.
        tSuperfan.Progression.RequestResetProgress();
    }

    private void OnSuperfanAddToken(String aId)
    {
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        // Same attach, request, detach pattern as OnSuperfanMaxRank, here around adding one token.
        tSuperfan.Progression.Unlocking += HideCheatConsole;
        tSuperfan.Progression.RankingUp += HideCheatConsole;
        tSuperfan.Progression.RequestAddToken();
        tSuperfan.Progression.Unlocking -= HideCheatConsole;
        tSuperfan.Progression.RankingUp -= HideCheatConsole;
    }

    private void OnSuperfanTakePicture(String aId)
    {
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        // Hides the console only if PictureMaximumReached fires during this request.
        tSuperfan.PictureCollection.PictureMaximumReached += HideCheatConsole;
        tSuperfan.PictureCollection.RequestTakePicture();
        tSuperfan.PictureCollection.PictureMaximumReached -= HideCheatConsole;
    }

    private static void OnSuperfanRestoreHealthFully(String aId)
    {
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        tSuperfan.Health.RequestRestoreHealthFully(true);
    }

    private static void OnSuperfanReduceHealthToMinimum(String aId)
    {
        Superfan tSuperfan = MonoSingleton<SuperfanModule>.Instance.GetSuperfan(ParseSuperfanId(aId));

        tSuperfan.Health.RequestReduceHealthToMinimum();
    }

    private static void OnResetFairyGuyAddView()
    {
        // Nothing happens when the crowd has no fairy guy.
        FairyGuyController tFairyGuy = CrowdComponent.Instance.FairyGuy;

        if (tFairyGuy == null)
        {
            return;
        }

        // A pending reward bubble is collected before the reward data below is cleared.
        if (tFairyGuy.RewardSystem.IsWaitingRewardCollection)
        {
            tFairyGuy.RewardSystem.ActiveNotificationBubble.Collect();
        }

        // Zeroes the ad view count and timestamp and clears the uncollected flag. It then rebuilds
        // the reward list and refreshes the state machine so it works from the new data.
        tFairyGuy.Data.AdViewCountOnLastDate = 0;
        tFairyGuy.Data.LatestAdViewTimestamp = 0;
        tFairyGuy.Data.UncollectedReward = false;
        tFairyGuy.BuildNextRewardList();
        tFairyGuy.RefreshStateMachineDependency();
    }

    private static void OnEnableFairyGuyNextView()
    {
        FairyGuyController tFairyGuy = CrowdComponent.Instance.FairyGuy;

        if (tFairyGuy == null)
        {
            return;
        }

        // Backdates the last ad view by the cooldown scaled by 1000. Example: an adCooldown of 300
        // stores ServerTimestamp minus 300000.
        tFairyGuy.Data.LatestAdViewTimestamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp - (tFairyGuy.Configuration.adCooldown * 1000);
        tFairyGuy.RefreshStateMachineDependency();
    }

    private static void OnToggleCrowdHardCapLimit(Boolean aValue)
    {
        // Forwarded to CrowdComponent as IsHardCapLimitForced.
        CrowdComponent.Instance.IsHardCapLimitForced = aValue;
    }

    private static void OnUniRatePreviewMode(Boolean aValue)
    {
        // Sets previewMode on the UniRate instance.
        UniRate.Instance.previewMode = aValue;
    }

    private static void OnForceBackupOnNextSave()
    {
        MonoSingleton<SaveModule>.Instance.ForceBackupNextSave();
    }

    private static void OnPrintCloudSaveState()
    {
        // Calls LoadFromCloud with 0 and a callback that ignores both of its arguments.
        MonoSingleton<CloudManager>.Instance.LoadFromCloud(0, (success, saveStateJson) => { });
    }

    private static void OnForceCollectibleInConBag(Boolean aValue)
    {
        MonoSingleton<CollectibleModule>.Instance.CheatForceCollectibleInConBag = aValue;
    }

    private static void OnAddAllCollectible()
    {
        MonoSingleton<CollectibleModule>.Instance.CollectAll();
    }

    private static void OnResetAllCollectible()
    {
        MonoSingleton<CollectibleModule>.Instance.UncollectAll();
    }

    /// <summary>
    /// Collects the next condition after the highest one already held, starting at 1 for a
    /// collectible that is not yet unlocked. Example: highest 2 collects condition 3; highest 3
    /// would give 4, above the cap of 3, so nothing happens.
    /// </summary>
    private static void OnAddCollectible(String aValue)
    {
        Int32 tCollectibleId;

        if (Int32.TryParse(aValue, out tCollectibleId))
        {
            Collectible tCollectible = MonoSingleton<CollectibleModule>.Instance.GetUnlockedCollectible(tCollectibleId);

            Int32 tCondition = tCollectible == null ? 1 : tCollectible.GetHighestCondition() + 1;

            if (tCondition > 3)
            {
                return;
            }

            MonoSingleton<CollectibleModule>.Instance.Collect(tCollectibleId, tCondition);
        }
    }

    private static void OnRemoveCollectible(String aValue)
    {
        Int32 tCollectibleId;

        if (Int32.TryParse(aValue, out tCollectibleId))
        {
            // A parsed id goes to Uncollect; other text is ignored.
            MonoSingleton<CollectibleModule>.Instance.Uncollect(tCollectibleId);
        }
    }

    private static void OnCompleteCollectibleSeries(String aValue)
    {
        Int32 tCollectibleSeriesId;

        if (!Int32.TryParse(aValue, out tCollectibleSeriesId))
        {
            return;
        }

        // Unknown series ids do nothing.
        CollectibleSeries tSeries = MonoSingleton<CollectibleModule>.Instance.SeriesSystem.GetSeries(tCollectibleSeriesId);

        if (tSeries == null)
        {
            return;
        }

        // Advances the series one condition. Once it is at Signed, the step would pass Signed and the
        // cheat stops.
        ECollectibleCondition tCondition = tSeries.Condition + 1;

        if (tCondition > ECollectibleCondition.Signed)
        {
            return;
        }

        // The enum value is passed on as its integer condition number.
        MonoSingleton<CollectibleModule>.Instance.SeriesSystem.CompleteSeries(tCollectibleSeriesId, (Int32)tCondition);
    }

    private static void OnResetCollectibleSeries(String aValue)
    {
        Int32 tCollectibleSeriesId;

        if (Int32.TryParse(aValue, out tCollectibleSeriesId))
        {
            MonoSingleton<CollectibleModule>.Instance.SeriesSystem.ResetSeries(tCollectibleSeriesId);
        }
    }

    private static void OnCompleteCollectibleTask(String aValue)
    {
        Int32 tCollectibleTaskId;

        if (Int32.TryParse(aValue, out tCollectibleTaskId))
        {
            // The task cheats take a parsed task id; other text is ignored.
            MonoSingleton<CollectibleModule>.Instance.TaskSystem.CompleteTask(tCollectibleTaskId);
        }
    }

    private static void OnResetCollectibleTask(String aValue)
    {
        Int32 tCollectibleTaskId;

        if (Int32.TryParse(aValue, out tCollectibleTaskId))
        {
            MonoSingleton<CollectibleModule>.Instance.TaskSystem.ResetTask(tCollectibleTaskId);
        }
    }

    private static void OnCollectImpossibleCollectibles()
    {
        // Calls Collect and ProgressTask with fixed arguments. These include conditions 0 and 4,
        // outside the 1 to 3 range OnAddCollectible allows, and the None task.
        MonoSingleton<CollectibleModule>.Instance.Collect(0, 1);
        MonoSingleton<CollectibleModule>.Instance.Collect(51, 1);
        MonoSingleton<CollectibleModule>.Instance.Collect(10, 0);
        MonoSingleton<CollectibleModule>.Instance.Collect(10, 4);
        MonoSingleton<CollectibleModule>.Instance.TaskSystem.ProgressTask(ECollectibleTask.None, 0.1f);
    }

    private static void OnResetFevermodeTimestamp()
    {
        // Zeroes the fever mode timestamp on the editor module's WrayBooth.
        MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeActivator.FeverModeLastTimestamp = 0;
    }


    // HELPERS
    private static ESuperfan ParseSuperfanId(String aId)
    {
        // Tries the text as an enum name first. If that yields None, an integer is cast straight
        // to ESuperfan without checking that it names a defined member. Anything else gives None.
        ESuperfan tSuperfanId = EnumUtil.Parse(aId, ESuperfan.None);

        if (tSuperfanId != ESuperfan.None)
        {
            return tSuperfanId;
        }

        Int32 tValue;

        if (Int32.TryParse(aId, out tValue))
        {
            return (ESuperfan)tValue;
        }

        return ESuperfan.None;
    }

    private void OnToggleTestSavingPerformances(Boolean aValue)
    {
        if (aValue)
        {
            // 262144 bytes is 256 times 1024. The field is overwritten each time a save-stress
            // toggle turns on, so turning either toggle off stops whichever loop started last.
            mSavingCoroutine = TestSavingPerformance(262144); // 256 ko
            StartCoroutine(mSavingCoroutine);
        }
        else
        {
            StopCoroutine(mSavingCoroutine);
        }
    }

    private void OnToggleTestSavingPerformancesLow(Boolean aValue)
    {
        if (aValue)
        {
            // 1024 bytes; shares mSavingCoroutine with the 256 ko toggle.
            mSavingCoroutine = TestSavingPerformance(1024); // 1 ko
            StartCoroutine(mSavingCoroutine);
        }
        else
        {
            StopCoroutine(mSavingCoroutine);
        }
    }

    /// <summary>
    /// Endless loop: saves a fake state of aBytesCount bytes, waits five seconds and repeats until
    /// StopCoroutine ends it.
    /// </summary>
    private static IEnumerator TestSavingPerformance(Int32 aBytesCount)
    {
        while (true)
        {
            MonoSingleton<SaveModule>.Instance.SaveFakeState(aBytesCount);
            yield return new WaitForSeconds(5);
        }
    }

    private void OnToggleAttendantsFlow(Boolean aValue)
    {
        // Ignores aValue and flips the field. The two stay in step because the toggle was created
        // with IsAttendantsFlowOn as its start value.
        IsAttendantsFlowOn = !IsAttendantsFlowOn;
    }

    private void OnToggleAttendantsTsunami(Boolean aValue)
    {
        IsAttendantsTsunamiOn = !IsAttendantsTsunamiOn;
    }

    private void OnToggleShadows(Boolean aValue)
    {
        // FindObjectsOfType only returns active objects, so once the shadows are hidden a new
        // search would miss them. The cache built on first use lets later calls switch them back
        // on. If nothing matches, the search repeats on the next use.
        if (mMeshRendererCache.Count == 0)
        {
            MeshRenderer[] tMeshRendererArray = FindObjectsOfType<MeshRenderer>();
            Int32 tLength = tMeshRendererArray.Length;

            for (Int32 tIndex = 0; tIndex < tLength; tIndex++)
            {
                GameObject tGameObject = tMeshRendererArray[tIndex].gameObject;

                // Matches names containing shadow_ in any letter case.
                if (tGameObject.name.ToLower().Contains("shadow_"))
                {
                    mMeshRendererCache.Add(tGameObject);
                }
            }
        }

        Int32 tCacheLength = mMeshRendererCache.Count;
        for (Int32 tIndex = 0; tIndex < tCacheLength; tIndex++)
        {
            mMeshRendererCache[tIndex].SetActive(aValue);
        }
    }

    private static void OnToggleUI(Boolean aValue)
    {
        // Sets the active state of the GameObject holding the first ScreenManager that
        // FindObjectOfType returns.
        GameObject tUICanvasGameObject = FindObjectOfType<ScreenManager>().gameObject;
        tUICanvasGameObject.SetActive(aValue);
    }

    private static void OnTestPurchase()
    {
        // Requests a purchase of HardCurrencyA through ShopModule.
        MonoSingleton<ShopModule>.Instance.PurchaseIAP(EInAppPurchaseId.HardCurrencyA);
    }

    private static void OnForceSocialLogin()
    {
        MonoSingleton<SocialModule>.Instance.Authenticate();
    }

    private static void OnShowLeaderboards()
    {
        MonoSingleton<SocialModule>.Instance.LeaderboardController.ShowLeaderboard();
    }

    private static void OnShowVisitorsLeaderboard()
    {
        // Both named leaderboard cheats use the all-time scope.
        MonoSingleton<SocialModule>.Instance.LeaderboardController.ShowLeaderboard(ELeaderboard.Visitors, TimeScope.AllTime);
    }

    private static void OnShowFeverModesLeaderboard()
    {
        MonoSingleton<SocialModule>.Instance.LeaderboardController.ShowLeaderboard(ELeaderboard.FeverModes, TimeScope.AllTime);
    }

    private static void OnShowAchievements()
    {
        MonoSingleton<SocialModule>.Instance.AchievementController.ShowAchievement();
    }

    private void OnToggleCheckForUI(Boolean aValue)
    {
        if (aValue)
        {
            mCheckForUICoroutine = CheckForUICoroutine();
            StartCoroutine(mCheckForUICoroutine);
        }
        else
        {
            StopCoroutine(mCheckForUICoroutine);
        }
    }

    /// <summary>
    /// Reads touch 0 once per second. Input.GetTouch throws when that touch does not exist, and the
    /// empty catch keeps the loop alive. It runs until the toggle stops it.
    /// </summary>
    private IEnumerator CheckForUICoroutine()
    {
        while (true)
        {
            try
            {
                Input.GetTouch(0);
            }
            catch
            {
            }
            yield return new WaitForSeconds(1);
        }
    }
}
