/*
 * Builds the save-selection screen. For each slot container it asks SaveModule for that slot's
 * state and instantiates an empty, generic or unreadable renderer prefab inside it, keeping the
 * renderers in slot order. Slot clicks flow from renderer events into SaveModule.SelectSaveState
 * and then to the controller, while the per-slot delete and inject buttons call the controller
 * directly. The injection window fills its buttons from the configured export list and clears
 * their listeners on close. Two cheat buttons toggle module flags and recolour themselves.
 */
using com.garrarel.conman.save.util;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SaveSelectionController))]
public class SaveSelectionView : BaseView<SaveSelectionController>
{
    // Save Section Containers
    public List<GameObject> SaveStateContainerList;

    // Save Section Buttons
    public List<ButtonIgloo> DeleteSaveStateButtonList;
    /// <summary>
    /// Indexed by slot like the delete buttons; RegisterEvents walks it using the delete list's
    /// count, so it needs at least as many entries.
    /// </summary>
    public List<ButtonIgloo> InjectSaveStateButtonList;

    // Save State Injection List
    public GameObject SaveStateInjectionWindow;
    /// <summary>
    /// Fixed set of buttons in the injection window; button i stands for export i of the configured
    /// list.
    /// </summary>
    public List<ButtonIgloo> InjectionButtonList;
    public ButtonIgloo InjectionCloseButton;

    // Cheats
    public ButtonIgloo AttendeesTsunamiButton;
    public ButtonIgloo TutorialsButton;

    /// <summary>
    /// Renderers in slot order, so entry i belongs to container i; RefreshSaveState relies on this
    /// when it replaces a single slot.
    /// </summary>
    private readonly List<AbstractSaveStateRenderer> mSaveStateRendererList = new List<AbstractSaveStateRenderer>();

    protected override void Destroy()
    {
        SaveStateContainerList.Clear();

        // Unhooks every renderer so a later selection event cannot call back into this view.
        for (int saveSlotIndex = 0, saveSlotCount = mSaveStateRendererList.Count; saveSlotIndex < saveSlotCount; saveSlotIndex++)
        {
            mSaveStateRendererList[saveSlotIndex].SaveStateSelected -= OnSaveStateSelected;
        }

        mSaveStateRendererList.Clear();
    }

    protected override void Localize()
    {
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        RenderSaveStates();
    }

    /// <summary>
    /// Called by the controller after a delete, so every slot is rebuilt.
    /// </summary>
    public override void OnModelUpdated(BaseModel aModel)
    {
        RenderSaveStates();
    }

    protected override void OnStart()
    {
    }

    /// <summary>
    /// Old renderers are unhooked and their slot objects destroyed before new ones are created, so
    /// selection never reaches both.
    /// </summary>
    private void RenderSaveStates()
    {
        int rendererCount = mSaveStateRendererList.Count;

        if (rendererCount > 0)
        {
            for (int rendererIndex = 0; rendererIndex < rendererCount; rendererIndex++)
            {
                mSaveStateRendererList[rendererIndex].SaveStateSelected -= OnSaveStateSelected;
                Destroy(mSaveStateRendererList[rendererIndex].gameObject);
            }
            mSaveStateRendererList.Clear();
        }

        // The container count decides how many slots are rendered, so SaveModule and
        // DeleteSaveStateButtonList must cover at least that many indices.
        rendererCount = SaveStateContainerList.Count;
        for (int containerIndex = 0; containerIndex < rendererCount; containerIndex++)
        {
            var baseState = MonoSingleton<SaveModule>.Instance.GetSaveState(containerIndex);
            // Empty slots get a disabled delete button; generic slots and every other type get an
            // enabled one.
            switch (baseState.Type)
            {
                case ESaveStateType.Empty:
                    RenderEmptySaveState(containerIndex, baseState as EmptySaveState);
                    DeleteSaveStateButtonList[containerIndex].interactable = false;
                    continue;
                case ESaveStateType.Generic:
                    RenderGenericSaveState(containerIndex, baseState as GenericSaveState);
                    DeleteSaveStateButtonList[containerIndex].interactable = true;
                    continue;
                default:
                    // Any type other than Empty or Generic lands here; the as cast yields null if
                    // the state is not an UnreadableSaveState.
                    RenderUnreadableSaveState(containerIndex, baseState as UnreadableSaveState);
                    DeleteSaveStateButtonList[containerIndex].interactable = true;
                    continue;
            }
        }
    }

    private void RenderEmptySaveState(int aSaveStateIndex, EmptySaveState aSaveState)
    {
        var data = new RData(
            "Prefabs/Screens/Main/Save",
            "SaveStateEmpty", typeof(GameObject));
        var saveSlot = Instantiate(data.target as GameObject);
        var saveStateRenderer = saveSlot.GetComponent<EmptySaveStateRenderer>();
        saveStateRenderer.SaveStateSelected += OnSaveStateSelected;
        saveStateRenderer.Refresh(aSaveStateIndex, aSaveState);
        mSaveStateRendererList.Add(saveStateRenderer);

        GameObject container = SaveStateContainerList[aSaveStateIndex];
        // The prefab is instantiated unparented, filled, then moved under the slot container;
        // passing false keeps its local layout values instead of preserving its world position.
        saveSlot.transform.SetParent(container.transform, false);
    }

    private void RenderGenericSaveState(int aSaveStateIndex, GenericSaveState aSaveState)
    {
        var data = new RData(
                   "Prefabs/Screens/Main/Save",
                   "SaveStateGeneric", typeof(GameObject));
        var saveSlot = Instantiate(data.target as GameObject);
        var saveStateRenderer = saveSlot.GetComponent<GenericSaveStateRenderer>();
        saveStateRenderer.SaveStateSelected += OnSaveStateSelected;
        saveStateRenderer.Refresh(aSaveStateIndex, aSaveState);
        mSaveStateRendererList.Add(saveStateRenderer);

        GameObject container = SaveStateContainerList[aSaveStateIndex];
        saveSlot.transform.SetParent(container.transform, false);
    }

    private void RenderUnreadableSaveState(int aSaveStateIndex, UnreadableSaveState aSaveState)
    {
        var data = new RData(
                    "Prefabs/Screens/Main/Save",
                    "SaveStateUnreadable", typeof(GameObject));
        var saveSlot = Instantiate(data.target as GameObject);
        // Unlike the other two kinds, no SaveStateSelected handler is attached, so this view never
        // receives a selection from an unreadable slot.
        var saveStateRenderer = saveSlot.GetComponent<UnreadableSaveStateRenderer>();
        saveStateRenderer.Refresh(aSaveStateIndex, aSaveState);
        // Still added to the list so that list indices stay aligned with the containers.
        mSaveStateRendererList.Add(saveStateRenderer);

        GameObject container = SaveStateContainerList[aSaveStateIndex];
        saveSlot.transform.SetParent(container.transform, false);
    }

    public void DisplayInjectionWindow()
    {
        // A missing export list is treated as empty, which leaves every injection button
        // non-interactable.
        var injectionList = MonoSingleton<SaveModule>.Instance.Configuration.saveStateExportList;
        if (injectionList == null)
        {
            injectionList = new List<SaveStateExport>();
        }
        SaveStateInjectionWindow.SetActive(true);

        var injectionCount = InjectionButtonList.Count;
        for (int injectionIndex = 0; injectionIndex < injectionCount; injectionIndex++)
        {
            // Per-iteration copy so each click lambda captures its own index rather than the
            // shared loop variable.
            var injectionIndexOnThread = injectionIndex;
            // Buttons beyond the number of exports are disabled; for example, with 5 buttons and 3
            // exports, buttons 3 and 4 are disabled.
            if (injectionIndexOnThread >= injectionList.Count)
            {
                InjectionButtonList[injectionIndex].interactable = false;
                continue;
            }
            var injection = injectionList[injectionIndexOnThread];
            InjectionButtonList[injectionIndex].SetLabelText(injection.saveStateName);
            // Listeners pile up with each opening unless HideInjectionWindow clears them, which
            // both the close button and a completed injection do.
            InjectionButtonList[injectionIndex].onClick
                .AddListener(() => Controller.OnInjectionSelected(injectionIndexOnThread));
        }
    }

    public void HideInjectionWindow()
    {
        SaveStateInjectionWindow.SetActive(false);
        var injectionCount = InjectionButtonList.Count;
        for (int injectionIndex = 0; injectionIndex < injectionCount; injectionIndex++)
        {
            InjectionButtonList[injectionIndex].onClick.RemoveAllListeners();
        }
    }

    public void RefreshSaveState(int aSaveStateIndex)
    {
        // Swaps a single slot's renderer in place: the old one is unhooked and destroyed, then a
        // generic renderer is built from the state SaveModule now holds.
        mSaveStateRendererList[aSaveStateIndex].SaveStateSelected -= OnSaveStateSelected;
        Destroy(mSaveStateRendererList[aSaveStateIndex].gameObject);
        // Direct cast: the slot must hold a GenericSaveState, otherwise this throws
        // InvalidCastException.
        var saveState = (GenericSaveState)MonoSingleton<SaveModule>.Instance.GetSaveState(aSaveStateIndex);
        var data = new RData(
            "Prefabs/Screens/Main/Save",
            "SaveStateGeneric", typeof(GameObject));
        var saveSlot = Instantiate(data.target as GameObject);
        var saveStateRenderer = saveSlot.GetComponent<GenericSaveStateRenderer>();
        saveStateRenderer.SaveStateSelected += OnSaveStateSelected;
        saveStateRenderer.Refresh(aSaveStateIndex, saveState);
        // Assigned by index rather than appended, so the list stays in slot order.
        mSaveStateRendererList[aSaveStateIndex] = saveStateRenderer;

        GameObject container = SaveStateContainerList[aSaveStateIndex];
        saveSlot.transform.SetParent(container.transform, false);

        // Matches the generic case in RenderSaveStates, which also enables deletion.
        DeleteSaveStateButtonList[aSaveStateIndex].interactable = true;
    }

    protected override void RegisterEvents()
    {
        var deleteSaveStateButtonCount = DeleteSaveStateButtonList.Count;
        for (int deleteSaveStateButtonIndex = 0; deleteSaveStateButtonIndex < deleteSaveStateButtonCount; deleteSaveStateButtonIndex++)
        {
            // Copy of the loop index for the two click lambdas below, so each button reports its
            // own slot.
            var deleteSaveStateButtonIndexOnThread = deleteSaveStateButtonIndex;
            DeleteSaveStateButtonList[deleteSaveStateButtonIndex].onClick.AddListener(() => Controller.OnDeleteSaveStateButtonClicked(deleteSaveStateButtonIndexOnThread));
            InjectSaveStateButtonList[deleteSaveStateButtonIndex].onClick.AddListener(() => Controller.OnInjectSaveStateButtonClicked(deleteSaveStateButtonIndexOnThread));
        }

        InjectionCloseButton.onClick.AddListener(HideInjectionWindow);
        AttendeesTsunamiButton.onClick.AddListener(ToggleAttendeesTsunami);
        TutorialsButton.onClick.AddListener(ToggleTutorials);
    }

    protected override void UnregisterEvents()
    {
        var deleteSaveStateButtonCount = DeleteSaveStateButtonList.Count;
        for (int deleteSaveStateButtonIndex = 0; deleteSaveStateButtonIndex < deleteSaveStateButtonCount; deleteSaveStateButtonIndex++)
        {
            // RemoveAllListeners also drops the lambdas, which could not be removed one by one
            // because no reference to them is kept.
            DeleteSaveStateButtonList[deleteSaveStateButtonIndex].onClick.RemoveAllListeners();
            InjectSaveStateButtonList[deleteSaveStateButtonIndex].onClick.RemoveAllListeners();
        }
        InjectionCloseButton.onClick.RemoveListener(HideInjectionWindow);
        AttendeesTsunamiButton.onClick.RemoveListener(ToggleAttendeesTsunami);
        TutorialsButton.onClick.RemoveListener(ToggleTutorials);
    }

    private void OnSaveStateSelected(int aSaveStateIndex)
    {
        // SaveModule records the selection before the controller starts loading that slot.
        MonoSingleton<SaveModule>.Instance.SelectSaveState(aSaveStateIndex);
        Controller.OnSaveStateSelected(aSaveStateIndex);
    }

    private void ToggleAttendeesTsunami()
    {
        // Flips the cheat flag, then reads it back to choose the label and colours: green with a
        // darker green press when on, red with a darker red press when off.
        MonoSingleton<CheatModule>.Instance.IsAttendantsTsunamiOn = !MonoSingleton<CheatModule>.Instance.IsAttendantsTsunamiOn;
        if (MonoSingleton<CheatModule>.Instance.IsAttendantsTsunamiOn)
        {
            AttendeesTsunamiButton.SetLabelText("Tsunami: on");
            // A new ColorBlock replaces the whole block, so fields not set here, such as the
            // disabled colour and fade duration, take their zero defaults.
            AttendeesTsunamiButton.colors = new ColorBlock
            {
                normalColor = Color.green,
                highlightedColor = Color.green,
                pressedColor = new Color32(0, 150, 0, 255),
                colorMultiplier = 1,
            };
        }
        else
        {
            AttendeesTsunamiButton.SetLabelText("Tsunami: off");
            AttendeesTsunamiButton.colors = new ColorBlock
            {
                normalColor = Color.red,
                highlightedColor = Color.red,
                pressedColor = new Color32(150, 0, 0, 255),
                colorMultiplier = 1,
            };
        }
    }

    private void ToggleTutorials()
    {
        // Same toggle pattern as the tsunami cheat, applied to the tutorial module's enabled flag.
        MonoSingleton<TutorialModule>.Instance.IsModuleEnabled = !MonoSingleton<TutorialModule>.Instance.IsModuleEnabled;
        if (MonoSingleton<TutorialModule>.Instance.IsModuleEnabled)
        {
            TutorialsButton.SetLabelText("Tutorials: on");
            TutorialsButton.colors = new ColorBlock
            {
                normalColor = Color.green,
                highlightedColor = Color.green,
                pressedColor = new Color32(0, 150, 0, 255),
                colorMultiplier = 1,
            };
        }
        else
        {
            TutorialsButton.SetLabelText("Tutorials: off");
            TutorialsButton.colors = new ColorBlock
            {
                normalColor = Color.red,
                highlightedColor = Color.red,
                pressedColor = new Color32(150, 0, 0, 255),
                colorMultiplier = 1,
            };
        }
    }
}
