using UnityEngine;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine.SceneManagement;
using allalor.conman.input;

/// <summary>
/// Screen manager class implementation that uses resolution
/// </summary>
public class ConManScreenManager : UnityScreenManager, IConManScreenManager
{
	/// <summary>
	/// Every EScreen passed to the public methods is resolved through this map.
	/// </summary>
	public ScreenMap m_ScreenMap;
	public RData m_LoadingScreenRData = null;
	
	private static ConManScreenManager sInstance = null;
	private RData mCurrentScreenRData = null;
	
	// All scripts implementing IBackButtonManagable place themselves here.
	// The stack gets inspected from the one at the back towards the next,
	// which makes it possible for a popup to hide behind another one.
	private List<IBackButtonManagable> mBackButtonManagableList = null;

	/// <summary>
	/// Gets the screen manager instance.
	/// </summary>	
	public static IConManScreenManager Instance
	{
		// Caches the base singleton cast to this type. If the cast fails, the cache stays null and
		// the lookup runs again on the next access.
		get { return sInstance ?? (sInstance = ScreenManager.Instance as ConManScreenManager); }
	}

	/// <summary>
	/// Unsubscribes from both events that Start subscribed to. InputManager is checked first so
	/// that teardown does not create it again.
	/// </summary>
	protected void OnDestroy()
	{
		mBackButtonManagableList.Clear();

		if (InputManager.IsInstantiated)
		{
			InputManager.Instance.BackButtonPressed -= OnBackButtonPressed;
		}
		ScreenManager.OnScreenDestroyed -= OnScreenDestroyedEventHandler;
		
	}
	
	// Use this for initialization
	protected void Start()
	{
		mBackButtonManagableList = new List<IBackButtonManagable>();

		CurrentResolution = ResolutionManager.BestResolution.m_ResolutionNameInEnum;
		// The comparison ignores case, so "HD" and "hd" both select the HD mode.
		IsHdResolution = (CurrentResolution.ToLower() == "hd");

		InputManager.Instance.BackButtonPressed += OnBackButtonPressed;
		ScreenManager.OnScreenDestroyed += OnScreenDestroyedEventHandler;
	}

	private void OnScreenDestroyedEventHandler(RData aRData, UIScreen aUIScreen)
	{
	}
	
// Dynamic resolution loading
#region Properties

	/// <summary>
	/// Current game resolution name in Resolution.Enum type.
	/// </summary>
	public string CurrentResolution { get; private set; }	
	
	/// <summary>
	/// Is selected resolution mode hd
	/// </summary>
	public bool IsHdResolution { get; private set; }
	
#endregion

#region Interface
	
	/// <summary>
	/// Changes the visible screen by the specified type with default transition
	/// </summary>
	/// <param name="aScreenType"> New screen type </param>
	public Coroutine ChangeScreen(EScreen aScreenType)
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		// Only screens on the main layer can become the current screen. A request for any other
		// layer is ignored.
		if (lScreenData.Layer.m_LayerID != m_MainLayer.m_LayerID) return null;
		
		// The screen is recorded as current before loading starts, so the back button is routed to
		// the new screen while it loads.
		mCurrentScreenRData = lScreenData.Screen;
		ScreenLoadingManager.Instance.PreloadScreen(aScreenType, EScreen.TransitionDefault);
		
		// This returns null because ScreenLoadingManager does the switch, so callers have no
		// coroutine to yield on.
		return null;
	}
	
	public Coroutine ChangeScreenWithoutTransition(EScreen aScreenType)
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		if(lScreenData.Layer.m_LayerID != m_MainLayer.m_LayerID) return null;
		
		mCurrentScreenRData = lScreenData.Screen;
		ScreenLoadingManager.Instance.PreloadScreen(aScreenType, EScreen.None);

		return null;
	}
	
	/// <summary>
	/// Shows the popup to the player
	/// </summary>
	/// <param name="aScreenType">Screen type which will be displayed</param>
	public Coroutine ShowScreen(EScreen aScreenType)
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		return ShowScreen(lScreenData.Screen, null, lScreenData.Layer);
	}
	
	/// <summary>
	/// Shows the popup to the player via calling on delegate when created
	/// </summary>
	/// <param name="aScreenType">Screen type which will be displayed</param>
	public Coroutine ShowScreen(EScreen aScreenType, System.Action<UIScreen> aLoadedCallback)
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		return ShowScreen(lScreenData.Screen, aLoadedCallback, lScreenData.Layer);
	}

	public Coroutine ShowScreen<T>(EScreen aScreenType, System.Action<T> aLoadedCallback) where T : UIScreen
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		// The cast uses "as", so the callback receives null if the loaded screen is not a T.
		return ShowScreen(lScreenData.Screen, delegate(UIScreen aUiScreen)  { aLoadedCallback(aUiScreen as T); }, lScreenData.Layer);
	}
	
	/// <summary>
	/// Hides the shown popup
	/// </summary>
	/// <param name="aScreenType">Screen type which will be hided</param>
	public Coroutine HideScreen(EScreen aScreenType)
	{
		ScreenData lScreenData = m_ScreenMap.GetScreenData(aScreenType);
		return HideScreen(lScreenData.Screen);
	}
	
	public Coroutine HideMainScreenLayer()
	{
		return HideScreenLayer(m_MainLayer);
	}
	
	/// <summary>
	/// Changes the level with the specified type with transition
	/// </summary>
	/// <param name="aScene">Scene which wants to load</param>
	public void ChangeLevelWithTransition(EScene aScene)
	{
		ChangeLevelWithTransition(aScene, EScreen.TransitionDefault);
	}

	/// <summary>
	/// Changes the level with the specified type with transition
	/// </summary>
	/// <param name="aScene">Scene which wants to load</param>
	/// <param name="aTransitionType">Transition type which helps transitioning screen for better acitivity</param>
	public void ChangeLevelWithTransition(EScene aScene, EScreen aTransitionType)
	{
		SceneLoadingManager.Instance.PreloadScene(aScene, aTransitionType);
	}
	
	/// <summary>
	/// Gets the screen data by ScreenType
	/// </summary>
	/// <returns>The screen data.</returns>
	/// <param name="aScreenType">Screen type</param>
	public ScreenData GetScreenData(EScreen aScreenType)
	{
		return m_ScreenMap.GetScreenData(aScreenType);
	}
	public UIScreen GetScreen(EScreen aScreenType)
	{
		return GetScreen(GetScreenData(aScreenType).Screen);
	}
		
	/// <summary>
	/// Registers script to be able to handle 'back button' pressing in case of android
	/// </summary>
	/// <param name="aInstance">Instance that handles back button input managing</param>
	public void RegisterBackButton(IBackButtonManagable aInstance)
	{
		mBackButtonManagableList.AddUnique(aInstance);
	}

	/// <summary>
	/// Unregisters script to be not able to handle 'back button' pressing in case of android
	/// </summary>
	/// <param name="aInstance">Instance that handles back button input managing</param>
	public void UnregisterBackButton(IBackButtonManagable aInstance)
	{
		mBackButtonManagableList.Remove(aInstance);
	}
	
	/// <summary>
	/// Called back button pressed
	/// </summary>
	private void OnBackButtonPressed()
	{
		// Back presses are ignored while a transition is showing or a tutorial is active.
		if (IsLayerActive(m_TransitionLayer) ||
			(Allalor.ConMan.Tutorial.TutorialModule.IsInstantiated && Allalor.ConMan.Tutorial.TutorialModule.Instance.IsTutorialActive()))
		{
			return;
		}

		// If title screen is shown, quit the game.
		Scene lActiveScene = SceneManager.GetActiveScene();
		// Build index 0 is treated as the title screen. The quit prompt is flagged as shown during
		// loading.
		if (lActiveScene.buildIndex == 0)
		{
			AskToQuitGame(true);
			return;
		}
		
		// Ask all 'back-button' managable script in the game if they wanna execute back button action
		// From the back of the list let the elements check if they want to consume the event.
		bool lExecuteBackAction = true;
		
		// Handlers are asked from the most recently registered to the first. The first one that
		// returns true consumes the press, and no other handler is asked.
		int lCount = mBackButtonManagableList.Count;
		
		if (lCount > 0)
		{
			for (int i = lCount - 1; i >= 0; --i)
			{
				lExecuteBackAction = !mBackButtonManagableList[i].ExecuteBackButton();
				
				if (!lExecuteBackAction) break;
			}
		}
		else
		{
			// The current screen's BaseController is asked only when no handler is registered. If
			// it returns true, the press is consumed.
			UIScreen lUIScreen = GetScreen(mCurrentScreenRData);
			if (lUIScreen != null)
			{
				// Make screen to execute back button action
				BaseController lController = lUIScreen.GetComponent<BaseController>();
				if (lController != null)
				{
					lExecuteBackAction = !lController.ExecuteBackAction();
				}
			}
		}
		
		// If nothing consumed the press, including when no screen or controller is found, the
		// player is asked to quit.
		if (lExecuteBackAction)
		{
			AskToQuitGame();
		}
	}

	/// <summary>
	/// This method will ask to the player if he really wants to quit the game.
	/// </summary>
	/// <param name="aIsDuringLoading">Specifies whether this question was thrown during loading or not</param>
	public void AskToQuitGame(bool aIsDuringLoading = false)
	{
		GenericQuestionPopupData lPopupData = new GenericQuestionPopupData
		{
			IsDuringLoading = aIsDuringLoading,
			TitleText = "Quit Game",
			MessageText = "Do you really want\r\n to quit the game?",
            CancelButtonText = "No",
			AcceptButtonText = "Yes",
			PopupClosedCallback = OnQuitGameConfirmationPopupClosed,
		};
		
		PopupManager.Instance.ShowPopup(lPopupData);
	}
	
	/// <summary>
	/// Called when the quit game confirmation popup has been closed
	/// </summary>
	/// <param name='aPopupResult'>
	/// The result indicating whether the player confirmed to close
	/// the game or not.
	/// </param>
	private static void OnQuitGameConfirmationPopupClosed(PopupResponse aPopupResult)
	{
		if (aPopupResult == EPopupResponse.Accept)
		{
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Returns false for screens that should close silently. An RData missing from the map resolves
	/// to EScreen.None, which is in the list, so unmapped screens are also silent.
	/// </summary>
	private bool ScreenIsValidForCloseSound(RData aClosedScreenRdata)
	{
		bool lPlayCloseSound = true;
		EScreen lCurrentEScreen = m_ScreenMap.GetEScreenByRData(aClosedScreenRdata);

		switch (lCurrentEScreen) 
		{
			case EScreen.DebugServerSelector:
			case EScreen.DebugCheatMenu:
			case EScreen.Foreground:
			case EScreen.MainTitle:
			case EScreen.MainSaveSelector:
			case EScreen.TransitionDefault:
			case EScreen.TransitionCombatView:
			case EScreen.None:
			case EScreen.BackgroundEmpty:
			case EScreen.DialogScreen:
			case EScreen.TutorialConsole:
			case EScreen.LoadingDefault:
				lPlayCloseSound = false;
				break;
			default:
				break;
		}
		
		return lPlayCloseSound;
	}
	
	#endregion

	#region Explicit of IScreenManagerPart
	//---------------------------------------------

	ScreenManager.Layer IConManScreenManager.GetLayerByName(string aLayerName)
	{
		// These explicit implementations expose the base ScreenManager overloads through
		// IConManScreenManager without changing their behaviour.
		return base.GetLayerByName(aLayerName);
	}

	Coroutine IConManScreenManager.ShowScreen(RData aScreen, object aInitInfos, System.Action<UIScreen> aCallback, ScreenManager.Layer aLayer, int aPriority, bool aHideOther)
	{
		return base.ShowScreen(aScreen, aInitInfos, aCallback, aLayer, aPriority, aHideOther);
	}

	Coroutine IConManScreenManager.HideScreen(UIScreen aUIScreen)
	{
		return base.HideScreen(aUIScreen);
	}

	Coroutine IConManScreenManager.HideScreenLayer(ScreenManager.Layer aLayer)
	{
		return base.HideScreenLayer(aLayer);
	}
	
	Coroutine IConManScreenManager.ChangeLevel(string aLevelName)
	{
		return base.ChangeLevel(aLevelName);
	}

	UIScreen IConManScreenManager.GetScreen(RData aScreenRData)
	{
		return base.GetScreen(aScreenRData);
	}

	bool IConManScreenManager.ContainsScreen(RData aScreenRData)
	{
		return base.ContainsScreen(aScreenRData);
	}
	#endregion
}
