/*
 * Chooses which data-driven tutorials run and drives the ScriptedTutorial asset for the active
 * one. After the save state loads, it builds a level-sorted list of incomplete auto-launch
 * tutorials. On a convention launch or when level-up popups close, it moves the head of that list
 * into a queue and notifies GameModule, and LaunchQueuedTutorial starts queued ids one at a time.
 * StartTutorial suspends multi-touch and saving and starts the asset. EndTutorial marks the
 * tutorial complete in the save state, restores input and saving, and saves. CurrentTutorialId,
 * with 0 meaning none, gates starting and ending, and the class also places step text and blocks
 * HUD elements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using Allalor;
using Allalor.ConMan;
using Allalor.ConMan.Tutorial;
using com.garrarel.conman.tutorial.configuration;
using com.garrarel.conman.tutorial.type;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Input = UnityEngine.Input;
using Object = UnityEngine.Object;

namespace Allalor.ConMan.Tutorial
{
    public class TutorialModule : ConfigurableModule<TutorialModule, TutorialConfiguration>
    {
        public static int LAST_FTUE_TUTORIAL_ID = 4;

        /// <summary>
        /// Set in OnTemplateFilesUpdated, and StartTutorial refuses to run while its enabled flag
        /// is false.
        /// </summary>
        public global::com.garrarel.conman.tutorial.configuration.TutorialConfiguration Configuration { get; private set; }

        /// <summary>
        /// 0 means no tutorial. IsTutorialActive() treats any positive id as active.
        /// </summary>
        public int CurrentTutorialId { get; private set; }
        public TutorialScreenController TutorialScreen { get; private set; }

        [HideInInspector]
        public ScriptedTutorial ScriptedTutorialAsset;
        public bool IsIgnoringRequirements;

        public event Action<int> TutorialStarted;

        public event Action<int> TutorialEnded;

        public event Action<string> TutorialEventRaised;

        /// <summary>
        /// Sorted by ascending level, and only the head is ever considered for launch.
        /// </summary>
        private readonly List<global::com.garrarel.conman.tutorial.type.Tutorial> mIncompleteTutorialList = new List<global::com.garrarel.conman.tutorial.type.Tutorial>();
        /// <summary>
        /// Reference ids waiting to start, taken from the front by LaunchQueuedTutorial.
        /// </summary>
        private readonly List<int> mTutorialQueue = new List<int>();

        /// <summary>
        /// The last tutorial taken from the incomplete list. EndTutorialTemporarily uses it to put
        /// that tutorial back.
        /// </summary>
        private global::com.garrarel.conman.tutorial.type.Tutorial mActiveTutorial;

        private InventoryRadialMenu mInventoryRadialMenu;
        private InventoryTrayHUDController mInventoryTrayHUDController;

        private GameObject mHUDScreenLayer;
        private static string HUD_SCREEN_NAME_TAG = "2 - HUD";

        /// <summary>
        /// Each unsubscribe is guarded by IsInstantiated, so teardown still works if the other
        /// module is already gone.
        /// </summary>
        protected override void Destroy()
        {
            if (MonoSingleton<SaveModule>.IsInstantiated)
            {
                MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
            }

            if (MonoSingleton<ConventionModule>.IsInstantiated)
            {
                MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= OnConventionLaunched;
            }

            if (MonoSingleton<RewardModule>.IsInstantiated)
            {
                MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed -= OnLevelUpPopupsClosed;
            }
        }

        protected override void OnModuleReady()
        {
            MonoSingleton<SaveModule>.Instance.SaveStateLoaded += OnSaveStateLoaded;
            // Looks up the HUD layer once, here, and the inventory properties depend on it.
            GetHUDLayerObject();
        }

        protected override void OnTemplateFilesUpdated()
        {
            // An override, when present, replaces the template data.
            Configuration = !IsConfigurationOverride
                ? MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<global::com.garrarel.conman.tutorial.configuration.TutorialConfiguration>()
                : m_ConfigurationOverride.Data;
        }
        protected override void OnSaveStateUnloaded()
        {
        }

        private void OnSaveStateLoaded(GenericSaveState aSaveState)
        {
            // A one-shot handler, so the incomplete list is built only for the first loaded save
            // state.
            MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;

            if (aSaveState.TutorialList == null)        // Some players have regressed in the update that created TutorialList, this fixes them if they have reset.
            {
                // This must come before FindIncompleteTutorials, whose GetTutorialData calls
                // search and add to this list.
                aSaveState.TutorialList = new List<TutorialData>();
            }

            FindIncompleteTutorials();

            // With nothing incomplete, the launch triggers are never subscribed.
            if (mIncompleteTutorialList.Count == 0)
            {
                return;
            }

            MonoSingleton<ConventionModule>.Instance.ConventionLaunched += OnConventionLaunched;
            MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed += OnLevelUpPopupsClosed;
        }

        /// <summary>
        /// Finds or creates the save entry, so merely asking for an id adds an incomplete record.
        /// With existing ids 1 and 3, asking for 2 appends it and re-sorts the list to 1, 2, 3.
        /// </summary>
        private static TutorialData GetTutorialData(int aReferenceIdentifier)
        {
            var saveState = MonoSingleton<SaveModule>.Instance.ActiveSaveState;

            var tutorialData = saveState.TutorialList.Find(x => x.ReferenceIdentifier == aReferenceIdentifier);

            if (tutorialData != null)
            {
                return tutorialData;
            }

            tutorialData = new TutorialData { ReferenceIdentifier = aReferenceIdentifier };
            saveState.TutorialList.Add(tutorialData);
            saveState.TutorialList.Sort((x, y) => x.ReferenceIdentifier.CompareTo(y.ReferenceIdentifier));

            return tutorialData;
        }

        public void ShowTutorialConsole()
        {
            ConManScreenManager.Instance.
                ShowScreen(EScreen.TutorialConsole,
                    screen => { TutorialScreen = (TutorialScreenController)screen; });
        }

        /// <summary>
        /// With user level 5: a level 3 tutorial that is not retroactive is skipped, and a level 3
        /// retroactive one or a level 5 one is added unless saved as complete. A level 8 tutorial
        /// is added without checking the save data. Disabled tutorials are skipped unless
        /// IsIgnoringRequirements is set, and non-automatic ones are always skipped.
        /// </summary>
        private void FindIncompleteTutorials()
        {
            var userLevel = MonoSingleton<InventoryModule>.Instance.UserLevel;

            var tutorials = MonoSingleton<TemplateManager>.Instance.GetTemplateList<global::com.garrarel.conman.tutorial.type.Tutorial>();

            // The ascending level order is what lets the launch handlers check only the head.
            tutorials.Sort((x, y) => x.level.CompareTo(y.level));

            tutorials.ForEach(
                x =>
                {
                    if (!x.enabled && !IsIgnoringRequirements)
                    {
                        return;
                    }

                    if (!x.automaticLaunch)
                    {
                        return;
                    }

                    if (x.level <= userLevel)
                    {
                        if (x.level < userLevel && !x.retroactive)
                        {
                            return;
                        }

                        var lData = GetTutorialData(x.reference);
                        if (!lData.IsComplete)
                        {
                            mIncompleteTutorialList.Add(x);
                        }
                    }
                    else
                    {
                        mIncompleteTutorialList.Add(x);
                    }
                });
        }

        private void OnConventionLaunched()
        {
            // Unsubscribes on the first launch even when nothing is released, so this trigger
            // fires at most once per load.
            MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= OnConventionLaunched;

            if (mIncompleteTutorialList.Count == 0)
            {
                return;
            }

            var tutorial = mIncompleteTutorialList[0];
            // If the player is below the head's level, the head stays in the list for a later
            // trigger.
            if (MonoSingleton<InventoryModule>.Instance.UserLevel < tutorial.level)
            {
                return;
            }

            mActiveTutorial = tutorial;

            mIncompleteTutorialList.RemoveAt(0);

            QueueTutorial(mActiveTutorial.reference);
        }

        /// <summary>
        /// Stays subscribed, so each time the popups close, at most one more tutorial is released
        /// from the head.
        /// </summary>
        private void OnLevelUpPopupsClosed(bool aIsParaConLevel)
        {
            if (mIncompleteTutorialList.Count == 0)
            {
                return;
            }

            if (MonoSingleton<InventoryModule>.Instance.UserLevel < mIncompleteTutorialList[0].level)
            {
                return;
            }

            mActiveTutorial = mIncompleteTutorialList[0];

            mIncompleteTutorialList.RemoveAt(0);

            QueueTutorial(mActiveTutorial.reference);
        }


        /// <summary>
        /// Returns false while a tutorial is active or the queue is empty. The id is removed before
        /// StartTutorial runs, and if that call returns early, the id is not requeued and this
        /// still returns true.
        /// </summary>
        public bool LaunchQueuedTutorial()
        {
            if (IsTutorialActive()) return false;

            if (mTutorialQueue.Count == 0)
            {
                return false;
            }

            var tutorialId = mTutorialQueue[0];
            mTutorialQueue.RemoveAt(0);
            StartTutorial(tutorialId);

            return true;
        }

        private void QueueTutorial(int aReferenceIdentifier)
        {
            // Nothing is queued while the module is disabled.
            if (!IsModuleEnabled)
            {
                return;
            }

            mTutorialQueue.AddUnique(aReferenceIdentifier);
            MonoSingleton<GameModule>.Instance.QueueTutorial();
        }

        /// <summary>
        /// Counts a tutorial as incoming while it waits in either the incomplete list or the queue.
        /// The running tutorial is in neither.
        /// </summary>
        public bool IsTutorialIncoming(int aReferenceIdentifier)
        {
            var lResult =
                mIncompleteTutorialList.Find(x => x.reference == aReferenceIdentifier);

            if (lResult != null)
            {
                return true;
            }

            return mTutorialQueue.Contains(aReferenceIdentifier);
        }

        /// <summary>
        /// A missing entry counts as not complete and, unlike GetTutorialData, is not created.
        /// </summary>
        public bool IsTutorialCompleted(int aReferenceIdentifier)
        {
            var saveState = MonoSingleton<SaveModule>.Instance.ActiveSaveState;

            var tutorialData = saveState.TutorialList.Find(x => x.ReferenceIdentifier == aReferenceIdentifier);
            if (tutorialData == null)
            {
                return false;
            }

            return tutorialData.IsComplete;
        }

        public bool IsTutorialActive()
        {
            return CurrentTutorialId > 0;
        }

        public bool IsTutorialActive(ETutorial aReferenceIdentifier)
        {
            return IsTutorialActive((int)aReferenceIdentifier);
        }

        /// <summary>
        /// An exact id match, while the parameterless overload accepts any running tutorial.
        /// </summary>
        public bool IsTutorialActive(int aReferenceIdentifier)
        {
            return CurrentTutorialId == aReferenceIdentifier;
        }

        public bool StartTutorialIfRequirementsMet(ETutorial aReferenceIdentifier)
        {
            return StartTutorialIfRequirementsMet((int)aReferenceIdentifier);
        }

        /// <summary>
        /// Checks that the module is enabled, the template exists, the player's level is met and
        /// the tutorial is not complete. For example, a level 3 tutorial returns false at user
        /// level 2. It ignores the template's enabled flag, and it returns true even when
        /// StartTutorial then stops on its own guards.
        /// </summary>
        public bool StartTutorialIfRequirementsMet(int aReferenceIdentifier)
        {
            if (!IsModuleEnabled)
            {
                return false;
            }

            var lTutorialList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<global::com.garrarel.conman.tutorial.type.Tutorial>();
            var lResult = lTutorialList.Find(x => x.reference == aReferenceIdentifier);

            if (lResult == null)
            {
                return false;
            }

            if (MonoSingleton<InventoryModule>.Instance.UserLevel < lResult.level)
            {
                return false;
            }

            var lIsComplete = IsTutorialCompleted(aReferenceIdentifier);

            if (lIsComplete)
            {
                return false;
            }

            StartTutorial(aReferenceIdentifier);

            return true;
        }

        /// <summary>
        /// Only one tutorial runs at a time, so a call while CurrentTutorialId is positive is
        /// ignored.
        /// </summary>
        public void StartTutorial(int aReferenceIdentifier)
        {
            if (!IsModuleEnabled)
            {
                return;
            }

            if (!Configuration.enabled)
            {
                return;
            }

            if (CurrentTutorialId > 0)
            {
                return;
            }

            var resource = MonoSingleton<ResourceModule>.Instance.Tutorial.GetTutorialAsset(aReferenceIdentifier);

            ScriptedTutorialAsset = (ScriptedTutorial)resource.target;

            // An asset still marked ongoing is quit first, which unregisters it and detaches its
            // step handlers before it restarts.
            if (ScriptedTutorialAsset.TutorialIsOngoing)
            {
                ScriptedTutorialAsset.QuitTutorial();
            }

            // The id is set before TutorialStarted, so listeners already see IsTutorialActive as
            // true.
            CurrentTutorialId = aReferenceIdentifier;

            if (TutorialStarted != null)
            {
                TutorialStarted(CurrentTutorialId);
            }

            // Multi-touch and saving are suspended for the tutorial and restored when it ends.
            Input.multiTouchEnabled = false;
            MonoSingleton<SaveModule>.Instance.PauseSaveProcess();
            // Starts from step 0, the default.
            ScriptedTutorialAsset.StartTutorial();
        }

        /// <summary>
        /// Restarts the asset at the given step, which falls back to 0 when out of range. It does
        /// not check that a tutorial is active.
        /// </summary>
        public void JumpToStep(byte aStepIndex)
        {
            ScriptedTutorialAsset.QuitTutorial();
            ScriptedTutorialAsset.StartTutorial(aStepIndex);
        }

        /// <summary>
        /// Called by ScriptedTutorial after its last step. The order matters: quit the asset, run
        /// the per-tutorial cleanup, then mark the tutorial complete, creating the entry if needed.
        /// Saving is resumed and then forced immediately, so the completion is written.
        /// </summary>
        public void EndTutorial()
        {
            if (!IsTutorialActive())
            {
                return;
            }
            
            ScriptedTutorialAsset.QuitTutorial();
            HandleActiveTutorialEnd();

            var lData = GetTutorialData(CurrentTutorialId);
            lData.IsComplete = true;

            Input.multiTouchEnabled = true;
            
            MonoSingleton<SaveModule>.Instance.ResumeSaveProcess();
            MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);

            Dictionary<string, object> tracking = new Dictionary<string, object>();
            tracking.Add("Tutorial", CurrentTutorialId);
            
            MonoSingleton<FacebookModule>.Instance.TrackEvent("fb_mobile_tutorial_completion", tracking);
            
            if (TutorialEnded != null)
            {
                TutorialEnded(CurrentTutorialId);
            }

            // Cleared last, so TutorialEnded handlers receive the finished id.
            CurrentTutorialId = 0;
        }
        
        /// <summary>
        /// Stops without marking completion and puts a tutorial launched from the incomplete list
        /// back at its head so it relaunches later.
        /// </summary>
        public void EndTutorialTemporarily()
        {
            if (!IsTutorialActive())
            {
                return;
            }

            ScriptedTutorialAsset.QuitTutorial();

            Input.multiTouchEnabled = true;

            MonoSingleton<SaveModule>.Instance.ResumeSaveProcess();

            // Only a tutorial launched from the incomplete list goes back to its head; one started
            // directly by reference is left to its caller to start again.
            if (mActiveTutorial != null && mActiveTutorial.reference == CurrentTutorialId)
            {
                mIncompleteTutorialList.Insert(0, mActiveTutorial);
            }
            
            // Cleared before TutorialEnded, so unlike EndTutorial, listeners receive 0. Neither
            // completion nor a save happens here.
            CurrentTutorialId = 0;
            
            if (TutorialEnded != null)
            {
                TutorialEnded(CurrentTutorialId);
            }
        }

        /// <summary>
        /// For the three listed tutorials, it conceals the exposed object without fading and
        /// collects all doobers.
        /// </summary>
        private void HandleActiveTutorialEnd()
        {
            if (CurrentTutorialId == (int)ETutorial.Tutorial1||
                CurrentTutorialId == (int)ETutorial.Tutorial2||
                CurrentTutorialId == (int)ETutorial.Tutorial3
                )
            {
                ExposeObject(false);
                MonoSingleton<DooberModule>.Instance.CollectAllDoobers();
            }
        }

        public void RaiseTutorialEvent(string aEventName)
        {
            if (TutorialEventRaised != null)
            {
                TutorialEventRaised(aEventName);
            }
        }

        void Update()
        {
        }

        [System.Diagnostics.Conditional("CHEATS")]
        void CreateCheats()
        {
        }

        [System.Diagnostics.Conditional("CHEATS")]
        void RemoveCheats()
        {
        }
        
        /// <summary>
        /// Does nothing without a tutorial screen, so ShowTutorialConsole must have run first.
        /// </summary>
        public void SetTutorialStepText( TutorialStep targetStep )
        {
            if ( TutorialScreen )
            {
                if ( targetStep.TTD_Font == null )
                {
                    // The fallback font is stored on the step, so later calls reuse it.
                    targetStep.TTD_Font = Resources.GetBuiltinResource( typeof( Font ), "Arial.ttf" ) as Font;
                }

                TutorialScreen.ShowTutorialStepText();
                
                // A missing localized string shows as empty text rather than null.
                TutorialScreen.TutorialStepText.text = targetStep.UseLocalizeText 
                    ? MonoSingleton<LocalizationDriver>.Instance.GetString( targetStep.TTD_LocalizationID ) ?? string.Empty
                    : targetStep.TextToDisplay;
                
                TutorialScreen.TutorialStepText.font = targetStep.TTD_Font;
                TutorialScreen.TutorialStepText.color = targetStep.TTD_Color;
                TutorialScreen.TutorialStepText.fontStyle = targetStep.TTD_FontStyle;
                TutorialScreen.TutorialStepText.alignment = targetStep.TTD_Alignment;
                RectTransform rt = TutorialScreen.TutorialStepTextContainer.GetComponent<RectTransform>();

                // Top is measured down from the top edge, while anchor y grows upward. With left
                // 0.1, top 0.2, width 0.5 and height 0.3, anchorMin is (0.1, 0.5) and anchorMax is
                // (0.6, 0.8).
                rt.anchorMin = new Vector2(targetStep.TTD_LeftAnchorPosition, 1f - targetStep.TTD_TopAnchorPosition - targetStep.TTD_HeightPercentage);
                rt.anchorMax = new Vector2(targetStep.TTD_LeftAnchorPosition + targetStep.TTD_WidthPercentage, 1f - targetStep.TTD_TopAnchorPosition);
                rt.pivot = Vector2.one * 0.5f;

                // A zero position and size make the rect fill exactly the anchor box.
                rt.anchoredPosition = Vector2.zero;
                rt.sizeDelta = Vector2.zero;
            }
        }

        public void HideTutorialStepText()
        {
            if ( TutorialScreen )
            {
                TutorialScreen.HideTutorialStepText();
            }
        }

        /// <summary>
        /// Cached lazily. The search is retried on each access while nothing is found and only runs
        /// once the HUD layer is known.
        /// </summary>
        public InventoryRadialMenu InventoryRadialMenu
        {
            get
            {
                if (mInventoryRadialMenu == null && mHUDScreenLayer)
                {
                    mInventoryRadialMenu = mHUDScreenLayer.GetComponentInChildren<InventoryRadialMenu>();
                }
                
                return mInventoryRadialMenu;
            }
        }

        public InventoryTrayHUDController InventoryTrayHUDController
        {
            get
            {
                if (mInventoryTrayHUDController == null && mHUDScreenLayer)
                {
                    mInventoryTrayHUDController = mHUDScreenLayer.GetComponentInChildren<InventoryTrayHUDController>();
                }

                return mInventoryTrayHUDController;
            }
        }
        
        /// <summary>
        /// Searches only the screen manager's direct children and keeps the first one whose name
        /// matches.
        /// </summary>
        private void GetHUDLayerObject()
        {
            foreach (Transform lScreenTransform in ConManScreenManager.Instance.gameObject.transform)
            {
                if (lScreenTransform.gameObject.name.Equals(HUD_SCREEN_NAME_TAG))
                {
                    mHUDScreenLayer = lScreenTransform.gameObject;
                    break;
                }
            }
        }

        public void BlockInventoryTrayHUDElements()
        {
            if (InventoryTrayHUDController)
            {
                InventoryTrayHUDController.EnableTutorialHUDBlock();
            }
        }

        /// <summary>
        /// Unlocks the ButtonIgloo buttons as well as lifting the inventory tray block, whereas
        /// BlockInventoryTrayHUDElements only blocks the tray.
        /// </summary>
        public void UnblockAllHUDElements()
        {
            ButtonIgloo.UnlockButtons();

            if (InventoryTrayHUDController)
            {
                InventoryTrayHUDController.DisableTutorialHUDBlock();
            }
        }

        /// <summary>
        /// These forward to TutorialScreen without checking it, so the console must be shown before
        /// they are called.
        /// </summary>
        public void ExposeObject(bool aIsFading = true)
        {
            TutorialScreen.ExposeObject(aIsFading);
        }

        public void ExposeObject(GameObject aGameObject, bool aIsFading = true)
        {
            TutorialScreen.ExposeObject(aGameObject, aIsFading);
        }

        public void ConcealObject()
        {
            TutorialScreen.ConcealObject();
        }
    }
}
