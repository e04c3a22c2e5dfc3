/*
 * Runs the collectible office screen. On open it pauses the convention, hides its camera and
 * several HUD screens; on teardown it shows them again, checking that each singleton still exists.
 * Buttons either select a task in the model or open the collection screen aimed at a collectible
 * or a series. Opening happens in two stages: once the collection screen has loaded, a configure
 * action is stored and this controller registers for updates, and the next OnUpdate runs that
 * action once and unregisters. mIsOpeningCollection and mCollectionScreen together block a second
 * open until the collection screen closes.
 */
using System;
using com.garrarel.conman.collectible.task;
using com.garrarel.conman.collectible.type;
using Allalor.ConMan.Tutorial;
using BelmeZa;

public class CollectibleOfficeController : BaseController<CollectibleOfficeModel, CollectibleOfficeView>, IUpdatable
{
    /// <summary>
    /// True from the click until the configure action has run.
    /// </summary>
    private bool mIsOpeningCollection;
    private Action mConfigureCollectionScreen;
    private CollectibleCollectionController mCollectionScreen;

    protected override void OnAwake()
    {
        // Stop Convention
        MonoSingleton<ConventionModule>.Instance.PauseConvention();
        MonoSingleton<ConventionModule>.Instance.HideConventionCamera();

        if (MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeVfxInstance != null)
        {
            MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeVfxInstance.SetActive(false);
        }

        // Hide Hudsinventory
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudInventoryTray);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudItemDescriptionPopup);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudSuperfanDescription);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudEventNpcDescription);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudFloorObjectEditionMenu);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudCellphone);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.ConventionNotification);
        // The cast expects the HudShowdown screen to be a ShowdownHUDController.
        var showdownController = (ShowdownHUDController) MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        showdownController.HideAllComponent();
    }

    protected override void OnStart()
    {
        base.OnStart();
        MonoSingleton<TutorialModule>.Instance.StartTutorialIfRequirementsMet(ETutorial.Tutorial13Collectibles);
    }

    /// <summary>
    /// Called by UpdateManager after a load callback has registered this controller. Unregistering
    /// first makes it run only once, so the target is set a single time.
    /// </summary>
    public void OnUpdate()
    {
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
        mConfigureCollectionScreen();
        mIsOpeningCollection = false;
    }

    protected override void Destroy()
    {
        // The IsInstantiated checks keep teardown from using singletons that no longer exist.
        if (MonoSingleton<CollectibleModule>.IsInstantiated)
        {
            MonoSingleton<CollectibleModule>.Instance.NewCollectibleReferenceIdList.Clear();
        }

        if (MonoSingleton<HUDManager>.IsInstantiated)
        {
            var showdownController = (ShowdownHUDController) MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
            showdownController.ShowAllComponent();
            
            MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudInventoryTray);
            MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudFloorObjectEditionMenu);
            MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudCellphone);
            MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.ConventionNotification);
        }

        if (MonoSingleton<ConventionEditorModule>.IsInstantiated &&
            MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeVfxInstance != null)
        {
            MonoSingleton<ConventionEditorModule>.Instance.WrayBooth.FeverModeVfxInstance.SetActive(true);
        }
        
        // Show Convention
        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.ShowConventionCamera();
            MonoSingleton<ConventionModule>.Instance.ResumeConvention();
        }

        CameraUtil.EnableCameraControl();
    }

    public void OnCloseButtonClicked()
    {
        ConManScreenManager.Instance.HideScreen(EScreen.CollectibleOffice);
    }

    public void OnCollectibleButtonClicked(int aCollectible)
    {
        // Ignores clicks while a collection screen is loading or open.
        if (mIsOpeningCollection || mCollectionScreen != null)
        {
            return;
        }

        mIsOpeningCollection = true;
        // Opening the collection clears any selected task, which raises a model update.
        Model.SelectedTask = null;

        ConManScreenManager.Instance.ShowScreen<CollectibleCollectionController>(EScreen.CollectibleCollection,
            screen => { OnNormalCollectibleCollectionLoaded(screen, aCollectible); });
    }

    private void OnNormalCollectibleCollectionLoaded(CollectibleCollectionController aScreen, int aCollectible)
    {
        mCollectionScreen = aScreen;
        mCollectionScreen.ScreenClosing += OnCollectionScreenClosing;
        mConfigureCollectionScreen = () => { aScreen.Model.SetTargetCollectible(aCollectible); };

        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public void OnCollectibleSeriesButtonClicked(int aSeries, int aCollectible)
    {
        if (mIsOpeningCollection || mCollectionScreen != null)
        {
            return;
        }

        mIsOpeningCollection = true;
        Model.SelectedTask = null;

        ConManScreenManager.Instance.ShowScreen<CollectibleCollectionController>(EScreen.CollectibleCollection,
            screen => { OnSeriesCollectibleCollectionLoaded(screen, aSeries, aCollectible); });
    }

    public void OnCollectibleSeriesButtonClicked(int aSeries)
    {
        // Opens a series with 0 as the collectible.
        OnCollectibleSeriesButtonClicked(aSeries, 0);
    }

    public void OnCollectibleSeriesButtonClicked(Tuple<int, int> aSeriesAndCollectible)
    {
        OnCollectibleSeriesButtonClicked(aSeriesAndCollectible.Item1, aSeriesAndCollectible.Item2);
    }

    public void OnSeriesCollectibleButtonClicked(int aCollectible)
    {
        // Series 0 makes the load callback derive the series from the collectible.
        OnCollectibleSeriesButtonClicked(0, aCollectible);
    }

    private void OnSeriesCollectibleCollectionLoaded(CollectibleCollectionController aScreen, int aSeries,
        int aCollectible)
    {
        // Series 0 means the series is looked up from the given collectible. If that collectible
        // is not unlocked or is not a SeriesCollectible, nothing is stored and no update is
        // registered.
        if (aSeries == 0)
        {
            var collectible = MonoSingleton<CollectibleModule>.Instance.GetUnlockedCollectible(aCollectible);
            if (collectible == null || !(collectible.Template is SeriesCollectible))
            {
                return;
            }

            aSeries = ((SeriesCollectible) collectible.Template).seriesReferenceId;
        }

        mCollectionScreen = aScreen;
        mCollectionScreen.ScreenClosing += OnCollectionScreenClosing;
        mConfigureCollectionScreen = () => { aScreen.Model.SetTargetSeries(aSeries, aCollectible); };

        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public void OnCollectibleTaskButtonClicked(int aTask)
    {
        if (mIsOpeningCollection || mCollectionScreen != null)
        {
            return;
        }

        CollectibleTask task;
        // An unknown id leaves task null, which clears the selection.
        MonoSingleton<CollectibleModule>.Instance.TaskSystem.TemplateById.TryGetValue(aTask, out task);
        Model.SelectedTask = task;
    }

    public void OnFeverButtonClicked()
    {
        // A task must already be selected before this button is used.
        var buffId = Model.SelectedTask.buffReferenceId;
        var feverActivator = MonoSingleton<BuffModule>.Instance.GetFeverModeActivator(buffId);
        // With an activator, fever mode starts and the office closes; otherwise an error is logged
        // and the screen stays open.
        if (feverActivator != null)
        {
            feverActivator.ActivateFeverMode();
            OnCloseButtonClicked();
        }
        else
        {
            Debug.LogError("No Fever Mode Activator Found for Buff: " + buffId);
        }
    }

    /// <summary>
    /// Unsubscribes and forgets the screen so that a new collection screen can be opened.
    /// </summary>
    private void OnCollectionScreenClosing()
    {
        mCollectionScreen.ScreenClosing -= OnCollectionScreenClosing;
        mCollectionScreen = null;
    }
}
