using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

/// <summary>
/// Same flow as the scene loader but for UI screens, with an optional transition; data is keyed by
/// the screen's RData.
/// </summary>
public class ScreenLoadingManager : MonoSingleton<ScreenLoadingManager>
{
    #region Members
    [SerializeField]
    private int m_MaximumCoroutinePerFrame = 5;

	//The screen handling the preloading of the new screen
	private AbstractScreenPreloader mActivePreloader;

	//The previously loaded screen
	private RData mActiveScreenRData;

	//The displayed ui screen
	private UIScreen mActiveUiScreen;

	//The scene's in and out transition
	private AbstractTransition mActiveTransition;

	//The active loading screen
	private UIScreen mActiveLoadingScreen;

	//The name of the screen to load
	private EScreen mScreenToLoad;

	private ScreenAttribute mScreenToLoadProperties;

	//The list of RData to load when the current screen launcher is destroyed
	private readonly Dictionary<RData, List<RData>> mLoadedRData = new Dictionary<RData, List<RData>>();
    #endregion

    #region Unity Methods

	protected void OnDestroy()
	{
		mLoadedRData.Clear();
		base.OnDestroy();
	}
    #endregion

    #region MonoSingleton

    protected override void Init()
    {
        
    }

    #endregion    

    #region Screen Preloading

    public void PreloadScreen(EScreen aScreen, EScreen aTransitionType)
    {
        mScreenToLoad = aScreen;
        mScreenToLoadProperties = EnumExtension.GetAttributeExt<ScreenAttribute>(mScreenToLoad);

		// With no transition, loading starts at once and no loading screen is shown.
		if (aTransitionType == EScreen.None)
		{
			LaunchScreenPreloading();	
		}
		else
		{
			// Focus of the transition will be set to 1 by the transition itself
			ConManScreenManager.Instance.ShowScreen(aTransitionType, OnTransitionScreenLoaded);
		}
    }

	private void OnTransitionScreenLoaded(UIScreen aUIScreen)
	{
		mActiveTransition = aUIScreen.GetComponent<AbstractTransition>();
		mActiveTransition.PlayInAnimation(OnInTransitionDone);
	}

	private void OnInTransitionDone(AbstractTransition aTransition)
	{
		ConManScreenManager.Instance.ShowScreen(EScreen.LoadingDefault, OnLoadingScreenLoaded);
	}

	private void OnLoadingScreenLoaded(UIScreen aUIScreen)
	{
		mActiveLoadingScreen = aUIScreen;
		LaunchScreenPreloading();
	}
	
	private void LaunchScreenPreloading()
	{
		MonoBehaviourExt.StartCoroutineAdvanced(this, PreloadScreenCoroutine());
	}

	private IEnumerator PreloadScreenCoroutine()
	{
		//First, unload the current screen
		if (mActiveUiScreen != null)
		{
			// Runs before the old screen is hidden, so its RData are disposed while it is still on
			// display.
			yield return UnloadCurrentScreen();
            ConManScreenManager.Instance.HideScreen(mActiveUiScreen);
		}

		//Second, load the asset of the new screen
		ScreenData screenData = ConManScreenManager.Instance.GetScreenData(mScreenToLoad);
		// The screen asset must be loaded before the preloader can resolve the data it lists.
		mActiveScreenRData = screenData.Screen;

		//We need to load the screen asset bundle first to then preload its RData
		yield return mActiveScreenRData.Load();

		//Third, launch the pre-loader for the new screen if any
		if (mScreenToLoadProperties != null && mScreenToLoadProperties.Preloader != null)
		{
			// A direct cast, so a wrong type throws here instead of failing later.
			mActivePreloader = (AbstractScreenPreloader) Activator.CreateInstance(mScreenToLoadProperties.Preloader);
			List<RData> dataToLoad = mActivePreloader.GetRDataListToLoad();

			//List the data to load for removal and load them
			if (mLoadedRData.ContainsKey(mActiveScreenRData))
				mLoadedRData[mActiveScreenRData] = dataToLoad;
			else
				mLoadedRData.Add(mActiveScreenRData, dataToLoad);

			//Preparing all data to be loaded
			List<Coroutine> routineToWait = new List<Coroutine>();

			//Preloading data with cheating, limiting the coroutine cost
			int currentMax = m_MaximumCoroutinePerFrame;
			for (int i = 0; i < dataToLoad.Count; ++i)
			{
				RData rdataToLoad = dataToLoad[i];

				routineToWait.Add(rdataToLoad.Load());

				// Same batching as scenes: first batch is six loads at size 5, later ones five.
				if (i == currentMax)
				{
					yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
					routineToWait.Clear();
					currentMax += m_MaximumCoroutinePerFrame;
				}
			}

			//Need to wait for the end of the last data
			if (routineToWait.Count > 0)
			{
				yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
			}

			//We are sure that all datas are loaded here
			mLoadedRData[mActiveScreenRData] = dataToLoad;

			//Start loading other data and wait for the end of the process
			mActivePreloader.Preload();
			// Polled every frame with no timeout.
			while (!mActivePreloader.IsPreloadingDone)
				yield return null;
		}

		ConManScreenManager.Instance.ShowScreen(mScreenToLoad, OnScreenLoaded);
	}

    #endregion

	private void OnScreenLoaded(UIScreen aUiScreen)
	{
		mActiveUiScreen = aUiScreen;
		// A screen without a launcher finishes loading at once.
		AbstractScreenLauncher launcher = aUiScreen.GetComponent<AbstractScreenLauncher>();

		if (launcher == null) {
			CompleteScreenLoading();
		}
		else {
			launcher.ScreenReady += OnLauncherReady;
		}
	}

	private void OnLauncherReady(AbstractScreenLauncher aLauncher)
	{
		aLauncher.ScreenReady -= OnLauncherReady;
		CompleteScreenLoading();
	}

	private void CompleteScreenLoading()
	{
		ClearMemory();

		// Without a transition there is no loading screen to hide either.
		if (mActiveTransition != null)
		{
			ConManScreenManager.Instance.HideScreen(mActiveLoadingScreen);
			// mActiveTransition is reset before the out animation, so a later call with NONE does
			// not replay it.
			AbstractTransition transition = mActiveTransition;
			mActiveTransition = null;
			transition.PlayOutAnimation(OnOutTransitionDone);
		}
	}

	private void OnOutTransitionDone(AbstractTransition aTransition)
	{
		UIScreen screen = aTransition.GetComponent<UIScreen>();
		ConManScreenManager.Instance.HideScreen(screen);
	}

	/// <summary>
	/// Unloads the current screen's preloader and disposes the RData it loaded.
	/// </summary>
	private IEnumerator UnloadCurrentScreen()
	{
		//Nothing to unload if no screen has been loaded before
		if (mActiveScreenRData == null)
		{
			// mActiveScreenRData is set on the first load and never cleared, so this returns only
			// before any load.
			yield break;
		}

		// A screen without a preloader still reaches the disposal step below.
		if (mActivePreloader != null)
		{
			mActivePreloader.Unload();
			mActivePreloader = null;
		}

		//Non mapped RData are the data loaded by the Screen manager

		//Other SData are removed here
		if (mLoadedRData.ContainsKey(mActiveScreenRData))
		{
			List<RData> rDataList = mLoadedRData[mActiveScreenRData];
			for (int count = rDataList.Count, i = 0; i < count; ++i)
			{
				rDataList[i].Dispose();
			}

            // The key is kept, so keys grow by one per distinct screen asset loaded.
            mLoadedRData[mActiveScreenRData].Clear();
		}

		ClearMemory();
	}

    /// <summary>
    /// Clear unused memory
    /// http://forum.unity3d.com/threads/best-place-to-call-gc-collect.99206/
    /// </summary>
    public void ClearMemory()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
