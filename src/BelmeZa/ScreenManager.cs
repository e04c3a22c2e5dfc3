/*
 * Keeps every on-screen UI screen in per-layer lists sorted by priority, parents manager-created
 * screens under one root object per configured layer, and gives their cameras increasing depths in
 * layer order. Screen changes, level changes and LoadPrevious calls each start a coroutine and
 * enqueue a hash-tagged entry; a coroutine proceeds only when its entry is at the queue head and
 * no other change is running, so these requests run one at a time in call order. A change outros
 * the main layer (or a pending loading screen), optionally shows a transition screen, loads a
 * scene, then instantiates the new screen and plays its intro, raising the static events along the
 * way. A mixed history of screens and levels backs LoadPrevious. Input flags are recomputed on
 * every insertion and removal from each layer's block-inputs and input-on-top-only settings.
 */
namespace BelmeZa
{
    #region Using

    using System;
    using System.Collections;
    using System.Collections.Generic;

    using BelmeZa.CommonInterface;
    using BelmeZa.Extension.Unity;

    using UnityEngine;
    #endregion
    /// <summary>
    /// Manage all the on screen interfaces.
    /// It also manage the cameras of those interfaces.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        #region Inner

        /// <summary>
        /// Inspector-editable handle holding only a layer id; the manager keys every dictionary by
        /// m_LayerID, and GetLayerByName hands out a new instance per call, so two Layer objects
        /// match when their ids match, not when they are the same object.
        /// </summary>
        [Serializable]
        public class Layer
        {
            /// <summary>
            /// Must equal the LayerId of an entry in the loaded LayerSettings for the layer to get
            /// a configured root, a depth slot and input rules; unknown ids are tolerated by
            /// InsertScreen but skipped by UpdateScreensDepth and by the input pass on add.
            /// </summary>
            public int m_LayerID;

            /// <summary>
            /// Leaves m_LayerID at 0.
            /// </summary>
            public Layer()
            {
            }

            public Layer(int aLayerId)
            {
                this.m_LayerID = aLayerId;
            }

            #region ToString

            /// <summary>
            /// Formats as [Layer: m_LayerID=(id;name)], looking the name up in the singleton's
            /// layer list: id 3 configured as Popup gives [Layer: m_LayerID=(3;Popup)], an
            /// unconfigured id gives (3;null), and with no manager or no loaded layers only (3)
            /// remains.
            /// </summary>
            public override string ToString()
            {
                var layerDesc = string.Format("({0}", this.m_LayerID);
                // Reading Instance with no manager alive also logs the missing-singleton error, so
                // ToString is not silent in that case.
                if (ScreenManager.Instance != null && ScreenManager.Instance.m_Layer != null)
                {
                    LayerInfos lInfos = ScreenManager.Instance.m_Layer.Find(aL => aL.LayerId == m_LayerID);
                    if (lInfos != null)
                    {
                        layerDesc += ";" + lInfos.m_LayerName;
                    }
                    else
                    {
                        layerDesc += ";null";
                    }
                }
                layerDesc += ")";
                return string.Format("[Layer: m_LayerID={0}]", layerDesc);
            }

            #endregion
        }

        /// <summary>
        /// Queue entry pairing a request's hash with its already started coroutine; the wait loops
        /// compare the hash against the queue head and publish the coroutine through
        /// TransitionRoutine so later requests can yield on it.
        /// </summary>
        private class PendingRoutines
        {
            public readonly int m_RoutineId;
            public readonly Coroutine m_Routine;

            public PendingRoutines(int aHash, Coroutine aRoutine)
            {
                m_RoutineId = aHash;
                m_Routine = aRoutine;
            }
        }

        /// <summary>
        /// Per-screen record kept in m_CurrentScreens and, for the main layer, in the history list.
        /// A null m_RData marks an entry registered through AddCamera: such entries are not
        /// reparented, repositioned or destroyed by the manager, yet still take part in depth,
        /// hiding and input handling.
        /// </summary>
        protected class ScreenInfos
        {
            public bool m_IsDestroying;
            public readonly RData m_RData;
            public Layer m_Layer;
            public int m_Priority;
            /// <summary>
            /// When set, InsertScreen disables the cameras of lower-priority screens on the same
            /// layer and DestroyScreen re-enables them.
            /// </summary>
            public bool m_HideOther;
            /// <summary>
            /// Input flag maintained by the input passes and written only through
            /// ChangeScreenInput.
            /// </summary>
            public bool m_ReceiveInputs;
            /// <summary>
            /// While true, SetCameraEnabled keeps every camera of the screen off even when asked to
            /// enable it.
            /// </summary>
            public bool m_IsHidden;
            /// <summary>
            /// Null until ShowScreen_Internal instantiates the prefab; for AddCamera entries it is
            /// the caller's existing screen.
            /// </summary>
            public UIScreen m_UIScreen;
            /// <summary>
            /// Payload handed to UIScreen.InitInfos after instantiation when it is not null.
            /// </summary>
            public object m_ScreenInfos;
            /// <summary>
            /// Per-request callback invoked right after insertion, before the global OnScreenLoaded
            /// event.
            /// </summary>
            public Action<UIScreen> m_OnScreenLoaded;

            /// <summary>
            /// m_IsHidden and m_ReceiveInputs start false; InsertScreen and the input passes set
            /// them later.
            /// </summary>
            public ScreenInfos(RData aRData, Layer aLayer, UIScreen aScreen, int aPriority, bool aHideOther, object aScreenInfos, Action<UIScreen> aOnScreenLoaded)
            {
                this.m_RData = aRData;
                this.m_Layer = aLayer;
                this.m_Priority = aPriority;
                this.m_HideOther = aHideOther;
                this.m_ScreenInfos = aScreenInfos;
                this.m_UIScreen = aScreen;
                this.m_OnScreenLoaded = aOnScreenLoaded;
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set by Awake; a later Awake overwrites it after logging an error, so the most recently
        /// awakened manager wins.
        /// </summary>
        private static ScreenManager s_Instance;

        #region Static Callbacks

        /// <summary>
        /// Static backing delegates for the events below, so subscriptions are not tied to any
        /// manager instance.
        /// </summary>
        private static Action<string> s_OnLevelChange;
        private static Action<string> s_OnLevelChanged;
        private static Action<RData, UIScreen> s_OnScreenLoaded;
        private static Action<RData, UIScreen> s_OnScreenAnimationInDone;
        private static Action<RData, UIScreen> s_OnScreenAnimationOutBegin;
        private static Action<RData, UIScreen> s_OnScreenDestroyed;
        private static Action<RData> s_OnScreenChangeRequest;
        private static Action<RData, RData> s_OnScreenChangeBegin;
        private static Action<RData, RData> s_OnScreenChangeEnd;
        private static Action<UIScreenLoading> s_OnLoadingScreenLoaded;
        #endregion

        #region Inspector

        /// <summary>
        /// Layer whose screens a screen or level change replaces; its entry at index 0, the lowest
        /// priority, is what history and the Begin/End events treat as the current screen.
        /// </summary>
        public Layer m_MainLayer;
        /// <summary>
        /// Scene that ChangeScreen_Internal loads first whenever the active scene's name differs
        /// from this asset's name.
        /// </summary>
        public RData m_DefaultScreenScene;
        /// <summary>
        /// First camera depth handed out by UpdateScreensDepth, which then counts up by one per
        /// camera.
        /// </summary>
        public int m_BaseCameraDepth = 10;

        /// <summary>
        /// Read by ChangeLevel, ChangeScreen, ChangeAndGetScreen, LoadPrevious and Awake: when true
        /// they copy m_DefaultTransitionScreen into m_CurrentTransitionScreen, and the change
        /// methods also request a transition.
        /// </summary>
        public bool m_UseDefaultTransition;
        public RData m_DefaultTransitionScreen;
        /// <summary>
        /// Layer on which the transition screen is shown over a change; m_LoadingLayer below
        /// receives loading screens shown through PlayLoadingScreen.
        /// </summary>
        public Layer m_TransitionLayer;
        public Layer m_LoadingLayer;

        #endregion

        #region Accessibility

        /// <summary>
        /// Layer id to the root transform created under this manager; manager-created screens are
        /// reparented under their layer's root.
        /// </summary>
        private readonly Dictionary<int, Transform> m_LayerObjects = new Dictionary<int, Transform>();
        /// <summary>
        /// Layer id to screens sorted by ascending m_Priority, equal priorities in arrival order;
        /// lists are created lazily by GetInsertPosition, so a missing key means the layer was
        /// never used while an empty list means it was used and emptied.
        /// </summary>
        private readonly Dictionary<int, List<ScreenInfos>> m_CurrentScreens = new Dictionary<int, List<ScreenInfos>>();

        /// <summary>
        /// Consulted only by ChangeLevel_Internal; ChangeScreen_Internal plays its transition
        /// whenever aPlayTransition is true.
        /// </summary>
        private bool m_IsTransitionEnabled = true;
        /// <summary>
        /// Layer definitions in configuration order; a later entry is drawn above earlier ones by
        /// UpdateScreensDepth and is treated as higher by the input passes.
        /// </summary>
        private List<LayerInfos> m_Layer;    

        #endregion

        #region Transition Handling

        /// <summary>
        /// True while one queued request owns the pipeline; set by whichever wait loop dequeues it
        /// and cleared at the end of that request's coroutine.
        /// </summary>
        private bool m_IsInTransition;
        /// <summary>
        /// FIFO of queued screen changes, level changes and LoadPrevious calls; only the request
        /// whose hash is at the head may start, which serialises them in call order.
        /// </summary>
        private readonly Queue<PendingRoutines> m_PendingTransitions = new Queue<PendingRoutines>();
        /// <summary>
        /// Transition screen used by the next request that plays one; it is read when that request
        /// runs, so a later With-Transition call made while an earlier request is still queued
        /// replaces it for both.
        /// </summary>
        private RData m_CurrentTransitionScreen;

        /// <summary>
        /// True after a screen change completes, false after a level change; decides whether
        /// history records the main-layer screen or the loaded level, and whether a level change
        /// dismisses main-layer screens.
        /// </summary>
        private bool m_IsInScreenSystem = true;
        /// <summary>
        /// Set while LoadPrevious runs its nested change so both history register methods return
        /// early.
        /// </summary>
        private bool m_IsInPreviousProcess;
        /// <summary>
        /// Mixed history: ScreenInfos entries stand for screens, RData entries for levels; the type
        /// of the last element decides whether LoadPrevious changes screen or level.
        /// </summary>
        private readonly List<object> m_PreviousScreens = new List<object>();
        /// <summary>
        /// One-shot loading screen set by LoadingScreen_SetLoading and taken, then cleared, at the
        /// start of the next change coroutine.
        /// </summary>
        private RData m_LoadingNextScreen;
        #endregion

        #endregion

        #region Constructor
        public ScreenManager()
        {
            this.TransitionRoutine = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns null after logging an error when no manager has awakened; IsInstantiated tests
        /// the same thing without the log.
        /// </summary>
        public static ScreenManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    BelmeZa.Logging.Debug.LogError(string.Format("The MonoSingleton '{0}' was not found in the scene.", typeof(ScreenManager).ToString()));
                }
                return s_Instance;
            }
        }

        public static bool IsInstantiated
        {
            get
            {
                return s_Instance != null;
            }
        }

        /// <summary>
        /// Also requires the manager's GameObject to be active in the hierarchy, not just to exist.
        /// </summary>
        public static bool IsEnabled
        {
            get
            {
                return s_Instance != null && s_Instance.gameObject.activeInHierarchy;
            }
        }

        #endregion

        #region Static Callbacks

        /// <summary>
        /// Every event below only adds or removes handlers on its static delegate; raise sites test
        /// for null first. This one fires with the level name once a level change starts running,
        /// before any screen is dismissed.
        /// </summary>
        public static event Action<string> OnLevelChange
        {
            add
            {
                s_OnLevelChange += value;
            }
            remove
            {
                s_OnLevelChange -= value;
            }
        }

        /// <summary>
        /// Fires with the level name after the level has loaded and the transition screen has been
        /// hidden.
        /// </summary>
        public static event Action<string> OnLevelChanged
        {
            add
            {
                s_OnLevelChanged += value;
            }
            remove
            {
                s_OnLevelChanged -= value;
            }
        }

        /// <summary>
        /// Fires after a screen is instantiated, initialised and inserted, and after its
        /// per-request callback; its intro has not played yet.
        /// </summary>
        public static event Action<RData, UIScreen> OnScreenLoaded
        {
            add
            {
                s_OnScreenLoaded += value;
            }
            remove
            {
                s_OnScreenLoaded -= value;
            }
        }

        /// <summary>
        /// Fires once an intro finishes, either in ShowScreen_Internal or in the final phase of a
        /// non-combo screen change.
        /// </summary>
        public static event Action<RData, UIScreen> OnScreenAnimationInDone
        {
            add
            {
                s_OnScreenAnimationInDone += value;
            }
            remove
            {
                s_OnScreenAnimationInDone -= value;
            }
        }

        /// <summary>
        /// Fires right before each screen's outro starts, for layer hides as well as single hides.
        /// </summary>
        public static event Action<RData, UIScreen> OnScreenAnimationOutBegin
        {
            add
            {
                s_OnScreenAnimationOutBegin += value;
            }
            remove
            {
                s_OnScreenAnimationOutBegin -= value;
            }
        }

        /// <summary>
        /// Fires after the record is removed; for AddCamera entries the RData argument is null and
        /// the UIScreen's GameObject still exists.
        /// </summary>
        public static event Action<RData, UIScreen> OnScreenDestroyed
        {
            add
            {
                s_OnScreenDestroyed += value;
            }
            remove
            {
                s_OnScreenDestroyed -= value;
            }
        }

        /// <summary>
        /// Fires on each pass of the screen-change wait loop: once when the request starts and
        /// again every time it resumes while still waiting its turn.
        /// </summary>
        public static event Action<RData> OnScreenChangeRequest
        {
            add
            {
                s_OnScreenChangeRequest += value;
            }
            remove
            {
                s_OnScreenChangeRequest -= value;
            }
        }

        /// <summary>
        /// Fires with previous and target screens only for queued screen changes; nested changes
        /// started with hash 0 (loading screens, LoadPrevious) skip it, as they skip
        /// OnScreenChangeEnd.
        /// </summary>
        public static event Action<RData, RData> OnScreenChangeBegin
        {
            add
            {
                s_OnScreenChangeBegin += value;
            }
            remove
            {
                s_OnScreenChangeBegin -= value;
            }
        }

        /// <summary>
        /// Its target argument is the screen actually shown, which a loading screen's finish
        /// callback may have substituted for the requested one.
        /// </summary>
        public static event Action<RData, RData> OnScreenChangeEnd
        {
            add
            {
                s_OnScreenChangeEnd += value;
            }
            remove
            {
                s_OnScreenChangeEnd -= value;
            }
        }

        /// <summary>
        /// Fires once the loading screen's own change finishes, with the UIScreenLoading reported
        /// through its load callback, or null if that callback was never called.
        /// </summary>
        public static event Action<UIScreenLoading> OnLoadingScreenLoaded
        {
            add
            {
                s_OnLoadingScreenLoaded += value;
            }
            remove
            {
                s_OnLoadingScreenLoaded -= value;
            }
        }
        #endregion

        #region Truly Mono

        /// <summary>
        /// Registers the singleton, picks the default transition if enabled, and builds one child
        /// root per configured layer, named from its index and layer name, so screens can be
        /// grouped by layer before any is shown.
        /// </summary>
        private void Awake()
        {
            if (s_Instance != null)
            {
                // Instance is not null here, so the name lookup does not trigger its own
                // missing-singleton log.
                Logger.ErrorFormat("{0} - Duplicate found initializing instance '{1}': an instance already exists, we expect that this manager work as a singleton.\nWill overwrite '{2}' by this new one",
                                    typeof(ScreenManager).Name, GetType().Name, Instance.GetType().Name);
            }

            s_Instance = this;
                        
            if (this.m_UseDefaultTransition)
            {
                m_CurrentTransitionScreen = this.m_DefaultTransitionScreen;
            }

            LayerSettings lLayers = LoadLayers();
            if (lLayers != null)
            {
                this.m_Layer = lLayers.m_Layers;
                for (int i = 0; i < m_Layer.Count; i++)
                {
                    Transform lRootLayer = new GameObject(string.Format("{0} - {1}", i, m_Layer[i].m_LayerName)).transform;
                    lRootLayer.ChangeParentExt(transform, true);
                    // Dictionary.Add throws if two configured layers share a LayerId.
                    this.m_LayerObjects.Add(this.m_Layer[i].LayerId, lRootLayer);
                }
                Logger.Info("Layers Ready");
            }
            else
            {
                // Without the settings resource m_Layer stays null and no layer roots exist.
                Logger.Error("Layers file can't be found !");
            }
        }

        #endregion

        #region Camera

        /// <summary>
        /// Registers an existing UIScreen with a null RData so the manager neither reparents, moves
        /// nor destroys it, while it still gets a depth, hide-other handling and input flags; this
        /// overload uses the screen's m_DefaultLayer and priority 0.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, 0, false, null, null);
            InsertScreen(lInfos);
        }

        /// <summary>
        /// Same registration on an explicit layer; the screen's m_DefaultLayer is not updated, so
        /// lookups that go through m_DefaultLayer (HideScreen(UIScreen), ContainsScreen(UIScreen),
        /// UpdateScreenCameras) search the default layer instead.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, Layer aLayer)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aLayer, aCameraScreen, 0, false, null, null);
            InsertScreen(lInfos);
        }

        /// <summary>
        /// Priority orders the camera among screens on that layer: higher values sort later and so
        /// get higher camera depths.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, false, null, null);
            InsertScreen(lInfos);
        }

        /// <summary>
        /// With aHideOther, every still-visible lower-priority screen on the layer loses its
        /// cameras until this entry is removed.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, Layer aLayer, int aPriority, bool aHideOther)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aLayer, aCameraScreen, aPriority, aHideOther, null, null);
            InsertScreen(lInfos);
        }

        /// <summary>
        /// Default-layer variants of the overloads above.
        /// </summary>
        public void AddCamera(UIScreen aCameraScreen, int aPriority)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, false, null, null);
            InsertScreen(lInfos);
        }

        public void AddCamera(UIScreen aCameraScreen, int aPriority, bool aHideOther)
        {
            ScreenInfos lInfos = new ScreenInfos(null, aCameraScreen.m_DefaultLayer, aCameraScreen, aPriority, aHideOther, null, null);
            InsertScreen(lInfos);
        }

        /// <summary>
        /// Searches every layer and removes the first record whose UIScreen matches; DestroyScreen
        /// skips the GameObject destroy because the record's RData is null.
        /// </summary>
        public void RemoveCamera(UIScreen aCameraScreen)
        {
            ScreenInfos lInfos = null;
            foreach (KeyValuePair<int, List<ScreenInfos>> lPair in m_CurrentScreens)
            {
                lInfos = lPair.Value.Find(aS => aS.m_UIScreen == aCameraScreen);
                if (lInfos != null)
                {
                    break;
                }
            }
            DestroyScreen(lInfos);
        }

        #endregion

        #region Scene

        /// <summary>
        /// Loads the LayerSettings asset from the IglooPath location; Awake treats a null result as
        /// a missing file.
        /// </summary>
        public static LayerSettings LoadLayers()
        {
            LayerSettings lInfos = IglooPath.LoadResource<LayerSettings>(IglooPath.SCREEN_MANAGER_LAYER);
            return lInfos;
        }

        /// <summary>
        /// Case-sensitive match on m_LayerName, first hit wins; returns a fresh Layer carrying only
        /// the id, or null when no layer has that name.
        /// </summary>
        public Layer GetLayerByName(string aLayerName)
        {
            LayerInfos LayerInfos = m_Layer.Find(aL => aL.m_LayerName == aLayerName);
            if (LayerInfos == null)
            {
                return null;
            }
            return new Layer(LayerInfos.LayerId);
        }

        #region Access Current Screen

        /// <summary>
        /// Returns the screen owning the deepest camera on the named layer; since depths grow along
        /// the sorted list this is normally the highest-priority screen. Example: cameras at depths
        /// 12 and 14 on two screens give the second screen.
        /// </summary>
        public UIScreen GetTopScreenOnLayer(string aLayerName)
        {
            var lLayer = GetLayerByName(aLayerName);
            if (lLayer == null)
            {
                Logger.WarnFormat("GetTopScreenOnLayer => Layer {0} not found", aLayerName);
                return null;
            }

            // Starting at -1 means a camera whose depth is -1 or lower can never be picked; ties
            // keep the first screen found.
            float lTopCameraDepth = -1;
            UIScreen lTopScreen = null;
            if (m_CurrentScreens.ContainsKey(lLayer.m_LayerID) && m_CurrentScreens[lLayer.m_LayerID] != null)
            {
                foreach (ScreenInfos lCurrentScreenInfos in m_CurrentScreens[lLayer.m_LayerID])
                {
                    for (int i = 0; i < lCurrentScreenInfos.m_UIScreen.m_ScreenCameras.Count; i++)
                    {
                        if (lTopCameraDepth < lCurrentScreenInfos.m_UIScreen.m_ScreenCameras[i].depth)
                        {
                            lTopCameraDepth = lCurrentScreenInfos.m_UIScreen.m_ScreenCameras[i].depth;
                            lTopScreen = lCurrentScreenInfos.m_UIScreen;
                        }
                    }
                }
            }

            return lTopScreen;
        }

        public bool IsAnyScreenOnLayer(string aLayerName)
        {
            var lLayer = GetLayerByName(aLayerName);
            if (lLayer == null)
            {
                Logger.WarnFormat("IsAnyScreenOnLayer => Layer {0} not found", aLayerName);
                return false;
            }
            
            // An emptied list counts as no screens even though its key remains.
            bool lIsAnyLayer = m_CurrentScreens.ContainsKey(lLayer.m_LayerID) && m_CurrentScreens[lLayer.m_LayerID] != null
                                  && m_CurrentScreens[lLayer.m_LayerID].Count > 0;

            return lIsAnyLayer;
        }
        #endregion

        #region Event

        public bool IsTranstitionEnabled
        {
            get
            {
                return m_IsTransitionEnabled;
            }
            set
            {
                m_IsTransitionEnabled = value;
            }

        }      

        #region Level Management

        /// <summary>
        /// Coroutine of the request currently owning the pipeline; queued requests yield on it so
        /// they resume when it ends instead of polling every frame.
        /// </summary>
        public Coroutine TransitionRoutine
        {
            get;
            set;
        }

        #region ChangeLevel

        /// <summary>
        /// String overloads wrap the level name in an RData built with an empty first argument and
        /// the UnityEngine.Object type, then defer to the RData overload.
        /// </summary>
        public Coroutine ChangeLevelWithTransition(string aLevel, RData aTransition)
        {
			return ChangeLevelWithTransition (new RData("", aLevel, typeof(UnityEngine.Object)), aTransition);
        }
		
		/// <summary>
		/// Sets m_CurrentTransitionScreen immediately, then starts the change and enqueues it; the
		/// hash of the RData text with the real time since startup appended, e.g. the text followed
		/// by 12.5, identifies the request at the queue head.
		/// </summary>
		public Coroutine ChangeLevelWithTransition(RData aLevel, RData aTransition)
		{
            m_CurrentTransitionScreen = aTransition;

            int lHash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            // The coroutine is started before its entry is enqueued, but its wait loop only
            // proceeds once that hash sits at the queue head, so it cannot run ahead of the
            // enqueue.
            Coroutine lLevelChangeRoutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(lHash, aLevel, true));
            m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lLevelChangeRoutine));

            return lLevelChangeRoutine;
        }
        
        public Coroutine ChangeLevelWithoutTransition(string aLevel)
        {
            return ChangeLevelWithoutTransition(new RData("", aLevel, typeof(UnityEngine.Object)));
        }
        
        /// <summary>
        /// Same queueing as above with aPlayTransition false, leaving m_CurrentTransitionScreen
        /// untouched.
        /// </summary>
        public Coroutine ChangeLevelWithoutTransition(RData aLevel)
        {
            int lHash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lLevelChangeRoutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(lHash, aLevel, false));
            m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lLevelChangeRoutine));

            return lLevelChangeRoutine;
        }

        public Coroutine ChangeLevel(string aLevel)
        {
            return ChangeLevel(new RData("", aLevel, typeof(UnityEngine.Object)));
        }

        /// <summary>
        /// Plays a transition only when m_UseDefaultTransition is true, in which case it also
        /// refreshes m_CurrentTransitionScreen from the default.
        /// </summary>
        public Coroutine ChangeLevel(RData aLevel)
        {
            if (this.m_UseDefaultTransition)
            {
                this.m_CurrentTransitionScreen = this.m_DefaultTransitionScreen;
            }

            int lHash = (aLevel.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lLevelChangeRoutine = this.StartCoroutineAdvanced(ChangeLevel_Internal(lHash, aLevel, m_UseDefaultTransition));
            m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lLevelChangeRoutine));

            return lLevelChangeRoutine;
        }

        /// <summary>
        /// Level change pipeline: wait for the queue, record history, optionally show a loading
        /// screen, outro old screens alongside the transition intro, destroy them, load the level,
        /// hide the transition. A zero hash marks a nested call from LoadPrevious that already owns
        /// the pipeline, so waiting and clearing m_IsInTransition are left to the caller.
        /// </summary>
        private IEnumerator ChangeLevel_Internal(int aHash, RData aLevel, bool aPlayTransition)
        {
            // Taken before the first wait so the loading screen armed before this request belongs
            // to it and not to a later one.
            RData lLoadingScreen = m_LoadingNextScreen;
            m_LoadingNextScreen = null;

            if (aHash != 0)
            {
                yield return StartCoroutine(WaitForChangeLevelTransitionToEnd(aHash));
            }

            if (s_OnLevelChange != null)
            {
                s_OnLevelChange(aLevel.name);
            }

            // Bottom main-layer entry, or null when the main layer has no screens.
            RData lPreviousScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ?
                m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;

            // After a screen change the bottom main-layer screen is pushed to history; after a
            // level change the level being left is recorded and reported as the previous screen
            // instead.
            if (m_IsInScreenSystem)
            {
                RegisterToPreviousScreens(m_MainLayer);
            }
            else
            {
                lPreviousScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
                RegisterToPreviousLevel(lPreviousScreen);
            }

            #region Loading Screen

            // The loading screen is shown through PlayLoadingScreen, which returns only once the
            // loading screen reports it has finished; its replacement-screen result is ignored for
            // level changes.
            if (!RData.IsNullOrEmpty(lLoadingScreen))
            {
                 yield return this.StartCoroutineAdvanced(PlayLoadingScreen(lLoadingScreen, aPlayTransition, false, lPreviousScreen, aLevel));
            }
            #endregion

            #region Screen Dissmissal

            List<Coroutine> lTransitions = new List<Coroutine>();
            List<ScreenInfos> lScreensToDestroy = new List<ScreenInfos>();
            if (m_IsInScreenSystem)
            {
                // Without a loading screen every main-layer screen is outroed now and destroyed
                // after the outros; with one, the loading screen's own nested change already
                // handled the main layer and only the loading screen's record is hidden.
                if (RData.IsNullOrEmpty(lLoadingScreen))
                {
                    if (m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID))
                    {
                        lScreensToDestroy.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
                    }
                    
                    lTransitions.Add(this.StartCoroutineAdvanced(HideScreenLayer_Internal(m_MainLayer, false)));
                }
                else
                {
                    ScreenInfos lLoadingScreenInfos = null;
                    foreach (KeyValuePair<int, List<ScreenInfos>> pair in m_CurrentScreens)
                    {
                        // Loading-screen records are matched by RData across every layer; the
                        // first match is taken.
                        lLoadingScreenInfos = pair.Value.Find(screen => screen.m_RData == lLoadingScreen);
                        if (lLoadingScreenInfos != null)
                        {
                            lScreensToDestroy.Add(lLoadingScreenInfos);
                            break;
                        }
                    }

                    // Outro only here; destruction waits for the Screen Destruction step.
                    lTransitions.Add(this.StartCoroutineAdvanced(HideScreen_Internal(lScreensToDestroy[0], false)));
                }   
            }
            #endregion

            #region Transition Loading
            // Needs all three: a transition-playing request, transitions globally enabled, and a
            // non-empty transition screen; it is shown on m_TransitionLayer with its intro,
            // concurrently with the outros.
            if (aPlayTransition && this.m_IsTransitionEnabled && !RData.IsNullOrEmpty(m_CurrentTransitionScreen))
            {
                lTransitions.Add(ShowScreen(m_CurrentTransitionScreen, null, null, m_TransitionLayer, 0, false));
            }

            if (lTransitions.Count > 0)
            {
                // MultiRoutine waits for every outro and the transition intro together before
                // anything is destroyed.
                yield return MultiRoutine.StartCoroutines(this, lTransitions.ToArray());
            }
            #endregion

            #region Screen Destruction
            // Destroying only after the outros lets them finish on screen, covered by the
            // transition.
            if (m_IsInScreenSystem)
            {
                foreach (ScreenInfos lScreenInfos in lScreensToDestroy)
                {
                    DestroyScreen(lScreenInfos);
                }
            }
            #endregion

            // Data.LoadLevel is yielded on, so the steps below run after it completes.
            yield return Data.LoadLevel(aLevel);

            if (aPlayTransition && this.m_IsTransitionEnabled && !RData.IsNullOrEmpty(m_CurrentTransitionScreen))
            {
                // The same three-part condition as the show, evaluated again after loading; the
                // transition is outroed and destroyed.
                yield return HideScreen(m_CurrentTransitionScreen, m_TransitionLayer);
            }

            // Marks the manager as sitting in a level, so the next change records this level in
            // history instead of a screen.
            m_IsInScreenSystem = false;
            if (aHash != 0)
            {
                m_IsInTransition = false;
            }

            if (s_OnLevelChanged != null)
            {
                s_OnLevelChanged(aLevel.name);
            }
        }
        
        /// <summary>
        /// Loops until this request is at the queue head with no change running, then claims the
        /// pipeline by dequeuing it, publishing its coroutine and setting m_IsInTransition. While
        /// another change runs it yields on that change's coroutine; otherwise it retries next
        /// frame.
        /// </summary>
        private IEnumerator WaitForChangeLevelTransitionToEnd(int aHash)
        {
            while (true)
            {
                //If a transition is scheduled and we are not already in one then start it
                if (!this.m_IsInTransition &&
                    this.m_PendingTransitions.Count > 0 &&
                    this.m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines lPendingInfos = this.m_PendingTransitions.Dequeue();
                    this.TransitionRoutine = lPendingInfos.m_Routine;
                    this.m_IsInTransition = true;
                    yield break;
                }

                if (this.m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }
        }
        #endregion

        #region ChangeScreen

        /// <summary>
        /// Instant changes pass aInOutCombo true and no transition: the new screen is loaded and
        /// plays its intro at the same time as the old screens play their outros.
        /// </summary>
        public Coroutine ChangeScreenInstant(RData aScreen)
        {
            return ChangeScreenInstant(aScreen, null, null);
        }

        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos)
        {
            return ChangeScreenInstant(aScreen, aScreenInfos, null);
        }

        public Coroutine ChangeScreenInstant(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenChangeRoutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, false, true, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine));
            return lScreenChangeRoutine;
        }

        /// <summary>
        /// ChangeAndGet variants start the same pipeline through a typed coroutine; the pipeline
        /// yields the created UIScreen as a value so the wrapper can expose it.
        /// </summary>
        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen)
        {
            return ChangeAndGetScreenInstant(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreenInstant(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenInstant(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine<UIScreen> lScreenChangeRoutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, false, true, false));
            // The wrapped Unity coroutine is what goes into the queue, so other requests yield on
            // it as on any other.
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine.coroutine));
            return lScreenChangeRoutine;
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition)
        {
            return ChangeScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos)
        {
            return ChangeScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        /// <summary>
        /// Replaces m_CurrentTransitionScreen at call time and runs a non-combo change that shows
        /// the transition over the swap.
        /// </summary>
        public Coroutine ChangeScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            m_CurrentTransitionScreen = aTransition;
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenChangeRoutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, true, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine));
            return lScreenChangeRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition)
        {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos)
        {
            return ChangeAndGetScreenWithTransition(aScreen, aTransition, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithTransition(RData aScreen, RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            m_CurrentTransitionScreen = aTransition;
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine<UIScreen> lScreenChangeRoutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, true, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine.coroutine));
            return lScreenChangeRoutine;
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen)
        {
            return ChangeScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos)
        {
            return ChangeScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        /// <summary>
        /// Non-combo change with no transition: old screens outro and are destroyed, then the new
        /// screen is instantiated and plays its intro.
        /// </summary>
        public Coroutine ChangeScreenWithoutTransition(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenChangeRoutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, false, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine));
            return lScreenChangeRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen)
        {
            return ChangeAndGetScreenWithoutTransition(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreenWithoutTransition(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreenWithoutTransition(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine<UIScreen> lScreenChangeRoutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, false, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine.coroutine));
            return lScreenChangeRoutine;
        }

        public Coroutine ChangeScreen(RData aScreen)
        {
            return ChangeScreen(aScreen, null, null);
        }

        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos)
        {
            return ChangeScreen(aScreen, aScreenInfos, null);
        }

        /// <summary>
        /// Uses the default transition when m_UseDefaultTransition is set, otherwise behaves like
        /// ChangeScreenWithoutTransition.
        /// </summary>
        public Coroutine ChangeScreen(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            if (this.m_UseDefaultTransition)
            {
                this.m_CurrentTransitionScreen = this.m_DefaultTransitionScreen;
            }

            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenChangeRoutine = this.StartCoroutineAdvanced(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine));
            return lScreenChangeRoutine;
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen)
        {
            return ChangeAndGetScreen(aScreen, null, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos)
        {
            return ChangeAndGetScreen(aScreen, aScreenInfos, null);
        }

        public Coroutine<UIScreen> ChangeAndGetScreen(RData aScreen, object aScreenInfos, Action<UIScreen> aCallback)
        {
            if (this.m_UseDefaultTransition)
            {
                this.m_CurrentTransitionScreen = this.m_DefaultTransitionScreen;
            }

            int lHash = (aScreen.ToString() + Time.realtimeSinceStartup).GetHashCode();
            Coroutine<UIScreen> lScreenChangeRoutine = this.StartCoroutine<UIScreen>(ChangeScreen_Internal(lHash, aScreen, aScreenInfos, aCallback, m_UseDefaultTransition, false, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenChangeRoutine.coroutine));
            return lScreenChangeRoutine;
        }

        /// <summary>
        /// Screen change pipeline. aHash 0 marks a nested call (loading screen or LoadPrevious)
        /// that skips the queue, history registration, the Begin/End events and clearing
        /// m_IsInTransition. aInOutCombo overlaps the new intro with the old outros; aIsLoading
        /// places the new screen on m_LoadingLayer.
        /// </summary>
        private IEnumerator ChangeScreen_Internal(int aHash, RData aScreen, object aScreenInfos, Action<UIScreen> aCallback, bool aPlayTransition, bool aInOutCombo, bool aIsLoading)
        {
            RData lLoadingScreen = m_LoadingNextScreen;
            m_LoadingNextScreen = null;

            if (aHash != 0)
            {
                yield return StartCoroutine(WaitForChangeScreenTransitionToEnd(aHash, aScreen));
            }

            // Captured after waiting, so it reflects the screen left by any change that ran ahead
            // in the queue.
            RData lPreviousScreen = m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID) && m_CurrentScreens[m_MainLayer.m_LayerID].Count > 0 ?
                m_CurrentScreens[m_MainLayer.m_LayerID][0].m_RData : null;

            // Queued changes record history; for nested calls during LoadPrevious only the
            // previous-screen value is adjusted, and nested loading-screen calls record nothing.
            if (aHash != 0)
            {
                if (m_IsInScreenSystem)
                {
                    RegisterToPreviousScreens(m_MainLayer);
                }
                else
                {
                    lPreviousScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
                    RegisterToPreviousLevel(lPreviousScreen);
                }
            }
            else if (m_IsInPreviousProcess)
            {
                if (!m_IsInScreenSystem)
                {
                    lPreviousScreen = new RData("", Application.loadedLevelName, typeof(UnityEngine.Object));
                }
            }

            if (aHash != 0)
            {
                if (s_OnScreenChangeBegin != null)
                {
                    s_OnScreenChangeBegin(lPreviousScreen, aScreen);
                }
            }

            #region Loading Screen

            Coroutine<LoadingBreakData> lLoadingFinished = null;

            // If the loading screen's finish callback passed a screen, that screen, its arguments
            // and callback replace the requested ones: requesting A and finishing with B shows B,
            // and OnScreenChangeEnd reports B.
            if (!RData.IsNullOrEmpty(lLoadingScreen))
            {
                lLoadingFinished = this.StartCoroutine<LoadingBreakData>(PlayLoadingScreen(lLoadingScreen, aPlayTransition, aInOutCombo, lPreviousScreen, aScreen));
                yield return lLoadingFinished.coroutine;
                LoadingBreakData lLastLoadingInfos = lLoadingFinished.Value;
                if (lLastLoadingInfos != null)
                {
                    aScreen = lLastLoadingInfos.m_Screen;
                    aScreenInfos = lLastLoadingInfos.m_Args;
                    aCallback = lLastLoadingInfos.m_Callback;
                }
            }
            #endregion

            #region Screen Dissmissal

            List<ScreenInfos> lScreensToDestroy = new List<ScreenInfos>();

            // With a loading screen only its record is dismissed, since its own nested change
            // handled the main layer; otherwise the main layer is dismissed, but only when the
            // previous state was a screen.
            if (!RData.IsNullOrEmpty(lLoadingScreen))
            {
                foreach (KeyValuePair<int, List<ScreenInfos>> lPair in m_CurrentScreens)
                {
                    ScreenInfos lLoadingScreenInfos = lPair.Value.Find(screen => screen.m_RData == lLoadingScreen);
                    if (lLoadingScreenInfos != null)
                    {
                        lScreensToDestroy.Add(lLoadingScreenInfos);
                        break;
                    }
                }
            }
            else if (m_IsInScreenSystem && m_CurrentScreens.ContainsKey(m_MainLayer.m_LayerID))
            {
                lScreensToDestroy.AddRange(m_CurrentScreens[m_MainLayer.m_LayerID]);
            }


            // Record for the new screen with priority 0 and no hide-other; its UIScreen is filled
            // in by ShowScreen_Internal.
            ScreenInfos lScreenInfos = new ScreenInfos(aScreen, aIsLoading ? m_LoadingLayer : m_MainLayer, null, 0, false, aScreenInfos, aCallback);

            #endregion

            #region Prepare Transition
            List<Coroutine> lTransitions = new List<Coroutine>();
            
            // Outros without destroying: either the loading screen or the whole main layer;
            // destruction happens later, at a point set by the combo flag.
            lTransitions.Add((!RData.IsNullOrEmpty(lLoadingScreen)) ?
                                this.StartCoroutineAdvanced(HideScreen_Internal(lScreensToDestroy[0], false)):
                                this.StartCoroutineAdvanced(HideScreenLayer_Internal(m_MainLayer, false)));

            if (aPlayTransition)
            {
                lTransitions.Add(ShowScreen(m_CurrentTransitionScreen, null, null, m_TransitionLayer, 0, false));
            }

            // Combo path: instantiate with intro in parallel with the outros, then destroy the old
            // screens once everything has finished.
            if (!aPlayTransition && aInOutCombo)
            {
                Coroutine<UIScreen> lLoadCoroutine = this.StartCoroutine<UIScreen>(ShowScreen_Internal(lScreenInfos, true));
                lTransitions.Add(lLoadCoroutine.coroutine);
                yield return MultiRoutine.StartCoroutines(this, lTransitions.ToArray());
                // Yields the new UIScreen as a value so a typed wrapper can pick it up.
                yield return lLoadCoroutine.Value;

                foreach (ScreenInfos lScreenToDestroyInfos in lScreensToDestroy)
                {
                    DestroyScreen(lScreenToDestroyInfos);
                }
            }
            else
            {
                yield return MultiRoutine.StartCoroutines(this, lTransitions.ToArray());
            }
            #endregion

            #region Level Loading and Screen Destruction

            // Compares by name, so a screen change made from another scene first loads the default
            // screen scene.
            if (m_DefaultScreenScene.name != Application.loadedLevelName)
            {
                yield return Data.LoadLevel(m_DefaultScreenScene);
            }

            // Non-combo path: destroy old screens after the outros and any scene load, then
            // instantiate the new one without its intro, cameras off, so the intro can start
            // together with the transition outro below.
            if (!aInOutCombo)
            {
                foreach (ScreenInfos lScreenToDestroyInfos in lScreensToDestroy)
                {
                    DestroyScreen(lScreenToDestroyInfos);
                }

                Coroutine<UIScreen> lShowCoroutine = this.StartCoroutine<UIScreen>(ShowScreen_Internal(lScreenInfos, false));
                yield return lShowCoroutine.coroutine;
                yield return lShowCoroutine.Value;
            }
            #endregion

            #region Transition

            lTransitions.Clear();
            if (aPlayTransition)
            {
                lTransitions.Add(HideScreen(m_CurrentTransitionScreen, m_TransitionLayer));
            }

            if (!aInOutCombo)
            {
                // Cameras were left off by ShowScreen_Internal with aPlayTransition false; they
                // come on just before the intro.
                SetCameraEnabled(lScreenInfos, true);
                lTransitions.Add(lScreenInfos.m_UIScreen.StartIntro());
                yield return MultiRoutine.StartCoroutines(this, lTransitions.ToArray());

                if (s_OnScreenAnimationInDone != null)
                {
                    s_OnScreenAnimationInDone(lScreenInfos.m_RData, lScreenInfos.m_UIScreen);
                }
            }
            else if (lTransitions.Count > 0)
            {
                // Combo changes already played the intro, so only a transition hide, if any,
                // remains.
                yield return MultiRoutine.StartCoroutines(this, lTransitions.ToArray());
            }

            #endregion

            // Marks the manager as being in the screen system, so the next change records this
            // screen in history.
            m_IsInScreenSystem = true;
            if (aHash != 0)
            {
                m_IsInTransition = false;
            }

            if (aHash != 0)
            {
                if (s_OnScreenChangeEnd != null)
                {
                    s_OnScreenChangeEnd(lPreviousScreen, aScreen);
                }
            }
        }

        /// <summary>
        /// Same queue wait as WaitForChangeLevelTransitionToEnd, plus OnScreenChangeRequest on
        /// every pass.
        /// </summary>
        private IEnumerator WaitForChangeScreenTransitionToEnd(int aHash, RData aScreen)
        {
            while (true)
            {
                if (s_OnScreenChangeRequest != null)
                {
                    s_OnScreenChangeRequest(aScreen);
                }

                //If we are here because we want to change screen and this screen is not the intended next screen then exit
                if (!this.m_IsInTransition &&
                    this.m_PendingTransitions.Count > 0 &&
                    this.m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines lPendingInfos = this.m_PendingTransitions.Dequeue();
                    this.TransitionRoutine = lPendingInfos.m_Routine;
                    this.m_IsInTransition = true;
                    yield break;
                }

                if (this.m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }
        }
        #endregion

        #region LoadingScreen

        /// <summary>
        /// Shows the loading screen as a nested change (hash 0, loading layer) whose init payload
        /// is an object array: a callback receiving the UIScreenLoading, a finish callback taking
        /// screen, arguments and callback, then the previous and next screens. It then waits frame
        /// by frame until the finish callback runs and yields a LoadingBreakData, or null when the
        /// finish callback passed no screen.
        /// </summary>
        private IEnumerator PlayLoadingScreen(RData aLoading, bool aPlayTransition, bool aInOutCombo, RData aPreviousScreen, RData aNextScreen)
        {
            Action<UIScreenLoading> lOnScreenLoaded = null;
            bool lLoadingFinished = false;
            UIScreenLoading lScreenLoading = null;
            LoadingBreakData lScreenToBreak = null;
            // Flips the wait flag; a non-null screen records a replacement target for the outer
            // change.
            Action<RData, object, Action<UIScreen>> lLoadingFinishedCallback = (aScreen, aObject, aCallback) =>
            {
                lLoadingFinished = true;
                if (aScreen != null)
                {
                    lScreenToBreak = new LoadingBreakData(aScreen, aObject, aCallback);
                }
            };

            lOnScreenLoaded = aScreen =>
                                  {                                    
                                    lScreenLoading = aScreen;
                                  };

            yield return this.StartCoroutineAdvanced(ChangeScreen_Internal(
                                                    0,
                                                    aLoading,
                                                    new object[] { lOnScreenLoaded, lLoadingFinishedCallback, aPreviousScreen, aNextScreen },
                                                    null,
                                                    aPlayTransition,
                                                    aInOutCombo,
                                                    true));

            // lScreenLoading is whatever the loading screen passed to its load callback during its
            // own change, or null.
            if (s_OnLoadingScreenLoaded != null)
            {
                s_OnLoadingScreenLoaded(lScreenLoading);
            }

            while (!lLoadingFinished)
            {
                yield return null;
            }

            yield return lScreenToBreak;
        }

        /// <summary>
        /// Arms a loading screen for the next change only; the next ChangeScreen_Internal or
        /// ChangeLevel_Internal to start takes it and clears the field.
        /// </summary>
        public void LoadingScreen_SetLoading(RData aLoadingScreen)
        {
            m_LoadingNextScreen = aLoadingScreen;
        }
        #endregion

        #region Show

        /// <summary>
        /// ShowScreen overloads add a screen over the current ones without going through the queue;
        /// a null layer means the prefab's m_DefaultLayer, and priority defaults to 0.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen)
        {
            return ShowScreen(aScreen, null, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Layer aLayer)
        {
            return ShowScreen(aScreen, null, null, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos)
        {
            return ShowScreen(aScreen, aInitInfos, null, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Layer aLayer)
        {
            return ShowScreen(aScreen, aInitInfos, null, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback)
        {
            return ShowScreen(aScreen, aInitInfos, aCallback, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, object aInitInfos, int aPriority, bool aHideOther)
        {
            return ShowScreen(aScreen, aInitInfos, null, null, aPriority, aHideOther);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback)
        {
            return ShowScreen(aScreen, null, aCallback, null, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback, Layer aLayer)
        {
            return ShowScreen(aScreen, null, aCallback, aLayer, 0, false);
        }

        public Coroutine ShowScreen(RData aScreen, Action<UIScreen> aCallback, int aPriority, bool aHideOther)
        {
            return ShowScreen(aScreen, null, aCallback, null, aPriority, aHideOther);
        }

        /// <summary>
        /// Passes aPlayTransition true, so the intro plays once the screen is inserted; the screen
        /// stays until hidden or removed by a change.
        /// </summary>
        public Coroutine ShowScreen(RData aScreen, object aInitInfos, Action<UIScreen> aCallback, Layer aLayer, int aPriority, bool aHideOther)
        {
            ScreenInfos lInfos = new ScreenInfos(aScreen, aLayer, null, aPriority, aHideOther, aInitInfos, aCallback);
            return this.StartCoroutineAdvanced(ShowScreen_Internal(lInfos, true));
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen)
        {
            return ShowAndGetScreen(aScreen, null, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, Layer aLayer)
        {
            return ShowAndGetScreen(aScreen, null, aLayer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, null, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, Layer aLayer)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, aLayer, 0, false);
        }

        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, int aPriority, bool aHideOther)
        {
            return ShowAndGetScreen(aScreen, aInitInfos, null, aPriority, aHideOther);
        }

        /// <summary>
        /// Typed variant; it takes no per-request callback.
        /// </summary>
        public Coroutine<UIScreen> ShowAndGetScreen(RData aScreen, object aInitInfos, Layer aLayer, int aPriority, bool aHideOther)
        {
            ScreenInfos lInfos = new ScreenInfos(aScreen, aLayer, null, aPriority, aHideOther, aInitInfos, null);
            return this.StartCoroutine<UIScreen>(ShowScreen_Internal(lInfos, true));
        }

        /// <summary>
        /// Default form yields the UIScreen right after initialisation, before the intro.
        /// </summary>
        private IEnumerator ShowScreen_Internal(ScreenInfos aScreen, bool aPlayTransition)
        {
            return ShowScreen_Internal(aScreen, aPlayTransition, true);
        }

        /// <summary>
        /// Instantiates and registers one screen: optional early input update, resource load,
        /// instantiation, init, insertion, callbacks, then an optional intro. A record with an
        /// empty RData is rejected before anything else.
        /// </summary>
        private IEnumerator ShowScreen_Internal(ScreenInfos aScreen, bool aPlayTransition, bool aYieldAfterScreenInit)
        {
            if (RData.IsNullOrEmpty(aScreen.m_RData))
            {
                Logger.Error("ShowScreen_Internal - RData is null : " + aScreen.m_RData);
                yield break;
            }
            else
            {
                Logger.Debug("ShowScreen_Internal - Loading RData : " + aScreen.m_RData);
            }

            #region Update ScreenManager Input 

            // When the layer is known before loading, lower screens lose input as soon as the
            // request starts; the new screen itself gets its flag later in InsertScreen since
            // m_UIScreen is still null here. GetInsertPosition also creates the layer's list.
            if (aScreen.m_Layer != null)
            {
                int lInsertPosition = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);
                UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, lInsertPosition);
            }

            #endregion

            #region Resource Loading
            // Loads the resource only if not yet loaded, so an earlier Load, as in
            // HideAndShowScreen, shortens the wait.
            if (!aScreen.m_RData.IsLoaded)
            {
                yield return aScreen.m_RData.Load();
            }
            #endregion

            #region Screen Instantiation

            if (aScreen.m_RData.target != null)
            {
                Logger.Debug("ShowScreen_Internal - Instantiate : " + aScreen.m_RData.target);
                GameObject lInstance = Instantiate(aScreen.m_RData.target) as GameObject;

                if (lInstance != null)
                {
                    // Names the clone after its RData instead of Unity's default clone name.
                    lInstance.name = aScreen.m_RData.name;
                    Logger.Debug("ShowScreen_Internal - Screen Object : " + lInstance, lInstance);
                    aScreen.m_UIScreen = lInstance.GetComponent<UIScreen>();
                    if (aScreen.m_UIScreen != null)
                    {
                        // Cameras stay off until the intro so the screen is not rendered before it
                        // animates in.
                        SetCameraEnabled(aScreen, false);
                        if (aScreen.m_ScreenInfos != null)
                        {
                            aScreen.m_UIScreen.InitInfos(aScreen.m_ScreenInfos);
                        }

                        // An explicit layer overrides the prefab default and is written back to
                        // m_DefaultLayer, which HideScreen(UIScreen), ContainsScreen(UIScreen) and
                        // UpdateScreenCameras use to find the record.
                        if (aScreen.m_Layer != null)
                        {
                            aScreen.m_UIScreen.m_DefaultLayer = aScreen.m_Layer;
                        }
                        else
                        {
                            aScreen.m_Layer = aScreen.m_UIScreen.m_DefaultLayer;
                        }

                        InsertScreen(aScreen);

                        if (aScreen.m_OnScreenLoaded != null)
                        {
                            aScreen.m_OnScreenLoaded(aScreen.m_UIScreen);
                        }

                        if (s_OnScreenLoaded != null)
                        {
                            s_OnScreenLoaded(aScreen.m_RData, aScreen.m_UIScreen);
                        }

                        // Hands the UIScreen out before the intro; ChangeScreen_Internal reads it
                        // through the typed coroutine's Value.
                        if (aYieldAfterScreenInit)
                        {
                            yield return aScreen.m_UIScreen;
                        }

                        // Without aPlayTransition the cameras stay off; the caller must enable
                        // them, as ChangeScreen_Internal does before StartIntro.
                        if (aPlayTransition)
                        {
                            SetCameraEnabled(aScreen, true);
                            yield return aScreen.m_UIScreen.StartIntro();

                            if (s_OnScreenAnimationInDone != null)
                            {
                                s_OnScreenAnimationInDone(aScreen.m_RData, aScreen.m_UIScreen);
                            }
                        }
                    }
                    else
                    {
                        BelmeZa.Logging.Debug.LogWarning("The screen " + aScreen.m_RData + " doesn't contains a UIScreen script but has been instantiated with the ScreenManager.", lInstance);
                    }
                }
            }
            else
            {
                BelmeZa.Logging.Debug.LogError("[ScreenManager.ShowScreen] The RData screen could not be loaded : " + aScreen.m_RData);
            }
            #endregion
            // Disposed on every path past the empty-RData check, including a missing target or a
            // prefab without UIScreen.
            aScreen.m_RData.Dispose();
        }

        #endregion

        #region Insertion

        /// <summary>
        /// Creates the layer's list on first use, then returns the index of the first entry with a
        /// strictly higher priority. Example: priorities 0, 0, 5 give index 2 for a new 0, 3 for a
        /// new 5 and 0 for a new -1, so equal priorities keep arrival order.
        /// </summary>
        private int GetInsertPosition(int aScreenPriority, Layer aLayer)
        {
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                m_CurrentScreens.Add(aLayer.m_LayerID, new List<ScreenInfos>());
            }  

            int lInsertPosition;
            for (lInsertPosition = 0; lInsertPosition < m_CurrentScreens[aLayer.m_LayerID].Count; lInsertPosition++)
            {
                if (m_CurrentScreens[aLayer.m_LayerID][lInsertPosition].m_Priority > aScreenPriority)
                {
                    break;
                }
            }

            return lInsertPosition;
        }

        /// <summary>
        /// Inserts the record by priority, parents manager-created screens under their layer root,
        /// propagates hiding, then refreshes depths and inputs and calls the subclass hook.
        /// </summary>
        private void InsertScreen(ScreenInfos aScreen)
        {
            int lInsertPosition = GetInsertPosition(aScreen.m_Priority, aScreen.m_Layer);
            
            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Insert(lInsertPosition, aScreen);
            if (aScreen.m_RData != null)
            {
                // Check if the current layer was created
                if (!m_LayerObjects.ContainsKey(aScreen.m_Layer.m_LayerID))
                {
                    // An id missing from the configuration still gets a root, named with the
                    // current root count and the id, but is absent from m_Layer, so the depth pass
                    // and the add-side input pass ignore it.
                    Logger.WarnFormat("InsertScreen - The layer {0} isn't created in the manager. Verify that this Layer is part of the initial configuration.", aScreen.m_Layer);
                    Transform lRootLayer = new GameObject(string.Format("{0} - {1}", m_LayerObjects.Count, aScreen.m_Layer.m_LayerID)).transform;
                    lRootLayer.ChangeParentExt(this.transform, true);
                    m_LayerObjects.Add(aScreen.m_Layer.m_LayerID, lRootLayer);
                }


                // AddCamera entries keep their own parent because this block needs an RData.
                aScreen.m_UIScreen.transform.ChangeParentExt(m_LayerObjects[aScreen.m_Layer.m_LayerID], true);
            }

            // If the screen directly above is hidden, some hide-other screen further up is
            // covering this slot, so the newcomer starts hidden too.
            if (lInsertPosition < m_CurrentScreens[aScreen.m_Layer.m_LayerID].Count - 1 && m_CurrentScreens[aScreen.m_Layer.m_LayerID][lInsertPosition + 1].m_IsHidden)
            {
                aScreen.m_IsHidden = true;
                SetCameraEnabled(aScreen, false);
            }

            // Hides lower screens from the nearest downward and stops at the first already hidden
            // one, since everything below it was hidden by an earlier hide-other. Example: with A
            // and B visible, adding C with hide-other hides B then A.
            if (aScreen.m_HideOther)
            {
                for (int lCurrentPosition = lInsertPosition - 1; lCurrentPosition >= 0; lCurrentPosition--)
                {
                    if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][lCurrentPosition].m_IsHidden)
                    {
                        break;
                    }
                    else
                    {
                        m_CurrentScreens[aScreen.m_Layer.m_LayerID][lCurrentPosition].m_IsHidden = true;
                        SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][lCurrentPosition], false);
                    }
                }
            }

            // Depths are reassigned across all layers because an insertion shifts every camera
            // above it.
            UpdateScreensDepth();

            // Runs after depths so the input pass sees the final list, where the new screen sits
            // at lInsertPosition.
            UpdateInputLayers_OnAddScreen(aScreen.m_Layer, aScreen, lInsertPosition);

            OnScreenFinishedLoading(aScreen);
        }

        /// <summary>
        /// Subclass hook called at the end of every insertion, including AddCamera entries; empty
        /// by default.
        /// </summary>
        protected virtual void OnScreenFinishedLoading(ScreenInfos aScreen)
        {

        }

        #endregion

        #region Hide

        /// <summary>
        /// Outros every screen on the layer concurrently, firing OnScreenAnimationOutBegin for
        /// each, and destroys them afterwards only when asked. The snapshot list keeps the destroy
        /// loop independent of removals from the live list.
        /// </summary>
        private IEnumerator HideScreenLayer_Internal(Layer aLayerToHide, bool aDestroyScreens)
        {
            List<ScreenInfos> lLayerInfos = new List<ScreenInfos>();
            List<Coroutine> lAnimations = new List<Coroutine>();
            if (m_CurrentScreens.ContainsKey(aLayerToHide.m_LayerID))
            {   
                foreach (ScreenInfos lScreenInfos in m_CurrentScreens[aLayerToHide.m_LayerID])
                {
                    if (s_OnScreenAnimationOutBegin != null)
                    {
                        s_OnScreenAnimationOutBegin(lScreenInfos.m_RData, lScreenInfos.m_UIScreen);
                    }
                    lLayerInfos.Add(lScreenInfos);
                    lAnimations.Add(lScreenInfos.m_UIScreen.StartOutro());
                }

                yield return MultiRoutine.StartCoroutines(this, lAnimations.ToArray());
            }

            if (aDestroyScreens)
            {
                foreach (ScreenInfos lScreenInfos in lLayerInfos)
                {     
                    DestroyScreen(lScreenInfos);
                }
            }
        }

        /// <summary>
        /// Starts an outro-and-destroy routine per screen and waits on them together; returns null
        /// if the layer never had a list. The loop only creates enumerators, so removals done later
        /// by DestroyScreen do not disturb it.
        /// </summary>
        public Coroutine HideScreenLayer(Layer aLayer)
        {
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                return null;
            }

            List<IEnumerator> lRoutines = new List<IEnumerator>(m_CurrentScreens[aLayer.m_LayerID].Count);
            foreach (ScreenInfos lScreenInfo in m_CurrentScreens[aLayer.m_LayerID])
            {
                lRoutines.Add(HideScreen_Internal(lScreenInfo, true));
            }

            return MultiRoutine.StartCoroutines(this, lRoutines.ToArray());
        }

        /// <summary>
        /// Searches every layer in dictionary order and hides and destroys the first record whose
        /// RData matches; logs an error and returns null when none does.
        /// </summary>
        public Coroutine HideScreen(RData aScreen)
        {
            foreach (var lLayerPair in m_CurrentScreens)
            {
                ScreenInfos lScreenInfo = lLayerPair.Value.Find(aS => aS.m_RData == aScreen);
                if (lScreenInfo != null)
                {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(lScreenInfo, true));
                }
            }

            BelmeZa.Logging.Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen + " is present in any existing layer.");
            return null;
        }

        /// <summary>
        /// Looks only on the screen's m_DefaultLayer, which ShowScreen_Internal keeps in sync for
        /// manager-created screens.
        /// </summary>
        public Coroutine HideScreen(UIScreen aScreen)
        {
            if (m_CurrentScreens.ContainsKey(aScreen.m_DefaultLayer.m_LayerID))
            {
                ScreenInfos lScreenInfo = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find(aS => aS.m_UIScreen == aScreen);
                if (lScreenInfo != null)
                {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(lScreenInfo, true));
                }
            }
            BelmeZa.Logging.Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen.name + " is present on the layer " + aScreen.m_DefaultLayer);
            return null;
        }

        /// <summary>
        /// Runs a hide then a show as one coroutine.
        /// </summary>
        public Coroutine HideAndShowScreen(UIScreen aHideSCreen, RData aShowScreen)
        {
            return StartCoroutine(HideAndShowScreen_Internal(aHideSCreen, aShowScreen));
        }

        public Coroutine HideAndShowScreen(RData aHideScreen, RData aShowScreen)
        {
            return StartCoroutine(HideAndShowScreen_Internal(aHideScreen, aShowScreen));
        }

        /// <summary>
        /// Starts loading the next screen before the hide so the load overlaps the outro. The show
        /// uses the default layer, the boxed value true as init payload and no mid-init yield, and
        /// is started without being awaited, so the returned coroutine ends once the hide is done.
        /// </summary>
        private IEnumerator HideAndShowScreen_Internal(UIScreen aHideScreen, RData aShowScreen)
        {
            aShowScreen.Load();
            yield return HideScreen(aHideScreen);
            ScreenInfos lScreen = new ScreenInfos(aShowScreen, null, null, 0, false, true, null);
            this.StartCoroutineAdvanced(ShowScreen_Internal(lScreen, true, false));
        }

        private IEnumerator HideAndShowScreen_Internal(RData aHideScreen, RData aShowScreen)
        {
            aShowScreen.Load();
            yield return HideScreen(aHideScreen);
            ScreenInfos lScreen = new ScreenInfos(aShowScreen, null, null, 0, false, true, null);
            this.StartCoroutineAdvanced(ShowScreen_Internal(lScreen, true, false));
        }

        /// <summary>
        /// Layer-scoped lookup; logs and returns null when the layer has no list or no matching
        /// record.
        /// </summary>
        public Coroutine HideScreen(RData aScreen, Layer aLayer)
        {
            if (m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                ScreenInfos lScreenInfo = m_CurrentScreens[aLayer.m_LayerID].Find(aS => aS.m_RData == aScreen);

                if (lScreenInfo != null)
                {
                    return this.StartCoroutineAdvanced(HideScreen_Internal(lScreenInfo, true));
                }
            }
            BelmeZa.Logging.Debug.LogError("[ScreenManager.HideScreen] No instance of " + aScreen + " is present on the layer " + aLayer);
            return null;
        }

        /// <summary>
        /// Fires OnScreenAnimationOutBegin, waits for the screen's outro, then destroys the record
        /// if requested.
        /// </summary>
        private IEnumerator HideScreen_Internal(ScreenInfos aScreen, bool aDestroyScreen)
        {
            if (s_OnScreenAnimationOutBegin != null)
            {
                s_OnScreenAnimationOutBegin(aScreen.m_RData, aScreen.m_UIScreen);
            }
            yield return aScreen.m_UIScreen.StartOutro();

            if (aDestroyScreen)
            {
                DestroyScreen(aScreen);
            }
        }
        
        /// <summary>
        /// Removes a record: re-shows screens its hide-other covered, hands inputs back, drops it
        /// from its layer list, destroys the GameObject for manager-created screens and fires
        /// OnScreenDestroyed.
        /// </summary>
        private void DestroyScreen(ScreenInfos aScreen)
        {
            aScreen.m_IsDestroying = true;
            // Only a visible hide-other screen is actually covering others; a hidden one leaves
            // the covered screens to the screen above it.
            if (aScreen.m_HideOther && !aScreen.m_IsHidden)
            {
                int lIndex = m_CurrentScreens[aScreen.m_Layer.m_LayerID].IndexOf(aScreen);
                lIndex--;
                // Walks down re-showing hidden screens and stops at the first re-shown one that
                // itself hides others, since it keeps covering those below. Example: A, B with
                // hide-other, C with hide-other: destroying C re-shows B and stops, so A stays
                // hidden by B.
                for (; lIndex >= 0; lIndex--)
                {
                    if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][lIndex].m_IsHidden)
                    {
                        m_CurrentScreens[aScreen.m_Layer.m_LayerID][lIndex].m_IsHidden = false;
                        SetCameraEnabled(m_CurrentScreens[aScreen.m_Layer.m_LayerID][lIndex], true);

                        if (m_CurrentScreens[aScreen.m_Layer.m_LayerID][lIndex].m_HideOther)
                        {
                            break;
                        }
                    }
                }
            }
            // Runs before removal because the input pass finds the screen's index in the
            // still-unchanged list.
            UpdateInputLayers_OnRemoveScreen(aScreen.m_Layer, aScreen);

            // Depths are not recomputed here; the remaining cameras keep their values until the
            // next insertion or UpdateScreenCameras.
            m_CurrentScreens[aScreen.m_Layer.m_LayerID].Remove(aScreen);
            if (aScreen.m_RData != null)
            {
                Destroy(aScreen.m_UIScreen.gameObject);
            }
            Logger.Debug(string.Format("DestroyScreen - Screen destroyed : {0}", aScreen.m_RData), aScreen.m_UIScreen);
            if (s_OnScreenDestroyed != null)
            {
                s_OnScreenDestroyed(aScreen.m_RData, aScreen.m_UIScreen);
            }
        }
        #endregion
        
        #region Previous

        /// <summary>
        /// Adds the level being left to history unless LoadPrevious is running. If a level with
        /// that name is already present, everything after it is dropped and nothing is added:
        /// history L1, S1, L2 registering L1 becomes L1.
        /// </summary>
        private void RegisterToPreviousLevel(RData aLevel)
        {
            if (m_IsInPreviousProcess)
            {
                return;
            }

            int lIndex = m_PreviousScreens.FindIndex(aS => aS is RData && ((RData)aS).name == aLevel.name);
            if (lIndex == -1)
            {
                m_PreviousScreens.Add(aLevel);
            }
            else if (lIndex != m_PreviousScreens.Count - 1)
            {
                m_PreviousScreens.RemoveRange(lIndex + 1, m_PreviousScreens.Count - (lIndex + 1));
            }
        }

        /// <summary>
        /// Same policy for the bottom screen of a layer, matched by RData; does nothing when the
        /// layer has no screens.
        /// </summary>
        private void RegisterToPreviousScreens(Layer aLayer)
        {
            if (m_IsInPreviousProcess || !(m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID] != null && m_CurrentScreens[aLayer.m_LayerID].Count > 0))
            {
                return;
            }

            ScreenInfos lScreenToRegister = m_CurrentScreens[aLayer.m_LayerID][0];   

            int lIndex = m_PreviousScreens.FindIndex(aS => aS is ScreenInfos && ((ScreenInfos)aS).m_RData == lScreenToRegister.m_RData);
            if (lIndex == -1)
            {
                m_PreviousScreens.Add(lScreenToRegister);
            }
            else if (lIndex != m_PreviousScreens.Count - 1)
            {
                m_PreviousScreens.RemoveRange(lIndex + 1, m_PreviousScreens.Count - (lIndex + 1));
            }
        }

        public Coroutine LoadPreviousWithoutTransition()
        {
            return LoadPreviousWithoutTransition(null, null);
        }

        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos)
        {
            return LoadPreviousWithoutTransition(aScreenInfos, null);
        }

        /// <summary>
        /// LoadPrevious requests hash a fixed prefix with the real time, then queue like any
        /// change.
        /// </summary>
        public Coroutine LoadPreviousWithoutTransition(object aScreenInfos, Action<UIScreen> aCallback)
        {
            int lHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenLoadingRoutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(lHash, aScreenInfos, aCallback, false));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenLoadingRoutine));
            return lScreenLoadingRoutine;
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition)
        {
            return LoadPreviousWithTransition(aTransition, null, null);
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos)
        {
            return LoadPreviousWithTransition(aTransition, aScreenInfos, null);
        }

        public Coroutine LoadPreviousWithTransition(RData aTransition, object aScreenInfos, Action<UIScreen> aCallback)
        {
            m_CurrentTransitionScreen = aTransition;
            int lHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenLoadingRoutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(lHash, aScreenInfos, aCallback, true));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenLoadingRoutine));
            return lScreenLoadingRoutine;
        }

        public Coroutine LoadPrevious()
        {
            return LoadPrevious(null, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos)
        {
            return LoadPrevious(aScreenInfos, null);
        }

        public Coroutine LoadPrevious(object aScreenInfos, Action<UIScreen> aCallback)
        {
            if (this.m_UseDefaultTransition)
            {
                this.m_CurrentTransitionScreen = this.m_DefaultTransitionScreen;
            }

            int lHash = ("LoadPrevious" + Time.realtimeSinceStartup).GetHashCode();
            Coroutine lScreenLoadingRoutine = this.StartCoroutineAdvanced(LoadPreviousScreenOrScene_Internal(lHash, aScreenInfos, aCallback, m_UseDefaultTransition));
            this.m_PendingTransitions.Enqueue(new PendingRoutines(lHash, lScreenLoadingRoutine));
            return lScreenLoadingRoutine;
        }

        /// <summary>
        /// Waits for its queue turn inline, pops the last history entry and replays it as a nested
        /// change with hash 0, then clears both flags itself because nested calls leave
        /// m_IsInTransition set. Example: after changing from A to B history holds A, and this
        /// shows A again.
        /// </summary>
        private IEnumerator LoadPreviousScreenOrScene_Internal(int aHash, object aScreenInfos, Action<UIScreen> aCallback, bool aUseTransition)
        {
            while (true)
            {
                if (!m_IsInTransition &&
                       m_PendingTransitions.Count > 0 &&
                       m_PendingTransitions.Peek().m_RoutineId == aHash)
                {
                    PendingRoutines lPendingInfos = m_PendingTransitions.Dequeue();
                    this.TransitionRoutine = lPendingInfos.m_Routine;
                    m_IsInTransition = true;
                    break;
                }

                if (m_IsInTransition)
                {
                    yield return TransitionRoutine;
                }
                else
                {
                    yield return null;
                }
            }

            // Set before the nested change so both register methods return early while it runs.
            m_IsInPreviousProcess = true;

            if (m_PreviousScreens.Count > 0)
            {
                if (m_PreviousScreens[m_PreviousScreens.Count - 1] is ScreenInfos)
                {
                    m_IsInPreviousProcess = true;
                    ScreenInfos lScreenInfos = m_PreviousScreens[m_PreviousScreens.Count - 1] as ScreenInfos;
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);

                    if (lScreenInfos != null)
                    {
                        // Only the RData of the stored record is reused; the new call's arguments
                        // and callback apply, and the screen returns on the main layer with
                        // priority 0.
                        yield return this.StartCoroutineAdvanced(ChangeScreen_Internal(0, lScreenInfos.m_RData, aScreenInfos, aCallback, aUseTransition, false, false));
                    }
                }
                else if (m_PreviousScreens[m_PreviousScreens.Count - 1] is RData)
                {
                    m_IsInPreviousProcess = true;
                    RData lScreenInfos = m_PreviousScreens[m_PreviousScreens.Count - 1] as RData;
                    m_PreviousScreens.RemoveAt(m_PreviousScreens.Count - 1);
                    // A level entry is replayed as a level change, which then marks the manager as
                    // being in a level.
                    yield return this.StartCoroutineAdvanced(ChangeLevel_Internal(0, lScreenInfos, aUseTransition));
                }
            }
            else
            {
                // With empty history the pipeline is still released by the lines below.
                BelmeZa.Logging.Debug.LogError("ScreenManager.LoadPreviousScreen - No Previous screen or scene to load");
            }

            m_IsInPreviousProcess = false;
            m_IsInTransition = false;
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #region Restore
        /// <summary>
        /// Reassigns depths on every layer and re-applies the screen's stored input flag through
        /// ChangeScreenInput. The screen's m_DefaultLayer must already have a list, otherwise the
        /// dictionary indexer throws; an unknown screen just returns.
        /// </summary>
        public void UpdateScreenCameras(UIScreen aScreen)
        {
            ScreenInfos lScreenInfos = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find(screen => screen.m_UIScreen == aScreen);
            if (lScreenInfos == null)
            {
                return;
            }

            UpdateScreensDepth();

            ChangeScreenInput(lScreenInfos, lScreenInfos.m_ReceiveInputs);
        }

        #endregion

        #region Accessibility

        /// <summary>
        /// Looks on the screen's m_DefaultLayer only.
        /// </summary>
        public bool ContainsScreen(UIScreen aScreen)
        {
            return m_CurrentScreens.ContainsKey(aScreen.m_DefaultLayer.m_LayerID) && m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Exists(screen => screen.m_UIScreen == aScreen);
        }

        public bool ContainsScreen(RData aScreen, Layer aLayer)
        {
            return m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID].Exists(screen => screen.m_RData == aScreen);
        }

        /// <summary>
        /// Scans every layer; true on the first record with that RData.
        /// </summary>
        public bool ContainsScreen(RData aScreen)
        {
            foreach (KeyValuePair<int, List<ScreenInfos>> pair in m_CurrentScreens)
            {
                if (pair.Value.Exists(screen => screen.m_RData == aScreen))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// False both when the layer was never used and when its list is empty.
        /// </summary>
        public bool IsLayerActive(Layer aLayer)
        {
            return m_CurrentScreens.ContainsKey(aLayer.m_LayerID) && m_CurrentScreens[aLayer.m_LayerID].Count != 0;
        }

        /// <summary>
        /// First match across layers in dictionary order.
        /// </summary>
        public UIScreen GetScreen(RData aScreen)
        {
            foreach (KeyValuePair<int, List<ScreenInfos>> pair in m_CurrentScreens)
            {
                ScreenInfos res = pair.Value.Find(aS => aS.m_RData == aScreen);
                if (res != null)
                {
                    return res.m_UIScreen;
                }
            }
            return null;
        }

        public UIScreen GetScreen(RData aScreen, Layer aLayer)
        {
            if (!m_CurrentScreens.ContainsKey(aLayer.m_LayerID))
            {
                return null;
            }

            ScreenInfos lScreen = m_CurrentScreens[aLayer.m_LayerID].Find(aS => aS.m_RData == aScreen);
            if (lScreen == null)
            {
                return null;
            }

            return lScreen.m_UIScreen;
        }

        #endregion

        #region Depth

        /// <summary>
        /// Walks layers in configuration order and screens in priority order, giving each camera
        /// the next depth. Example: base 10, a first-layer screen with two cameras and a
        /// second-layer screen with one give depths 10, 11 and 12. Manager-created screens are
        /// moved to ((d+1)*300, (d+1)*300, 0), where d is the depth before their first camera, so d
        /// 10 gives 3300 and d 12 gives 3900.
        /// </summary>
        private void UpdateScreensDepth()
        {
            int lDepth = m_BaseCameraDepth;

            foreach (LayerInfos layer in m_Layer)
            {
                if (m_CurrentScreens.ContainsKey(layer.LayerId))
                {
                    foreach (ScreenInfos lScreenInfos in m_CurrentScreens[layer.LayerId])
                    {
                        // Cheat Around the camera not rendering if another camera has rendered to the render area
                        // We just put the ui far to the infinity and beyond !
                        if (lScreenInfos.m_RData != null)
                        {
                            lScreenInfos.m_UIScreen.transform.position = new Vector3((lDepth + 1) * 300, (lDepth + 1) * 300, 0);
                        }

                        // A screen with no cameras logs an error and consumes no depth.
                        if (lScreenInfos.m_UIScreen.m_ScreenCameras.Count == 0)
                        {
                            Logger.Error(string.Format("The screen {0} doesn't have a camera in its camera list.", lScreenInfos.m_RData), lScreenInfos.m_UIScreen);
                        }

                        foreach (Camera lCamera in lScreenInfos.m_UIScreen.m_ScreenCameras)
                        {
                            lCamera.depth = (lDepth++);
                        }
                    }
                }
            }
        }

        #endregion

        #region Inputs Layers

        /// <summary>
        /// Sets input flags when a screen arrives. If a non-empty blocking layer sits above, the
        /// new screen gets no input. Otherwise a blocking layer's first screen strips input from
        /// lower layers, top screen first, one screen per layer when that layer is
        /// input-on-top-only, stopping after the first blocking lower layer with screens; on an
        /// input-on-top-only layer a new top screen takes input from the one below.
        /// </summary>
        private void UpdateInputLayers_OnAddScreen(Layer aLayer, ScreenInfos aScreen, int aInsertPosition)
        {

            // Also the guard for a project with no layers.
            if (m_Layer.Count == 0)
            {
                BelmeZa.Logging.Debug.LogWarning(string.Format("{0}::UpdateInputLayers_OnAddScreen() - No Layer defined in this project.", typeof(ScreenManager).Name));
                return;
            }

            bool lIsOnTopLayer = true;

            int lLayerIndex = m_Layer.FindIndex(aL => aL.LayerId == aLayer.m_LayerID);
            if (lLayerIndex == -1)
            {
                BelmeZa.Logging.Debug.LogWarning(string.Format("{0}::UpdateInputLayers_OnAddScreen() - Layer with ID {1} wasn't found", typeof(ScreenManager).Name, aLayer.m_LayerID));
                return;
            }

            for (int lTopLayerIndex = lLayerIndex + 1; lTopLayerIndex < m_Layer.Count; lTopLayerIndex++)
            {
                if (m_Layer[lTopLayerIndex].m_BlockInputs && m_CurrentScreens.ContainsKey(m_Layer[lTopLayerIndex].LayerId) && m_CurrentScreens[m_Layer[lTopLayerIndex].LayerId].Count > 0)
                {
                    lIsOnTopLayer = false;
                    break;
                }
            }

            if (lIsOnTopLayer)
            {
                // A count of at most one means this is the layer's first screen: one when called
                // from InsertScreen, which has already inserted it, zero for the early call from
                // ShowScreen_Internal.
                if (m_Layer[lLayerIndex].m_BlockInputs && m_CurrentScreens[aLayer.m_LayerID].Count <= 1)
                {
                    // Example: layers Main then Popup with blocking; Main holds S1; the first
                    // screen on Popup strips S1's input and then receives input itself.
                    for (int lBottomLayerIndex = lLayerIndex - 1; lBottomLayerIndex >= 0; lBottomLayerIndex--)
                    {
                        if (m_CurrentScreens.ContainsKey(m_Layer[lBottomLayerIndex].LayerId) && m_CurrentScreens[m_Layer[lBottomLayerIndex].LayerId].Count > 0)
                        {
                            for (int lScreenIndex = m_CurrentScreens[m_Layer[lBottomLayerIndex].LayerId].Count - 1; lScreenIndex >= 0; lScreenIndex--)
                            {
                                ChangeScreenInput(m_CurrentScreens[m_Layer[lBottomLayerIndex].LayerId][lScreenIndex], false);
                                if (m_Layer[lBottomLayerIndex].m_InputOnTopOnly)
                                {
                                    break;
                                }
                            }

                            if (m_Layer[lBottomLayerIndex].m_BlockInputs)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (m_Layer[lLayerIndex].m_InputOnTopOnly && m_CurrentScreens[aLayer.m_LayerID].Count > 1 && m_CurrentScreens[aLayer.m_LayerID].Count - 1 == aInsertPosition)
                {
                    // Only the new top of the layer takes input from its predecessor; this cannot
                    // match the early call, where the screen is not yet in the list.
                    ChangeScreenInput(m_CurrentScreens[aLayer.m_LayerID][aInsertPosition - 1], false);
                }

                // The early call from ShowScreen_Internal has no UIScreen yet and is skipped here.
                if (aScreen.m_UIScreen)
                {
                    ChangeScreenInput(aScreen, true);
                }
            }
            else if (aScreen.m_UIScreen)
            {
                ChangeScreenInput(aScreen, false);
            }
        }

        /// <summary>
        /// Sets input flags when a screen leaves; a screen that had no input changes nothing. On an
        /// input-on-top-only layer losing its top screen, the screen beneath regains input; when
        /// the last screen of a blocking layer goes, lower layers regain input top-down, one screen
        /// per input-on-top-only layer, until a blocking layer with screens has been handled.
        /// </summary>
        private void UpdateInputLayers_OnRemoveScreen(Layer aLayer, ScreenInfos aScreen)
        {
            if (!aScreen.m_ReceiveInputs)
            {
                return;
            }

            int lLayerIndex = m_Layer.FindIndex(aL => aL.LayerId == aLayer.m_LayerID);
            // The count includes the leaving screen, because DestroyScreen calls this before
            // removing it.
            if (m_CurrentScreens[aLayer.m_LayerID].Count > 1 && m_Layer[lLayerIndex].m_InputOnTopOnly)
            {
                int lCurrentScreenIndex = m_CurrentScreens[aLayer.m_LayerID].FindIndex(aS => aS == aScreen);
                if (lCurrentScreenIndex == m_CurrentScreens[aLayer.m_LayerID].Count - 1)
                {
                    ChangeScreenInput(m_CurrentScreens[aLayer.m_LayerID][lCurrentScreenIndex - 1], true);
                }
            }
            else if (m_CurrentScreens[aLayer.m_LayerID].Count == 1 && m_Layer[lLayerIndex].m_BlockInputs)
            {
                for (int lTopLayerIndex = lLayerIndex - 1; lTopLayerIndex >= 0; lTopLayerIndex--)
                {
                    if (m_CurrentScreens.ContainsKey(m_Layer[lTopLayerIndex].LayerId))
                    {
                        for (int lScreenIndex = m_CurrentScreens[m_Layer[lTopLayerIndex].LayerId].Count - 1; lScreenIndex >= 0; lScreenIndex--)
                        {
                            ChangeScreenInput(m_CurrentScreens[m_Layer[lTopLayerIndex].LayerId][lScreenIndex], true);
                            if (m_Layer[lTopLayerIndex].m_InputOnTopOnly)
                            {
                                break;
                            }
                        }
                    }

                    if (m_Layer[lTopLayerIndex].m_BlockInputs && m_CurrentScreens.ContainsKey(m_Layer[lTopLayerIndex].LayerId) && m_CurrentScreens[m_Layer[lTopLayerIndex].LayerId] != null && m_CurrentScreens[m_Layer[lTopLayerIndex].LayerId].Count > 0)
                    {
                        break;
                    }
                }
            }

            ChangeScreenInput(aScreen, false);
        }
        
        /// <summary>
        /// Virtual sink for every input change made in this class; the base only stores the flag,
        /// and an override sees each change.
        /// </summary>
        protected virtual void ChangeScreenInput(ScreenInfos aScreen, bool aAllowInput)
        {
            aScreen.m_ReceiveInputs = aAllowInput;
        }

        /// <summary>
        /// Re-applies the stored flag through ChangeScreenInput; the m_DefaultLayer list must
        /// exist, as in UpdateScreenCameras.
        /// </summary>
        public void RestoreScreenCamerasInputs(UIScreen aScreen)
        {
            ScreenInfos lScreenInfos = m_CurrentScreens[aScreen.m_DefaultLayer.m_LayerID].Find(screen => screen.m_UIScreen == aScreen);
            if (lScreenInfos != null)
            {
                ChangeScreenInput(lScreenInfos, lScreenInfos.m_ReceiveInputs);
            }
        }
        #endregion

        /// <summary>
        /// Hidden screens stay dark regardless of aEnabled; null camera entries are warned about
        /// and skipped.
        /// </summary>
        private static void SetCameraEnabled(ScreenInfos aScreen, bool aEnabled)
        {
            foreach (Camera lCamera in aScreen.m_UIScreen.m_ScreenCameras)
            {
                if (lCamera != null)
                {
                    lCamera.enabled = aEnabled && !aScreen.m_IsHidden;
                }
                else
                {
                    Logger.Warn("There is a null camera on this UIScreen Object : " + aScreen.m_UIScreen, aScreen.m_UIScreen);
                }
            }
        }

        [NonSerialized] private static InternalLogWrapper s_Logger;
        /// <summary>
        /// Created on first use and cached in the static field.
        /// </summary>
        private static InternalLogWrapper Logger
        {
            get { return s_Logger ?? (s_Logger = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(ScreenManager), ""))); }
        }
    }
}
