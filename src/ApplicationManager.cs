using System;
using System.Collections;
using allalor.localization.driver;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The persistent root of the game, made once by ApplicationManagerSpawner from the manager prefab
/// (which also carries the other managers). At start it loads the localization, fetches the game
/// status from the server, checks the app version against it and launches the modules; then it is
/// ready and raises ApplicationReady, which the modules and the scene launchers wait for. It also
/// tells of pause and resume, and runs coroutines and delayed calls for objects that are not
/// behaviours.
/// </summary>
public partial class ApplicationManager : MonoSingleton<ApplicationManager>
{
    [Serializable]
    public class ApplicationConfiguration
    {
        /// <summary>
        /// Plays with the templates shipped in the build only, never fetching them online.
        /// </summary>
        public bool IsUsingOfflineMode;
    }

    public ApplicationConfiguration Configuration = new ApplicationConfiguration();

    public int TargetFps = 30;

    public GameStatusFetcher GameStatusFetcher;
    public ModuleLauncher ModuleLauncher;

    public event Action ApplicationReady;
    public event Action ApplicationPaused;
    public event Action ApplicationResumed;

    /// <summary>
    /// True once the modules are launched; stays true for the rest of the session.
    /// </summary>
    public bool IsReady { get; private set; }

    public string AppVersion
    {
        get { return Application.version; }
    }

    /// <summary>
    /// What the game status server answered (null until then).
    /// </summary>
    public GameStatusData GameStatusData { get; set; }

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = TargetFps;
        Debug.Log("ApplicationManager: created, version " + AppVersion + ".");
    }

    protected void Start()
    {
        // A second manager (one placed in a scene by hand) leaves the boot to the first.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        LoadLocalization();
        FetchGameStatus();
    }

    protected void OnApplicationPause(bool aIsPaused)
    {
        if (aIsPaused)
        {
            ApplicationPaused.Raise();
        }
        else
        {
            ApplicationResumed.Raise();
        }
    }

    /// <summary>
    /// Calls aCallback after aDelay seconds of game time, or on the next frame when aDelay is 0.
    /// </summary>
    public void DelayCall(Action aCallback, float aDelay = 0f)
    {
        StartCoroutine(DelayCallCoroutine(aCallback, aDelay));
    }

    private static IEnumerator DelayCallCoroutine(Action aCallback, float aDelay)
    {
        if (aDelay > 0f)
        {
            yield return new WaitForSeconds(aDelay);
        }
        else
        {
            yield return null;
        }
        aCallback();
    }

    #region Boot

    /// <summary>
    /// The device language picks the game language (English when the game lacks it); the strings
    /// load before anything can show a popup.
    /// </summary>
    private void LoadLocalization()
    {
        LocalizationDriverAssembly.Initialize();
        var language = ELanguageExtension.FromSystemLanguage(Application.systemLanguage);
        MonoSingleton<LocalizationDriver>.Instance.ChangeLanguage(language);
        MonoSingleton<LocalizationDriver>.Instance.LoadLocalization();
        Debug.Log("ApplicationManager: localization loaded (" + language + ").");
    }

    private void FetchGameStatus()
    {
        Debug.Log("ApplicationManager: fetching the game status.");
        GameStatusFetcher.GameStatusReceived += OnGameStatusReceived;
        GameStatusFetcher.FetchGameStatus();
    }

    private void OnGameStatusReceived(GameStatusFetcher aGameStatusFetcher)
    {
        aGameStatusFetcher.GameStatusReceived -= OnGameStatusReceived;
        Debug.Log("ApplicationManager: game status " + aGameStatusFetcher.GameStatus + ".");
        if (aGameStatusFetcher.GameStatus == GameStatusFetcher.EGameStatus.Playable)
        {
            var isChecking = false;
            CheckVersion(ref isChecking);
            if (!isChecking)
            {
                Debug.LogWarning("ApplicationManager: the version checker is not in the build; the version is not checked.");
                LaunchModules();
            }
        }
        else
        {
            // Without a readable game status the game cannot go on: the player is told, and
            // closing the popup fetches the status again.
            var isShown = false;
            ShowGameStatusError(ref isShown);
            if (!isShown)
            {
                Debug.LogError("ApplicationManager: no game status, and the popups are not in the build; the boot stops here.");
            }
        }
    }

    private void LaunchModules()
    {
        Debug.Log("ApplicationManager: launching the modules.");
        ModuleLauncher.LaunchModules(OnModulesLaunched);
    }

    private void OnModulesLaunched()
    {
        Debug.Log("ApplicationManager: modules launched.");
        var isStarted = false;
        InitializeServerTime(ref isStarted);
        if (!isStarted)
        {
            Debug.LogWarning("ApplicationManager: TimeModule is not in the build; the server clock is not started.");
        }
        var isChecked = false;
        CheckForLocalTemplatesWipe(ref isChecked);
        if (!isChecked)
        {
            Debug.LogWarning("ApplicationManager: TemplateManager is not in the build; the templates wipe is not checked.");
        }

        IsReady = true;
        Debug.Log("ApplicationManager: ready.");
        ApplicationReady.Raise();
    }

    // The boot steps that need other systems of the game, each in its own file so that the boot
    // builds and runs as far as the game's files allow; each sets its flag when it ran.
    partial void CheckVersion(ref bool aIsChecking);
    partial void ShowGameStatusError(ref bool aIsShown);
    partial void InitializeServerTime(ref bool aIsStarted);
    partial void CheckForLocalTemplatesWipe(ref bool aIsChecked);

    #endregion
}
