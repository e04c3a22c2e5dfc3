/*
 * Describes one tutorial step as an asset and drives it at runtime. EnterStep applies the step's
 * input locks, spawns a pointer arrow at a resolved target, opens a screen or the customization
 * menu, sets the step text, and finally starts the dependencies. While the step is active, Update
 * is called each frame from outside: it keeps the arrow's visibility in sync, raises the
 * completion event when every dependency holds, and otherwise follows the first passing jump
 * through TutorialModule.JumpToStep. ExitStep ceases the dependencies and lifts the locks. The
 * calls are expected in the order EnterStep, Update, then ExitStep, because the PointerArrow field
 * and SelectionOrderMaskField are shared between them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allalor.ConMan.Tutorial;
using System;
using System.Linq;
using BelmeZa;
using allalor.conman.input;
using Label = allalor.localization.driver.messaging.LocalizationId;

namespace Allalor.ConMan.Tutorial
{
    /// <summary>
    /// One tutorial step asset: the locks and UI it applies on entry, the dependencies that
    /// complete it, and the jumps taken instead.
    /// </summary>
    [Serializable]
    public class TutorialStep : ScriptableObject
    {
        /// <summary>
        /// Resource folder and prefab name that EnterStep hands to RData to load the target arrow
        /// prefab.
        /// </summary>
        private const string TUTORIAL_ARROW_PATH = "Prefabs/Tutorial";
        private const string TUTORIAL_ARROW_NAME = "TutorialArrow";


        public string TutorialStepName = string.Empty;
        public bool ShowArrow;
        /// <summary>
        /// Every entry must verify for the step to complete; each one is Init'd in EnterStep and
        /// Cease'd in ExitStep.
        /// </summary>
        public List<TutorialDependency> Dependencies = new List<TutorialDependency>();
        public bool UseText;
        public string TutorialTextToDisplay;
        public bool ShowDependencies;
        public bool ShowJumpSteps;
        public bool BlockAllButtons;
        public bool BlockConventionFloorItemSelection;
        public bool BlockCameraMovement;
        public List<Button> DoNotDeactivateButtons;
        public bool BlockTargetAttendantLeaveConvention;
        public bool ShowRadialMenuOptions;
        public bool BlockRadialMenu;
        /// <summary>
        /// In EnterStep, Open opens the customization menu, using the tab and booth theme only when
        /// the tab is not None; Close closes it; None does nothing.
        /// </summary>
        public ETutorialInventoryRadialMenuAction InventoryRadialMenuAction = ETutorialInventoryRadialMenuAction.None;
        public EInventoryTrayTab InventoryTrayTabToOpen = EInventoryTrayTab.None;
        public EBoothTheme InventoryTrayBoothTheme = EBoothTheme.None;
        /// <summary>
        /// Gates SetTutorialStepText, which receives this whole step object, so the text and TTD_
        /// fields below reach the display only through that call.
        /// </summary>
        public bool DisplayText;
        public bool UseLocalizeText = true;
        public string TextToDisplay = string.Empty;
        public Label TTD_LocalizationID = new Label();
        public bool ShowAnchorSettings = false;
        public float TTD_TopAnchorPosition;
        public float TTD_LeftAnchorPosition;
        public float TTD_WidthPercentage = 1.0f;
        public float TTD_HeightPercentage = 1.0f;
        public FontStyle TTD_FontStyle = FontStyle.Normal;
        public Font TTD_Font;
        public Color TTD_Color = Color.black;
        public TextAnchor TTD_Alignment = TextAnchor.MiddleCenter;
        /// <summary>
        /// When set, EnterStep blocks the click orders selected by SelectionOrderMaskField and
        /// ExitStep unblocks the same list.
        /// </summary>
        public bool BlockClickDetection = false;
        /// <summary>
        /// Bit i selects the i-th value returned by Enum.GetValues for EInputSelectionOrder, which
        /// is ordered by numeric value; for example, mask 5 (binary 101) selects the first and
        /// third values.
        /// </summary>
        public int SelectionOrderMaskField = 0;
        public bool HideAllPopupsOnEnterStep = false;
        /// <summary>
        /// Both this flag and a ScreenToShow other than None are needed before EnterStep shows a
        /// screen.
        /// </summary>
        public bool ForceShowScreen = false;
        public EScreen ScreenToShow = EScreen.None;
        public List<TutorialStepJump> StepJumps = new List<TutorialStepJump>();
        public bool ShowPointerOptions = false;
        /// <summary>
        /// GetPointerArrowTarget resolves each of these to a live Transform; unhandled values yield
        /// no target.
        /// </summary>
        public enum ETutorialStepPointerTarget
        {
            None,
            TargetAttendant,
            TargetStaff,
            TargetConventionFloorObject,
            SelectedConventionFloorObject,
            LastSelectedConventionFloorObject,
            TargetTroubleMaker,
            TargetTrash,
            Wray,
            Jerry,
            Karen
        }
        public ETutorialStepPointerTarget PointerTarget = ETutorialStepPointerTarget.None;
        /// <summary>
        /// PointerOffset and PointerHeightPercentage are passed unchanged to
        /// TutorialTargetArrow.Initialize.
        /// </summary>
        public Vector3 PointerOffset = Vector3.zero;
        public float PointerHeightPercentage = 0.1f;
        /// <summary>
        /// Runtime arrow created by EnterStep. ExitStep destroys its GameObject but does not clear
        /// the field, so the null checks depend on Unity's overloaded equality treating destroyed
        /// objects as null.
        /// </summary>
        public TutorialTargetArrow PointerArrow;

        public delegate void OnTutorialStepCompleted();
        /// <summary>
        /// Raised on every Update while all dependencies verify, not once, so a subscriber has to
        /// leave the step to stop repeats.
        /// </summary>
        public event OnTutorialStepCompleted TutorialStepCompletedTrigger;
        /// <summary>
        /// Raised just before JumpToStep, so handlers run while this step is still the current one.
        /// </summary>
        public event OnTutorialStepCompleted JumpActivated;

        /// <summary>
        /// Called each frame while the step is active. Completion wins over jumps; only the first
        /// jump whose dependencies pass is taken per frame.
        /// </summary>
        public void Update()
        {
            if (PointerArrow != null)
            {
                // The target is looked up again each frame because the selected objects and crowd
                // members can change or be destroyed.
                var pointerArrowTarget = this.GetPointerArrowTarget();
                // The arrow is hidden, not destroyed, while its target is missing or inactive.
                PointerArrow.gameObject.SetActive(pointerArrowTarget != null && pointerArrowTarget.gameObject.activeInHierarchy);
            }

            if (this.VerifyDependencies())
            {
                if (TutorialStepCompletedTrigger != null)
                {
                    TutorialStepCompletedTrigger();
                }
            }
            else
            {
                // Jumps are tested in list order and null entries are skipped, so when several
                // jumps pass, list position decides which one is taken.
                int count = StepJumps.Count;
                for (int i = 0; i < count; i++)
                {
                    TutorialStepJump stepJump = StepJumps[i];
                    if (stepJump != null && stepJump.VerifyDependencies())
                    {
                        if (JumpActivated != null)
                        {
                            JumpActivated();
                        }
                        // JumpToStep receives the jump's target step; the break stops this loop
                        // from triggering a second jump in the same frame.
                        MonoSingleton<TutorialModule>.Instance.JumpToStep(stepJump.TargetJumpToStep);
                        break;
                    }
                }
            }
        }

        //  Returns a list of Input Selection Orders that have been flagged
        public List<EInputSelectionOrder> GetBlockedSelectionOrders()
        {
            List<EInputSelectionOrder> blockedSelectionOrdersList = new List<EInputSelectionOrder>();
            string debug = string.Empty;
            //  Getting selection order values

            var selectionOrderValues = Enum.GetValues(typeof(EInputSelectionOrder)).OfType<EInputSelectionOrder>().ToArray();
            var selectionOrderNames = Enum.GetNames(typeof(EInputSelectionOrder));

            // The loop runs once per enum value, so mask bits beyond the value count are ignored.
            for (int i = 0; i < selectionOrderValues.Length; i++)
            {
                // The power of two for index i: i=0 gives 1 and i=3 gives 8; the AND test keeps
                // value i only when that bit is set.
                int tempBask = (int)Mathf.Pow(2, i);
                if ((SelectionOrderMaskField & tempBask) == tempBask)
                {
                    blockedSelectionOrdersList.Add(selectionOrderValues[i]);
                    debug += selectionOrderNames[i] + ", ";
                }
            }

            return blockedSelectionOrdersList;
        }

        /// <summary>
        /// Applies this step's locks and UI. Each lock set here is released in ExitStep, which
        /// releases them regardless of whether this step set them.
        /// </summary>
        public void EnterStep()
        {
            // Reset on every entry so buttons from an earlier run of the step do not carry over.
            DoNotDeactivateButtons = new List<Button>();

            if (BlockAllButtons)
            {
                // Buttons and the inventory tray HUD are locked together; ExitStep calls
                // UnblockAllHUDElements without checking this flag.
                ButtonIgloo.LockButtons();
                MonoSingleton<TutorialModule>.Instance.BlockInventoryTrayHUDElements();
            }

            if (PointerTarget != ETutorialStepPointerTarget.None)
            {
                // The target is resolved once at entry and passed to the arrow; Update later only
                // toggles the arrow's visibility.
                var target = this.GetPointerArrowTarget();
                if (target != null)
                {
                    var data = new RData(TUTORIAL_ARROW_PATH, TUTORIAL_ARROW_NAME, typeof(GameObject));
                    // The arrow is only created when a target exists at entry; a target appearing
                    // later gets no arrow.
                    PointerArrow = ((GameObject)GameObject.Instantiate(data.target)).GetComponent<TutorialTargetArrow>();
                    // Parented under the tutorial screen's arrow container with world position
                    // kept, then local scale reset to one so the container's scale does not
                    // distort the arrow.
                    PointerArrow.gameObject.transform.SetParent(MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialArrowsContainer.transform, true);
                    PointerArrow.gameObject.transform.localScale = Vector3.one;

                    PointerArrow.Initialize(target, this.PointerOffset, this.PointerHeightPercentage);
                }
            }

            if (this.ForceShowScreen && this.ScreenToShow != EScreen.None)
            {
                ScreenData data = ConManScreenManager.Instance.GetScreenData(this.ScreenToShow);
                // The screen is shown only if not already open, so re-entering the step does not
                // stack a second copy.
                if (!ConManScreenManager.Instance.ContainsScreen(data.Screen))
                {
                    ConManScreenManager.Instance.ShowScreen(this.ScreenToShow);
                }
            }

            if (BlockClickDetection)
            {
                // The list is rebuilt from the mask at both entry and exit, so both calls use the
                // same orders.
                MonoSingleton<InputManager>.Instance.BlockClickDetectionOrders(GetBlockedSelectionOrders());
            }

            // The implicit bool of a Unity object is false when it is missing or destroyed, so a
            // step in a scene without the radial menu skips this lock.
            if (this.BlockRadialMenu && MonoSingleton<TutorialModule>.Instance.InventoryRadialMenu)
            {
                MonoSingleton<TutorialModule>.Instance.InventoryRadialMenu.RotationLocked = true;
            }

            if (DisplayText)
            {
                MonoSingleton<TutorialModule>.Instance.SetTutorialStepText(this);
            }

            if (BlockConventionFloorItemSelection && MonoSingleton<ConventionEditorModule>.Instance)
            {
                MonoSingleton<ConventionEditorModule>.Instance.BlockConventionFloorObjectSelection = true;
            }

            // Zoom is turned off and input blocked only when both the camera target and its simple
            // camera exist; ExitStep restores each separately.
            if (BlockCameraMovement && CameraUtil.CameraTarget && CameraUtil.CameraTarget.m_SimpleCamera)
            {
                CameraUtil.CameraTarget.m_SimpleCamera.ToggleZoom(false);
                CameraUtil.CameraTarget.BlockInput = true;
            }

            // Marks the scripted target attendant as held by the tutorial; ExitStep clears the
            // mark whenever the attendant exists.
            if (this.BlockTargetAttendantLeaveConvention && MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
            {
                MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.SetTutorialBlock(true);
            }

            // Only Open and Close act; any other value leaves the customization menu as it is.
            switch (this.InventoryRadialMenuAction)
            {
                case ETutorialInventoryRadialMenuAction.Open:
                    {
                        if (this.InventoryTrayTabToOpen != EInventoryTrayTab.None)
                        {
                            MonoSingleton<TutorialModule>.Instance.InventoryTrayHUDController.OpenCustomizationMenu(this.InventoryTrayTabToOpen, this.InventoryTrayBoothTheme);
                        }
                        else
                        {
                            MonoSingleton<TutorialModule>.Instance.InventoryTrayHUDController.OpenCustomizationMenu();
                        }
                    }
                    break;

                case ETutorialInventoryRadialMenuAction.Close:
                    MonoSingleton<TutorialModule>.Instance.InventoryTrayHUDController.CloseCustomizationMenu();
                    break;
            }

            // Dependencies start last, after the step's locks and screens are in place.
            SetUpDependencies();
        }

        /// <summary>
        /// Stops dependencies first, then clears every lock unconditionally.
        /// </summary>
        public void ExitStep()
        {
            // Dependencies are ceased before any lock is lifted, so none of them keeps running
            // against the restored state.
            StopDependencies();

            // Text, HUD and radial menu cleanup run only while the tutorial module instance still
            // exists.
            if ((bool)MonoSingleton<TutorialModule>.Instance)
            {
                MonoSingleton<TutorialModule>.Instance.HideTutorialStepText();
                MonoSingleton<TutorialModule>.Instance.UnblockAllHUDElements();
                if (MonoSingleton<TutorialModule>.Instance.InventoryRadialMenu)
                {
                    MonoSingleton<TutorialModule>.Instance.InventoryRadialMenu.RotationLocked = false;
                }
            }

            if (PointerArrow)
            {
                // Unity destroys the GameObject at the end of the frame; the field still holds the
                // reference afterwards.
                UnityEngine.Object.Destroy(PointerArrow.gameObject);
            }

            // Floor selection is re-enabled whenever the editor module exists, even if this step
            // never blocked it.
            if (MonoSingleton<ConventionEditorModule>.Instance)
            {
                MonoSingleton<ConventionEditorModule>.Instance.BlockConventionFloorObjectSelection = false;
            }

            if (MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant)
            {
                MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.SetTutorialBlock(false);
            }

            // Camera input is unblocked first; zoom is turned back on only if the simple camera is
            // present.
            if (CameraUtil.CameraTarget)
            {
                CameraUtil.CameraTarget.BlockInput = false;
                if (CameraUtil.CameraTarget.m_SimpleCamera)
                {
                    CameraUtil.CameraTarget.m_SimpleCamera.ToggleZoom(true);
                }
            }

            // Unblocks the same orders computed from the mask, so the mask must not change between
            // entry and exit.
            MonoSingleton<InputManager>.Instance.UnblockClickDetectionOrders(GetBlockedSelectionOrders());
        }

        private bool VerifyDependencies()
        {
            // An empty dependency list verifies as true, so such a step completes on its first
            // Update.
            return Dependencies.TrueForAll(d => d.Verify());
        }

        private void SetUpDependencies()
        {
            // The counts are read before each loop, so both lists must be non-null when the step
            // is entered.
            int count = Dependencies.Count;
            for (int i = 0; i < count; i++)
            {
                Dependencies[i].Init();
            }

            count = StepJumps.Count;
            for (int i = 0; i < count; i++)
            {
                // Jumps prepare their own dependencies, so they can be tested in Update alongside
                // the step's own.
                StepJumps[i].SetUpDependencies();
            }
        }

        private void StopDependencies()
        {
            int count = Dependencies.Count;
            for (int i = 0; i < count; i++)
            {
                // Mirrors SetUpDependencies: the step's dependencies are ceased first, then each
                // jump's.
                Dependencies[i].Cease();
            }

            count = StepJumps.Count;
            for (int i = 0; i < count; i++)
            {
                StepJumps[i].StopDependencies();
            }
        }

        /// <summary>
        /// Targets without a case here (None, TargetTrash, Wray) return null, so no arrow is shown
        /// for them.
        /// </summary>
        private Transform GetPointerArrowTarget()
        {
            switch (PointerTarget)
            {
                // Each case uses a Unity existence check, so a destroyed or unassigned object
                // gives null and the arrow stays hidden.
                case ETutorialStepPointerTarget.TargetAttendant:
                    return MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant ? MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetAttendant.transform : null;
                
                case ETutorialStepPointerTarget.TargetStaff:
                    return MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff ? MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetStaff.transform : null;

                case ETutorialStepPointerTarget.TargetTroubleMaker:
                    return MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker ? MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetTroubleMaker.transform : null;
                
                case ETutorialStepPointerTarget.TargetConventionFloorObject:
                    return MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject ? MonoSingleton<TutorialModule>.Instance.ScriptedTutorialAsset.TargetConventionFloorObject.transform : null;
                
                case ETutorialStepPointerTarget.SelectedConventionFloorObject:
                    // Selected and last-selected objects come from the convention editor module
                    // rather than the scripted tutorial asset.
                    return MonoSingleton<ConventionEditorModule>.Instance.SelectedObject ? MonoSingleton<ConventionEditorModule>.Instance.SelectedObject.transform : null;
               
                case ETutorialStepPointerTarget.LastSelectedConventionFloorObject:
                    return MonoSingleton<ConventionEditorModule>.Instance.LastSelectedObject ? MonoSingleton<ConventionEditorModule>.Instance.LastSelectedObject.transform : null;

                case ETutorialStepPointerTarget.Karen:
                    // Karen and Jerry are looked up through CrowdComponent.Instance, not through
                    // the tutorial module.
                    return CrowdComponent.Instance.Karen ? CrowdComponent.Instance.Karen.transform : null;

                case ETutorialStepPointerTarget.Jerry:
                    return CrowdComponent.Instance.Jerry ? CrowdComponent.Instance.Jerry.transform : null;
            }

            return null;
        }
    }
}
