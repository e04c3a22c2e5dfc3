/*
 * Contract for the screen manager: showing, hiding and changing screens by EScreen or RData,
 * switching levels, looking up screens and layers, and registering back-button handlers. Many
 * calls return a Coroutine, so callers can yield on it until the work finishes.
 */
using System;

using UnityEngine;
using BelmeZa;

using ScreenLayer = BelmeZa.ScreenManager.Layer;

public interface IConManScreenManager 
{
    /// <summary>
    /// It shares its name and type with Unity's Component.gameObject, so a MonoBehaviour
    /// implementer satisfies it with the property it inherits.
    /// </summary>
    GameObject gameObject { get; }

    string CurrentResolution { get; }

    bool IsHdResolution { get; }

    ScreenLayer GetLayerByName(string aLayerName);

    Coroutine ChangeScreen(EScreen aScreenType);

    Coroutine ChangeScreenWithoutTransition(EScreen aScreenType);

    Coroutine ShowScreen(EScreen aScreenType);

    Coroutine ShowScreen(EScreen aScreenType, Action<UIScreen> aLoadedCallback);

    Coroutine ShowScreen<T>(EScreen aScreenType, Action<T> aLoadedCallback) where T : UIScreen;

    /// <summary>
    /// The broadest ShowScreen overload, taking the screen asset, init data, callback, layer,
    /// priority and an aHideOther flag.
    /// </summary>
    Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback, ScreenLayer aLayer, int aPriority, bool aHideOther);

    Coroutine HideScreen(EScreen aScreenType);

    Coroutine HideScreen(UIScreen aUIScreen);

    Coroutine HideScreenLayer(ScreenLayer aLayer);

    Coroutine HideMainScreenLayer();

    Coroutine ChangeLevel(string aLevelName);

    void ChangeLevelWithTransition(EScene aScene);

    void ChangeLevelWithTransition(EScene aScene, EScreen aTransitionType);

    ScreenData GetScreenData(EScreen aScreenType);

    UIScreen GetScreen(RData aScreenRData);

    UIScreen GetScreen(EScreen aScreenType);

    bool ContainsScreen(BelmeZa.RData aScreenRData);

    void RegisterBackButton(IBackButtonManagable aInstance);

    void UnregisterBackButton(IBackButtonManagable aInstance);

    void AskToQuitGame(bool aIsDuringLoading = false);
}
