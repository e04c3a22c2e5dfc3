/*
 * A Scrollbar that reports its selection state to other components. Each state transition, enable,
 * disable and Refresh raises StateUpdated with the state as an int and a flag for an instant
 * change. The state is Disabled whenever the scrollbar is not interactable. It also loads an atlas
 * texture through a SpriteDataController created on first use. From sprite names it builds the
 * highlighted, pressed and disabled sprites and writes them into Selectable.spriteState through
 * RefreshSpriteState. UGUITransitionState and Selectable.Transition are converted by integer
 * value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    public abstract class AbstractScrollbarIgloo <T> : Scrollbar, ISelectable, ISpriteSelectableOverride, ISpriteSwapOverride
        where T : UnityEngine.Object, IAtlasIgloo
    {
        #region VARIABLES

        public abstract List<IImageOverride> ChildrenImages { get; }
        /// <summary>
        /// Changing any of these names rebuilds the state sprites immediately, provided the atlas
        /// texture is loaded.
        /// </summary>
        public string m_HighlightSpriteName;
        public string m_PressedSpriteName;
        public string m_DisabledSpriteName;
        /// <summary>
        /// Created on first use by GetSpriteController. AtlasData and Texture read from it and are
        /// null while it is absent.
        /// </summary>
        private SpriteDataController m_SpriteController;

        private static InternalLogWrapper m_Logger;
        #endregion
        #region PROPERTIES
        public abstract T Atlas { get; protected set; }
        public new UGUITransitionState transition
        {
            get
            {
                // Fasade for Selectable.transition as it is handled as internal variable
                object result = System.Enum.Parse(typeof(UGUITransitionState), ((int)base.transition).ToString());
                if (result.IsNotNullExt())
                    return (UGUITransitionState)result;
                else
                    return UGUITransitionState.None;
            }
            set
            {
                // Same-mode assignments are ignored. Selectable's own DoStateTransition is called
                // directly, so this change does not raise StateUpdated.
                if (base.transition == (Transition)value)
                    return;
                base.transition = (Transition)value;

                base.DoStateTransition(currentSelectionState, true);
            }
        }

        public IAtlasIgloo GetAtlas
        {
            get
            {
                return Atlas;
            }
        }

        public string HighlightSpriteName
        {
            get
            {
                return m_HighlightSpriteName;
            }
            set
            {
                if (m_HighlightSpriteName != value)
                {
                    m_HighlightSpriteName = value;
                    UpdateSelectionStateSprite();
                }
            }
        }

        public string PressedSpriteName
        {
            get
            {
                return m_PressedSpriteName;
            }
            set
            {
                if (m_PressedSpriteName != value)
                {
                    m_PressedSpriteName = value;
                    UpdateSelectionStateSprite();
                }
            }
        }

        public string DisabledSpriteName
        {
            get
            {
                return m_DisabledSpriteName;
            }
            set
            {
                if (m_DisabledSpriteName != value)
                {
                    m_DisabledSpriteName = value;
                    UpdateSelectionStateSprite();
                }
            }
        }

        public int CurrentSelectionState
        {
            get
            {
                // IsInteractable also takes canvas groups into account, so a disabled group
                // reports Disabled even while interactable is true.
                if (!this.IsInteractable())
                {
                    return (int)UGUISelectionState.Disabled;
                }
                return (int)currentSelectionState;
            }
        }

        /// <summary>
        /// UI State could have changed
        /// </summary>
        public event System.Action<int, bool> StateUpdated
        {
            add
            {
                m_StateUpdated += value;
            }
            remove
            {
                m_StateUpdated -= value;
            }
        }
        /// <summary>
        /// Raised by the lifecycle methods, by Refresh and by DoStateTransition. ClearStateUpdate
        /// removes all its listeners.
        /// </summary>
        protected AllalorEvent<int, bool> m_StateUpdated;
        #endregion
        #region PRIVATE_AND_PROTECTED PROPERTIES
        /// <summary>
        /// Local AtlasData is currently based of SpriteStateController's AtlasData
        /// </summary>
        protected AtlasData AtlasData
        {
            get
            {
                if (m_SpriteController.IsNotNullExt())
                    return m_SpriteController.AtlasData;

                return null;
            }
        }

        /// <summary>
        /// Local Sprite Texture is currently based of SpriteStateController's Sprite Texture
        /// </summary>
        protected Texture2D Texture
        {
            get
            {
                if (m_SpriteController.IsNotNullExt())
                    return m_SpriteController.Texture;

                return null;
            }
        }
        #endregion
        #region MONO METHODS
        protected override void Awake()
        {
            base.Awake();

            if (m_Logger == null)
                m_Logger = global::Debug.GetInternalLogger(typeof(AbstractScrollbarIgloo<T>));
        }

        /// <summary>
        /// Igloo uses OnEnable for object creation as Awake is not safe in its behaviour
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            // The atlas texture is loaded before listeners are told the current state.
            OnAtlasChanged();

            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void Start()
        {
            base.Start();

            // Only in edit mode outside play mode is an instant update raised, so linked images
            // show the state without a fade.
            if (Application.isEditor && !Application.isPlaying)
                m_StateUpdated.Invoke(CurrentSelectionState, true);
        }
        #endregion
        #region PUBLIC METHODS
        void ISpriteSelectableOverride.ClearStateUpdate()
        {
            m_StateUpdated.Clear();
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // The explicit cast throws InvalidCastException for an atlas that is not a T, instead
            // of producing null. Reassigning the current atlas does nothing.
            if (((T)aAtlas) == Atlas)
                return;

            Atlas = (T)aAtlas;

            OnAtlasChanged();
        }

        private void OnAtlasChanged()
        {
            // A null atlas releases the texture of an existing controller without creating one;
            // otherwise the texture is loaded.
            if (Atlas == null)
            {
                if (m_SpriteController.IsNotNullExt())
                    m_SpriteController.ReleaseAtlasTexture();
                return;
            }

            LoadAtlasTexture();
        }

        public void Refresh()
        {
            // Listeners are notified first. Sprites are rebuilt only once a texture is loaded.
            m_StateUpdated.Invoke(CurrentSelectionState, true);

            if (!Texture)
                return;

            UpdateSelectionStateSprite();
        }
        #endregion
        #region PRIVATE METHODS
        protected override void OnDestroy()
        {
            // Coroutines are stopped and controllers released before the base teardown.
            StopAllCoroutines();

            ReleaseControllers();

            base.OnDestroy();
        }

        /// <summary>
        /// Destroy Controllers here
        /// </summary>
        protected virtual void ReleaseControllers()
        {
            // Kept in the editor; in player builds the controller is released and cleared.
            // Subclasses can override this to release more controllers.
            if (!Application.isEditor && m_SpriteController.IsNotNullExt())
            {
                m_SpriteController.Release();
                m_SpriteController = null;
            }
        }
        #endregion

        #region Sprite selectable methods
        protected void UpdateSelectionStateSprite()
        {
            // Skips until the atlas data and texture exist. The pixel units are scaled by the
            // resolution ratio, for example 100 at 2.0 gives 200.
            if (AtlasData.IsNullExt() || !Texture)
                return;

            SpriteStateData stateData = new SpriteStateData
            {
                HighlightedSpriteData = AtlasData.FindSpriteData(m_HighlightSpriteName),
                PressedSpriteData = AtlasData.FindSpriteData(m_PressedSpriteName),
                DisabledSpriteData = AtlasData.FindSpriteData(m_DisabledSpriteName),
            };

            GetSpriteController().LoadSpriteState(stateData, Texture, AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, false, false);
        }

        private SpriteDataController GetSpriteController()
        {
            if (m_SpriteController.IsNullExt())
                m_SpriteController = new SpriteDataController(Refresh, RefreshSpriteState);

            return m_SpriteController;
        }

        protected void LoadAtlasTexture()
        {
            // The controller logs the cause itself; this adds only a summary error.
            if (!GetSpriteController().LoadTexture(Atlas))
            {
                m_Logger.ErrorFormat("Unable to load atlas texture, see previous error logs.");
            }
        }

        private void RefreshSpriteState(SpriteState aSpriteState)
        {
            if (IsDestroyed())
                return;

            // Stores the loaded sprites in Selectable's spriteState. Destroyed objects are
            // skipped.
            spriteState = aSpriteState;
        }

        #region Mimic of ISelectableOverride
        override public void OnPointerUp(PointerEventData aEventData)
        {
            base.OnPointerUp(aEventData);

            // Deselects on release, so the scrollbar does not stay in the selected state after a
            // drag or click.
            this.OnDeselect(aEventData);
        }

        override protected void DoStateTransition(SelectionState aState, bool aInstant)
        {
            // The base visuals are applied first; listeners then receive the reported state, which
            // may be Disabled.
            base.DoStateTransition(aState, aInstant);

            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }
        #region Properties
        bool ISpriteSelectableOverride.interactable
        {
            // These explicit interface members forward to the Selectable base members.
            get
            {
                return base.interactable;
            }
        }

        UnityEngine.UI.SpriteState ISpriteSwapOverride.spriteState
        {
            get
            {
                return base.spriteState;
            }
            set
            {
                base.spriteState = value;
            }
        }

        UnityEngine.UI.AnimationTriggers ISpriteSwapOverride.animationTriggers
        {
            get
            {
                return base.animationTriggers;
            }
            set
            {
                base.animationTriggers = value;
            }
        }

        UnityEngine.UI.ColorBlock ISelectable.colors
        {
            get
            {
                return colors;
            }
        }

        UnityEngine.GameObject ISelectable.gameObject
        {
            get
            {
                return base.gameObject;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
