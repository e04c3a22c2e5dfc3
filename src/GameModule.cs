/*
 * Runs a one-at-a-time queue of full-screen game flows such as level-up popups, tutorials, con
 * bags, dialogs and offer popups. Queue methods set bits in mQueuedSystems. While any bit is set,
 * Update calls ResolveQueues each frame, and it starts the highest-priority pending flow only when
 * mActiveSystem is None. Starting a flow closes open screens, marks it active and hooks a
 * completion handler. Each handler clears mActiveSystem and calls ResolveQueues at once, so the
 * next flow follows without waiting a frame.
 */
using System;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using UnityEngine;

public class GameModule : AbstractModule<GameModule>
{
	#region Public Member(s)

	public ConsoleLog Log { get; private set; }
	public ScreenManager.Layer[] ClosableLayers;

	#endregion

	#region Private Member(s)

	private EQueuedSystem mActiveSystem;
	/// <summary>
	/// Bit set of pending flows; requesting a flow that is already pending adds nothing.
	/// </summary>
	private EQueuedSystem mQueuedSystems;

	#endregion

	#region Protected Method(s)

	protected override void Destroy()
	{
	}

	protected override void OnModuleReady()
	{
		Log = Logger.GetConsoleLog(ELogCategory.Game);

		ConventionModule.Instance.ConventionLaunched += OnConventionLaunched;
	}

	protected override void OnTemplateFilesUpdated()
	{
	}

	private void OnConventionLaunched()
	{
		// Unsubscribes first so these checks run only on the first launch after the module is
		// ready.
		ConventionModule.Instance.ConventionLaunched -= OnConventionLaunched;

		SocialModule.Instance.AchievementController.ReportAchievementProgressForLevels();

		RewardModule.Instance.CheckForDailyReward();
		RewardModule.Instance.CheckForSpecialOffer();
		
		if (RewardModule.Instance.IsPendingCollectedConBag)
		{
			QueueConBag();
		}

		// Users below level 4 get no what's-new popup from here, though the reward and offer
		// checks above still ran.
		if (InventoryModule.Instance.UserLevel < 4)
		{
			return;
		}

		QueueWhatsNewPopup();
	}

	#endregion

	#region Private Method(s)

	private void Update()
	{
		if (mQueuedSystems == EQueuedSystem.None)
		{
			return;
		}
		
		ResolveQueues();
	}
	#endregion

	#region Public Method(s)

	/// <summary>
	/// Called before each flow starts so it opens over a bare HUD: hides every configured layer,
	/// turns the blocker off, re-enables the showdown navigation menu and closes the inventory
	/// tray.
	/// </summary>
	public void CloseScreensAndPopups()
	{
		int numberOfClosableLayers = ClosableLayers.Length;
		for (int cachedLayerIndex = 0; cachedLayerIndex < numberOfClosableLayers; cachedLayerIndex++)
		{
			ScreenManager.Instance.HideScreenLayer(ClosableLayers[cachedLayerIndex]);
		}

		HUDBlockerUtil.BlockerActive = false;
		ShowdownHUDView showdown = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
		showdown.ToggleNavigationMenu(true);

		InventoryTrayHUDView trayHUDView = HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray).GetComponent<InventoryTrayHUDView>();
		trayHUDView.CloseTrayButtonClicked();

        // Errors from removing the assignment menu or unselecting the editor object are logged and
        // swallowed so the flow still starts.
        try
		{
			HUDManager.Instance.RemoveHud(EScreen.HudAssigmentTaskMenu);
			ConventionEditorModule.Instance.UnselectCurrentObject(false);
		}
		catch (Exception ex)
		{
			Debug.LogError("Error closing screens: " + ex.Message);
		}

	}

	public void QueueLevelUp()
	{
		AddSystemToQueue(EQueuedSystem.LevelUp);
	}

	public void QueueConBag()
	{
		AddSystemToQueue(EQueuedSystem.ConBag);
	}

	public void QueueTutorial()
	{
		AddSystemToQueue(EQueuedSystem.Tutorial);
	}

	public void QueueMissedSurpriseVipDialog()
	{
		AddSystemToQueue(EQueuedSystem.MissedSurpriseVipDialog);
	}

	public void QueueFreebieReward()
	{
		AddSystemToQueue(EQueuedSystem.FreebieReward);
	}

	public void QueueSpecialOffer()
	{
		AddSystemToQueue(EQueuedSystem.SpecialOffer);
	}

	public void QueueWhatsNewPopup()
	{		
		// Queues only when this NewsModule flag is true; otherwise the request is dropped, not
		// deferred.
		if (!NewsModule.Instance.IsWhatsNewPopupDisplayedToUser)
		{
			return;
		}

		AddSystemToQueue(EQueuedSystem.WhatsNewPopup);
	}
	#endregion

	#region Private Method(s)

	private void ResolveQueues()
	{
		// A running flow blocks all others; its completion handler calls back here.
		if (mActiveSystem != EQueuedSystem.None)
		{
			return;
		}

		// The checks below give the priority order: level-up, tutorial, then con bag, missed VIP
		// dialog, daily reward, special offer and what's new.
		if (IsSystemInQueue(EQueuedSystem.LevelUp))
		{
			RemoveSystemFromQueue(EQueuedSystem.LevelUp);
			mActiveSystem = EQueuedSystem.LevelUp;
			CloseScreensAndPopups();
			RewardModule.Instance.LevelUpPopupsClosed += LevelUpPopupsClosed;
			RewardModule.Instance.DisplayLevelUpPopups();
			return;
		}

		if (IsSystemInQueue(EQueuedSystem.Tutorial))
		{
			RemoveSystemFromQueue(EQueuedSystem.Tutorial);
			mActiveSystem = EQueuedSystem.Tutorial;
			CloseScreensAndPopups();
			TutorialModule.Instance.TutorialEnded += OnTutorialEnded;
			TutorialModule.Instance.LaunchQueuedTutorial();
			return;
		}
		
		// While a tutorial runs, only level-up and tutorial requests can start; the rest stay
		// queued.
		if(TutorialModule.Instance.IsTutorialActive())
		{
			return;
		}
		
		if(IsSystemInQueue(EQueuedSystem.ConBag))
		{
			RemoveSystemFromQueue(EQueuedSystem.ConBag);
			mActiveSystem = EQueuedSystem.ConBag;
			CloseScreensAndPopups();
			RewardModule.Instance.CollectedConBagsOpened += OnCollectedConBagsOpened;
			RewardModule.Instance.OpenNextConBag();
			return;
		}

		if (IsSystemInQueue(EQueuedSystem.MissedSurpriseVipDialog))
		{
			RemoveSystemFromQueue(EQueuedSystem.MissedSurpriseVipDialog);
			mActiveSystem = EQueuedSystem.MissedSurpriseVipDialog;
			CloseScreensAndPopups();
			DialogModule.Instance.DialogEnded += OnMissedSurpriseVipDialogEnded;
			DialogModule.Instance.StartDialog(GameEventModule.Instance.GameEventConfiguration.missedJackMooreDialogId);
			return;
		}
		
		if(IsSystemInQueue(EQueuedSystem.FreebieReward))
		{
			RemoveSystemFromQueue(EQueuedSystem.FreebieReward);
			mActiveSystem = EQueuedSystem.FreebieReward;
			CloseScreensAndPopups();
			RewardModule.Instance.ShowDailyRewardPopup(OnDailyRewardPopupClosed);
			return;
		}
		
		if (IsSystemInQueue(EQueuedSystem.SpecialOffer))
		{
			// In building mode the offer stays queued, and since nothing later is checked, what's
			// new also waits until building mode ends.
			if (ConventionEditorModule.Instance.IsInBuildingMode)
			{
				return;
			}
			
			RemoveSystemFromQueue(EQueuedSystem.SpecialOffer);
			// The request is consumed even when no offer is available, so it is not retried.
			if (!RewardModule.Instance.IsSpecialOfferAvailable)
			{
				return;
			}
			mActiveSystem = EQueuedSystem.SpecialOffer;
			CloseScreensAndPopups();
			// SpecialOfferType is one-based here; type 1 selects shop item index 0.
			SpecialOfferPopupData specialOfferPopupData = new SpecialOfferPopupData
			{
				ShopItemIndex = (byte)(RewardModule.Instance.SpecialOfferType - 1),
				PopupClosedCallback = OnSpecialOfferPopupClosed
			};
			PopupManager.Instance.ShowPopup(specialOfferPopupData);
			RewardModule.Instance.IsSpecialOfferHasBeenDisplayed = true;
			return;
		}

		if(IsSystemInQueue(EQueuedSystem.WhatsNewPopup))
		{
			RemoveSystemFromQueue(EQueuedSystem.WhatsNewPopup);
			mActiveSystem = EQueuedSystem.WhatsNewPopup;
			CloseScreensAndPopups();

			WhatsNewPopupData whatsNewPopup = new WhatsNewPopupData
			{
				TitleText = LocalizationDriver.Instance.GetString(NewsModule.Instance.Configuration.whatsNewTitleLocalizationId),
				Entries = NewsModule.Instance.WhatsNewEntries,
				Configuration = NewsModule.Instance.Configuration,
				PopupClosedCallback = OnWhatsNewPopupClosed
			};
			PopupManager.Instance.ShowPopup(whatsNewPopup);
		}

	}
	#endregion

	private void LevelUpPopupsClosed(bool aIsParaConLevel)
	{
		RewardModule.Instance.LevelUpPopupsClosed -= LevelUpPopupsClosed;
		mActiveSystem = EQueuedSystem.None;
		
		// At the top level the maximum-level popup is shown first, and the queue resumes when it
		// closes.
		if (InventoryModule.Instance.IsUserAtHighestLevel && !aIsParaConLevel)
		{
			MaximumLevelPopupData maximumLevelPopupData = new MaximumLevelPopupData
			{
				PopupClosedCallback = OnMaximumLevelPopupClosed
			};
			PopupManager.Instance.ShowPopup(maximumLevelPopupData);
			return;
		}
		
		ResolveQueues();
	}
	
	private void OnMaximumLevelPopupClosed(PopupResponse aPopupResponse)
	{
		ResolveQueues();
	}

	private void OnCollectedConBagsOpened()
	{		
		RewardModule.Instance.CollectedConBagsOpened -= OnCollectedConBagsOpened;
		mActiveSystem = EQueuedSystem.None;
		// Also drops any con bag request made while the bags were opening.
		RemoveSystemFromQueue(EQueuedSystem.ConBag);
		ResolveQueues();
	}
	
	private void OnTutorialEnded( int aReferenceIdentifier)
	{
		TutorialModule.Instance.TutorialEnded -= OnTutorialEnded;
		mActiveSystem = EQueuedSystem.None;
		ResolveQueues();
	}
	
	private void OnMissedSurpriseVipDialogEnded()
	{
		DialogModule.Instance.DialogEnded -= OnMissedSurpriseVipDialogEnded;
		mActiveSystem = EQueuedSystem.None;
		ResolveQueues();
	}
	
	private void OnDailyRewardPopupClosed(PopupResponse aPopupResponse)
	{
		mActiveSystem = EQueuedSystem.None;
		ResolveQueues();
	}
	
	private void OnWhatsNewPopupClosed(PopupResponse aPopupResponse)
	{
		mActiveSystem = EQueuedSystem.None;
		ResolveQueues();
	}
	
	private void OnSpecialOfferPopupClosed(PopupResponse response)
	{
		mActiveSystem = EQueuedSystem.None;
		ResolveQueues();
	}
	
	/// <summary>
	/// Each value is a distinct bit so several requests can be pending at once.
	/// </summary>
	[Flags]
	private enum EQueuedSystem
	{
		None                			 = 0,
		ConBag                			 = 1,
		LevelUp               			 = 2,
		Tutorial			  			 = 4,
		FreebieReward		  			 = 8,
		MissedSurpriseVipDialog          = 16,
		WhatsNewPopup		 			 = 32,
		SpecialOffer		 			 = 64,
	}

	private void AddSystemToQueue(EQueuedSystem aSystem)
	{
		mQueuedSystems |= aSystem;
	}
	
	private void RemoveSystemFromQueue(EQueuedSystem aSystem)
	{
		mQueuedSystems &= ~aSystem;
	}
	
	/// <summary>
	/// Example: with ConBag and LevelUp pending the set is 3; checking LevelUp gives 3 &amp; 2 = 2,
	/// a match, and removing it leaves 3 &amp; ~2 = 1.
	/// </summary>
	private bool IsSystemInQueue(EQueuedSystem aSystem)
	{
		return (mQueuedSystems & aSystem) == aSystem;
	}
}
