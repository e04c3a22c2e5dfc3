using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using GameSparks.Core;
using GooglePlayGames;
using Snowstorm.Serialization.Json;
using UnityEngine;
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
        GameRun.Stop();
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

    /// <summary>Opens the choice popup as the title's flow does, taps one side and confirms; returns the answer.</summary>
    private static PopupResponse Choose(Func<CloudSavePopupView, ButtonIgloo> aSide, out CloudSavePopupView aView)
    {
        PopupResponse response = null;
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupCloudSave, (Action<PopupResponse>)(r => response = r));
        CloudSavePopupView view = aView = Shown(EScreen.PopupCloudSave).GetComponent<CloudSavePopupView>();
        GameRun.Until(() => view.CloudSaveDisplay.CloudContainer.activeSelf && !view.CloudSaveDisplay.SyncingContainer.activeSelf, 100);
        // Pressed through their click events: ButtonIgloo's fast-click guard (GlobalCooldown) is
        // process-wide while each test restarts the clock, so a tap could fall in another test's window.
        aSide(view).onClick.Invoke();
        Shown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().AcceptButton.onClick.Invoke();
        GameRun.Until(() => response != null, 100);
        return response;
    }

    /// <summary>Runs the game until the screen of that type is shown and started.</summary>
    private static UIScreen Shown(EScreen aType)
    {
        GameRun.Until(() => ConManScreenManager.Instance.GetScreen(aType) != null, 60);
        GameRun.Until(() => false, 2);
        return ConManScreenManager.Instance.GetScreen(aType);
    }

    [Fact]
    public void ChoicePopupShowsBothSavesAndEachConfirmedAnswerPicksItsSide()
    {
        // Signed in by the device alone, as the running game is (its Google Play sign-in fails).
        PlayGamesPlatform.Instance.SignOut();
        SaveModule save = StartOn("phone");
        save.SelectSaveState(0);
        save.LoadSaveState(0);
        save.ActiveSaveState.UserLevel = 4;
        MonoSingleton<CloudManager>.Instance.ForceSaveToCloud(0, Json.ToJson(save.ActiveSaveState, false, true), ok => { });

        // The phone after a reinstall (a new data folder): the running game (a new one, level 1) until it is saved.
        GS.Reset();
        GameRun.StartConvention();
        Assert.True(GameRun.Until(() => MonoSingleton<SaveModule>.Instance.GetSaveState(0) is GenericSaveState, 600));

        CloudSavePopupView view;
        PopupResponse local = Choose(v => v.LocalSaveButton, out view);
        Assert.True(local == EPopupResponse.Negative);
        Assert.True(MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled);
        PopupResponse cloud = Choose(v => v.CloudSaveButton, out view);
        Assert.Equal("1", view.LocalSaveDisplay.LevelLabel.text);
        Assert.Equal("4", view.CloudSaveDisplay.SaveGameDisplay.LevelLabel.text);
        Assert.True(cloud == EPopupResponse.Positive);
        Assert.Equal(4, Json.FromJson<GenericSaveState>(((CloudSavePopupController)cloud.PopupController).CloudSaveStateString).UserLevel);

        Assert.Null(ConManScreenManager.Instance.GetScreen(EScreen.PopupCloudSave));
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
