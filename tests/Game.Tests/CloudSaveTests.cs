using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using GameSparks.Core;
using GooglePlayGames;
using Snowstorm.Serialization.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game kept in the cloud: CloudManager over the GameSparks controller and the service stand-in,
/// and the save-choice popup's model that compares the local save with the cloud one.
/// </summary>
public class CloudSaveTests : IDisposable
{
    private const string Collectibles = "{\"collectible\":[]}";

    private readonly string m_PreviousDataPath = Application.persistentDataPath;
    private readonly string m_PreviousResources = Resources.Folder;
    private readonly string m_TempPath = Path.Combine(Path.GetTempPath(), "cloud-" + Guid.NewGuid().ToString("N"));

    public CloudSaveTests()
    {
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        GSServer.Instance = new GSServer();
        GS.Reset();
        PlayGamesPlatform.Instance.SignIn("Alice", "token");
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        SaveTests.ForgetScreenManager();
        GS.Reset();
        PlayGamesPlatform.Instance.SignOut();
        Application.persistentDataPath = m_PreviousDataPath;
        Resources.Folder = m_PreviousResources;
        if (Directory.Exists(m_TempPath))
            Directory.Delete(m_TempPath, true);
    }

    /// <summary>The game started on a device (its own data folder) signed in to Google Play as Alice.</summary>
    private SaveModule StartOn(string aDevice)
    {
        Application.persistentDataPath = Path.Combine(m_TempPath, aDevice);
        GS.Reset();
        GS.SetDeviceId(aDevice);
        return SaveTests.Start();
    }

    /// <summary>Opens the save-choice popup's model and returns the cloud statuses it reported.</summary>
    private static List<CloudSavePopupModel.ECloudDataStatus> FetchChoice(out CloudSavePopupModel aModel)
    {
        var statuses = new List<CloudSavePopupModel.ECloudDataStatus>();
        aModel = new GameObject("PopupCloudSave").AddComponent<CloudSavePopupModel>();
        aModel.CloudProcessCompleted += statuses.Add;
        aModel.FetchRequiredData();
        return statuses;
    }

    [Fact]
    public void SaveIsPushedFromOneDeviceAndPulledIntoTheLocalSlotOnAnother()
    {
        SaveModule save = StartOn("phone");
        save.SelectSaveState(0);
        save.LoadSaveState(0);
        save.ActiveSaveState.UserLevel = 4;
        save.ActiveSaveState.SoftCurrency = 500;
        bool? pushed = null;
        MonoSingleton<CloudManager>.Instance.ForceSaveToCloud(0, Json.ToJson(save.ActiveSaveState, false, true) + ";;;" + Collectibles, ok => pushed = ok);
        Assert.True(pushed);
        Assert.True(MonoSingleton<CloudManager>.Instance.LastSuccessfulSaveTimestamp > 0);

        save = StartOn("tablet");
        CloudSavePopupModel model;
        List<CloudSavePopupModel.ECloudDataStatus> statuses = FetchChoice(out model);

        Assert.Equal(new[] { CloudSavePopupModel.ECloudDataStatus.CloudDataFound }, statuses);
        Assert.True(model.IsLocalNewGame);
        Assert.Equal(500, model.CloudSaveState.SoftCurrency);
        Assert.Equal(Collectibles, model.CloudCollectiblesString);

        // Choosing the cloud save: it goes into the first slot, which then loads.
        save.InjectSaveState(0, model.CloudSaveStateString);
        save.LoadSaveState(0);
        Assert.False(save.IsNewSaveState);
        Assert.Equal(4, save.ActiveSaveState.UserLevel);
    }

    /// <summary>The save-choice popup as its prefab carries it, with the question popup its answers confirm through.</summary>
    private static void AddChoicePopup()
    {
        GameScreens.AddQuestionPopup(EScreen.PopupGenericQuestionLoading);
        GameScreens.AddScreen(EScreen.PopupCloudSave, ELayer.ScreenPopup, aPrefab =>
        {
            CloudSavePopupView view = aPrefab.GetComponent<CloudSavePopupView>();
            view.TitleLabel = GameScreens.Child<Text>(aPrefab, "Title");
            view.CloudSaveDisplay = GameScreens.Child<CloudSaveDisplay>(aPrefab, "Cloud");
            GameObject cloud = view.CloudSaveDisplay.gameObject;
            view.CloudSaveDisplay.SyncingContainer = new GameObject("Syncing");
            view.CloudSaveDisplay.SyncingContainer.transform.SetParent(cloud.transform, false);
            view.CloudSaveDisplay.SyncProgressLabel = GameScreens.Child<Text>(cloud, "Progress");
            view.CloudSaveDisplay.RetryContainer = GameScreens.Child<Text>(cloud, "RetryContainer").gameObject;
            view.CloudSaveDisplay.RetryLabel = GameScreens.Child<Text>(cloud, "RetryLabel");
            view.CloudSaveDisplay.RetryButton = GameScreens.Child<ButtonIgloo>(cloud, "Retry");
            view.CloudSaveDisplay.SaveGameDisplay = SaveDisplay(cloud);
            view.CloudSaveDisplay.CloudContainer = view.CloudSaveDisplay.SaveGameDisplay.gameObject;
            view.CloudSaveButton = GameScreens.Child<ButtonIgloo>(aPrefab, "UseCloud");
            view.RetryCloudButton = GameScreens.Child<ButtonIgloo>(aPrefab, "RetryCloud");
            view.NewGameLabel = GameScreens.Child<Text>(aPrefab, "NewGame");
            view.NewGameContainer = view.NewGameLabel.gameObject;
            view.NewGameButton = GameScreens.Child<ButtonIgloo>(aPrefab, "NewGameButton");
            view.LocalSaveDisplay = SaveDisplay(aPrefab);
            view.LocalSaveContainer = view.LocalSaveDisplay.gameObject;
            view.LocalSaveButton = GameScreens.Child<ButtonIgloo>(aPrefab, "UseLocal");
        }, typeof(CloudSavePopupController), typeof(CloudSavePopupView));
    }

    private static SaveGameDisplay SaveDisplay(GameObject aParent)
    {
        SaveGameDisplay display = GameScreens.Child<SaveGameDisplay>(aParent, "SaveDisplay");
        display.LevelLabel = GameScreens.Child<Text>(display.gameObject, "Level");
        display.ExperienceSlider = GameScreens.Child<ImageIgloo>(display.gameObject, "Experience");
        display.LastSaveLabel = GameScreens.Child<Text>(display.gameObject, "LastSave");
        display.SaveTimeLabel = GameScreens.Child<Text>(display.gameObject, "SaveTime");
        display.SoftCurrencyLabel = GameScreens.Child<Text>(display.gameObject, "Soft");
        display.HardCurrencyLabel = GameScreens.Child<Text>(display.gameObject, "Hard");
        return display;
    }

    /// <summary>Opens the choice popup as the title's flow does, taps one side and confirms; returns the answer.</summary>
    private static PopupResponse Choose(Func<CloudSavePopupView, ButtonIgloo> aSide, out CloudSavePopupView aView)
    {
        PopupResponse response = null;
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupCloudSave, (Action<PopupResponse>)(r => response = r));
        CloudSavePopupView view = aView = GameScreens.WaitShown(EScreen.PopupCloudSave).GetComponent<CloudSavePopupView>();
        EngineLoop.Run(100, () => view.CloudSaveDisplay.CloudContainer.activeSelf && !view.CloudSaveDisplay.SyncingContainer.activeSelf);
        // Pressed through their click events: ButtonIgloo's fast-click guard (GlobalCooldown) is
        // process-wide while each test restarts the clock, so a tap could fall in another test's window.
        aSide(view).onClick.Invoke();
        GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().AcceptButton.onClick.Invoke();
        EngineLoop.Run(100, () => response != null);
        return response;
    }

    [Fact]
    public void ChoicePopupShowsBothSavesAndEachConfirmedAnswerPicksItsSide()
    {
        SaveModule save = StartOn("phone");
        save.SelectSaveState(0);
        save.LoadSaveState(0);
        save.ActiveSaveState.UserLevel = 4;
        MonoSingleton<CloudManager>.Instance.ForceSaveToCloud(0, Json.ToJson(save.ActiveSaveState, false, true), ok => { });

        // The other device has its own game at level 2.
        Application.persistentDataPath = Path.Combine(m_TempPath, "tablet");
        GS.Reset();
        GS.SetDeviceId("tablet");
        GameScreens.Start();
        save = SaveTests.Boot(null);
        save.InjectSaveState(0, Json.ToJson(new GenericSaveState { UserLevel = 2 }, false, true));
        AddChoicePopup();

        CloudSavePopupView view;
        PopupResponse local = Choose(v => v.LocalSaveButton, out view);
        Assert.True(local == EPopupResponse.Negative);
        Assert.True(MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled);
        PopupResponse cloud = Choose(v => v.CloudSaveButton, out view);
        Assert.Equal("2", view.LocalSaveDisplay.LevelLabel.text);
        Assert.Equal("4", view.CloudSaveDisplay.SaveGameDisplay.LevelLabel.text);
        Assert.True(cloud == EPopupResponse.Positive);
        Assert.Equal(4, Json.FromJson<GenericSaveState>(((CloudSavePopupController)cloud.PopupController).CloudSaveStateString).UserLevel);

        Assert.Null(GameScreens.Shown(EScreen.PopupCloudSave));
    }

    [Fact]
    public void ChoiceReportsNoCloudDataOrAnErrorAndATemporaryShutDownKeepsTheSetting()
    {
        SaveModule save = StartOn("phone");
        CloudSavePopupModel model;
        Assert.Equal(new[] { CloudSavePopupModel.ECloudDataStatus.NoCloudData }, FetchChoice(out model));

        GSServer.Instance.IsReachable = false;
        GS.Reset();
        Assert.Equal(new[] { CloudSavePopupModel.ECloudDataStatus.ErrorEncountered }, FetchChoice(out model));

        CloudManager cloud = MonoSingleton<CloudManager>.Instance;
        cloud.DisableCloudSave(true);
        bool? pushed = null;
        cloud.ForceSaveToCloud(0, "{}", ok => pushed = ok);
        EngineLoop.Run(100, () => pushed.HasValue);
        Assert.True(pushed);
        Assert.True(cloud.IsCloudSavingEnabled);
        Assert.True(cloud.IsTemporaryShutDown);
        Assert.Equal(0, cloud.LastSuccessfulSaveTimestamp);
    }
}
