using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

/// <summary>
/// Runs a scene change: transition in, loading screen, unload previous RData, preload new RData,
/// change level, wait for the launcher, then transition out.
/// </summary>
public class SceneLoadingManager : BelmeZa.MonoSingleton<SceneLoadingManager>
{
    #region Events
    private event System.Action mSceneReady;
    public event System.Action SceneReady
    {
        add
        {
            mSceneReady += value;
        }
        remove
        {
            mSceneReady -= value;
        }
    }
    #endregion

    #region Members
    [SerializeField]
    private int m_MaximumCoroutinePerFrame = 5;

    //The screen handling the preloading of the new scene
    private AbstractScenePreloader mActivePreloader;

    //The scene's in and out transition, if any
    private AbstractTransition mActiveTransition;

    //The active loading screen
    private UIScreen mActiveLoadingScreen;

    //The name of the scene to load
    private EScene mSceneToLoad;

    private SceneAttribute mSceneToLoadProperties;

    //The name of the scene whose RData are currently loaded
    private string mCurrentSceneName;

    //The list of RData to load when leaving the current scene, mapped by scene
    private readonly Dictionary<string, List<RData>> mLoadedRData = new Dictionary<string, List<RData>>();
    #endregion

    #region Unity Methods
	protected void OnDestroy()
	{
        // Drops references only; the RData in the lists are not disposed here.
        mLoadedRData.Clear();
		base.OnDestroy();
	}
    #endregion

    #region MonoSingleton

    protected override void Init()
    {
        
    }

    #endregion

    /// <summary>
    /// Loads a new scene with a transition.
    /// </summary>
    public void PreloadScene(EScene aScene, EScreen aTransitionType)
    {
        mSceneToLoad = aScene;
        // Read once per request; a later PreloadScene call overwrites it while a load is still
        // running.
        mSceneToLoadProperties = EnumExtension.GetAttributeExt<SceneAttribute>(mSceneToLoad);

        // Focus of the transition will be set to 1 by the transition itself
        ConManScreenManager.Instance.ShowScreen(aTransitionType, OnTransitionScreenLoaded);
    }

    private void OnTransitionScreenLoaded(UIScreen aUIScreen)
    {
        mActiveTransition = aUIScreen.GetComponent<AbstractTransition>();
        // The loading screen is shown only after the in animation ends, so the transition covers
        // its appearance.
        mActiveTransition.PlayInAnimation(OnInTransitionDone);
    }

    private void OnInTransitionDone(AbstractTransition aTransition)
    {
        ConManScreenManager.Instance.ShowScreen(EScreen.LoadingDefault, OnLoadingScreenLoaded);
    }

    private void OnLoadingScreenLoaded(UIScreen aUIScreen)
    {
        mActiveLoadingScreen = aUIScreen;
        LaunchScenePreloading();
    }

    private void LaunchScenePreloading()
    {
        MonoBehaviourExt.StartCoroutineAdvanced(this, PreloadSceneCoroutine());
    }

    private IEnumerator PreloadSceneCoroutine()
    {
        // The previous scene's RData are disposed before new data loads, so both sets are never
        // held at once.
        yield return UnloadCurrentScene();

        ConManScreenManager.Instance.HideMainScreenLayer();

        //Launch the pre-loader for the new scene if any
        if (mSceneToLoadProperties.Preloader != null)
        {
            // Preloader is null when the cast fails, and the next line then throws.
            mActivePreloader = Activator.CreateInstance(mSceneToLoadProperties.Preloader) as AbstractScenePreloader;
            List<RData> dataToLoad = mActivePreloader.GetRDataListToLoad();

            //List the data to load for removal and load them
            string sceneName = mSceneToLoadProperties.SceneName;
            // Remembered so the next unload knows which list to dispose.
            mCurrentSceneName = sceneName;
            if (mLoadedRData.ContainsKey(sceneName))
                mLoadedRData[sceneName] = dataToLoad;
            else
                mLoadedRData.Add(sceneName, dataToLoad);

            //Preparing all data to be loaded
            List<Coroutine> routineToWait = new List<Coroutine>();

            //Preloading data with cheating, limiting the coroutine cost
            int currentMax = m_MaximumCoroutinePerFrame;
            int length = dataToLoad.Count;
            for (int i = 0; i < length; ++i)
            {
                RData rdataToLoad = dataToLoad[i];

                routineToWait.Add(rdataToLoad.Load());

                // With a batch size of 5, loads 0–5 are started and awaited together (six), then
                // 6–10, 11–15, and so on.
                if (i == currentMax)
                {
                    // Waits until every coroutine in the batch has finished before starting the
                    // next.
                    yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
                    routineToWait.Clear();
                    currentMax += m_MaximumCoroutinePerFrame;
                }
            }

            //Need to wait for the end of the the last data
            if (routineToWait.Count > 0)
            {
                // Leftover loads, e.g. 8 items with batch size 5 leaves indexes 6 and 7.
                yield return MultiRoutine.StartCoroutines(this, routineToWait.ToArray());
            }

            //We are sure that all datas are laoded here
            mLoadedRData[sceneName] = dataToLoad;

            //Start loading other data and wait for the end of the process
            mActivePreloader.Preload();
            // Polled once per frame; a preloader that never sets the flag stalls the load forever.
            while (!mActivePreloader.IsPreloadingDone)
                yield return null;
        }

        // Subscribed before ChangeLevel so the event is not missed if it fires early.
        ScreenManager.OnLevelChanged += OnLevelChanged;
        ConManScreenManager.Instance.ChangeLevel(mSceneToLoadProperties.SceneName);
    }

    private void OnLevelChanged(string aLevelName)
    {
        // Unsubscribed at once so later level changes do not reenter this flow.
        ScreenManager.OnLevelChanged -= OnLevelChanged;

        // Searches the newly loaded level; with no launcher, loading completes at once.
        AbstractSceneLauncher launcher = FindObjectOfType<AbstractSceneLauncher>();

        if (launcher == null) {
            CompleteSceneLoading();
        }
        else {
            launcher.SceneReady += OnLauncherReady;
        }
    }

    private void OnLauncherReady(AbstractSceneLauncher aLauncher)
    {
        aLauncher.SceneReady -= OnLauncherReady;
        CompleteSceneLoading();
    }

    private void CompleteSceneLoading()
    {
        // Runs before listeners and before the loading screen is hidden, so the cleanup stays
        // behind the screen.
        ClearMemory();
        if (mSceneReady != null)
        {
            mSceneReady();
        }

        ConManScreenManager.Instance.HideScreen(mActiveLoadingScreen);
        // Here mActiveTransition is always set, since PreloadScene always shows a transition.
        mActiveTransition.PlayOutAnimation(OnOutTransitionDone);
    }

    private void OnOutTransitionDone(AbstractTransition aTransition)
    {
        UIScreen screen = mActiveTransition.GetComponent<UIScreen>();
        ConManScreenManager.Instance.HideScreen(screen);
    }

    /// <summary>
    /// Unloads the current scene's preloader and disposes the RData it loaded.
    /// </summary>
    private IEnumerator UnloadCurrentScene()
    {
        //Nothing to unload if no scene has been loaded before
        if (mActivePreloader == null)
        {
            // Only the preloader marks a previous load; scenes without one leave nothing to unload
            // here.
            yield break;
        }

        mActivePreloader.Unload();

        //Non mapped RData are the data loaded by the loading screen

        //Other SData are removed here
        string sceneName = mCurrentSceneName;
        if (sceneName != null && mLoadedRData.ContainsKey(sceneName))
        {
            List<RData> rDataList = mLoadedRData[sceneName];
            for (int count = rDataList.Count, i = 0; i < count; ++i)
            {
                rDataList[i].Dispose();
            }

            // The key is kept with an empty list, so a second unload disposes nothing.
            mLoadedRData[sceneName].Clear();
        }

        mActivePreloader = null;
        // Frees the disposed assets before the new scene's data starts loading.
        ClearMemory();
    }

    /// <summary>
    /// Clear unused memory
    /// http://forum.unity3d.com/threads/best-place-to-call-gc-collect.99206/
    /// </summary>
    public void ClearMemory()
    {
        // Unloading assets first lets the following collection also reclaim memory those assets
        // held.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
