/*
 * A uGUI Toggle whose highlighted, pressed and disabled sprites come from named entries in an
 * atlas. Enabling it or calling SetAtlas loads the atlas texture through a SpriteDataController
 * that is created on first use. UpdateSelectionStateSprite then looks up the three names and hands
 * them to that controller. The controller is given Refresh and RefreshSpriteState, and
 * RefreshSpriteState writes Selectable.spriteState. Each state transition, enable, disable and
 * Refresh also raises StateUpdated with the current state as an int and a flag for an instant
 * change. Subclasses supply the atlas storage and the list of child images.
 */
using BelmeZa.Extension.Dotnet;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract class AbstractToggleIgloo<T> : Toggle, ISelectable, ISpriteSelectableOverride, ISpriteSwapOverride where T : UnityEngine.Object, IAtlasIgloo
    {
        /// <summary>
        /// Made by the first Awake and shared by all toggles with the same T.
        /// </summary>
        private static InternalLogWrapper m_Logger;

        /// <summary>
        /// Each of these names is looked up in the atlas data; an empty name gives no sprite data
        /// for that state.
        /// </summary>
        public string m_HighlightSpriteName;
        public string m_PressedSpriteName;
        public string m_DisabledSpriteName;

        private SpriteDataController m_SpriteController;
        /// <summary>
        /// Raised with the current state and an instant flag; subscribers attach through the
        /// StateUpdated event.
        /// </summary>
        protected AllalorEvent<int, bool> m_StateUpdated;

        public abstract T Atlas
        {
            get;
            protected set;
        }

        public abstract List<IImageOverride> ChildrenImages
        {
            get;
        }

        protected AbstractToggleIgloo()
        {
        }
        #region ISpriteSelectable

        /// <summary>
        /// AtlasData and Texture read through the controller and are null until GetSpriteController
        /// has created it.
        /// </summary>
        protected AtlasData AtlasData
        {
            get
            {
                return m_SpriteController.IsNotNullExt() ? m_SpriteController.AtlasData : null;
            }
        }

        protected Texture2D Texture
        {
            get
            {
                return m_SpriteController.IsNotNullExt() ? m_SpriteController.Texture : null;
            }
        }

        void ISpriteSelectableOverride.ClearStateUpdate()
        {
            m_StateUpdated.Clear();
        }

        public UGUITransitionState transition
        {
            get
            {
                // Converts by enum name, so UGUITransitionState needs a member named like each
                // Selectable.Transition value; Enum.Parse throws rather than returning null when a
                // name is missing.
                object aValue = System.Enum.Parse(typeof(UGUITransitionState), base.transition.ToString());
                return aValue.IsNotNullExt() ? (UGUITransitionState)aValue : UGUITransitionState.None;
            }
            set
            {
                // The setter converts by number, not by name, so both enums must also share
                // numeric values; an unchanged value returns without redrawing.
                if ((int)base.transition == (int)value)
                    return;
                base.transition = (Selectable.Transition)value;
                // The current state is reapplied at once, so the new transition shows without
                // waiting for input.
                DoStateTransition(currentSelectionState, true);
            }
        }
        #endregion

        public IAtlasIgloo GetAtlas
        {
            get
            {
                return Atlas;
            }
        }

        public void SetAtlas(IAtlasIgloo aAtlas)
        {
            // The cast throws if aAtlas is not a T; null passes and releases the atlas texture.
            if ((T)aAtlas == Atlas) {
                return;
            }
            Atlas = (T)aAtlas;
            OnAtlasChanged();
        }

        public string HighlightSpriteName
        {
            get
            {
                return m_HighlightSpriteName;
            }
            set
            {
                // Each of the three name setters rebuilds all three state sprites, and only when
                // the name actually changes.
                if (m_HighlightSpriteName != value) {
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
                if (m_PressedSpriteName != value) {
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
                if (m_DisabledSpriteName != value) {
                    m_DisabledSpriteName = value;
                    UpdateSelectionStateSprite();
                }
            }
        }

        public int CurrentSelectionState
        {
            get
            {
                // A toggle that is not interactable reports Disabled, whatever state Selectable
                // itself holds.
                if (!this.IsInteractable()) {
                    return (int)SelectionState.Disabled;
                }
                return (int)currentSelectionState;
            }
        }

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

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();
            if (m_Logger == null) {
                m_Logger = Debug.GetInternalLogger(typeof(AbstractToggleIgloo<T>));
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The texture is requested before the state is published, and the state goes out as a
            // non-instant change.
            OnAtlasChanged();
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The state is also published on disable, as a non-instant change.
            m_StateUpdated.Invoke(CurrentSelectionState, false);
        }

        protected override void Start()
        {
            base.Start();
            // Start sends an instant update only in the editor outside play mode.
            if (Application.isEditor && !Application.isPlaying) {
                m_StateUpdated.Invoke(CurrentSelectionState, true);
            }
        }
        #endregion


        #region Textures
        private void OnAtlasChanged()
        {
            // With no atlas the texture is released, and spriteState keeps whatever it held.
            if (Atlas.IsNullExt()) {
                if (m_SpriteController.IsNotNullExt()) {
                    m_SpriteController.ReleaseAtlasTexture();
                }
                return;
            }
            LoadAtlasTexture();
        }

        protected void LoadAtlasTexture()
        {
            if (!GetSpriteController().LoadTexture(Atlas)) {
                m_Logger.ErrorFormat("Unable to load atlas texture, see previous error logs.");
            }
        }
        #endregion

        #region Sprites
        public void Refresh()
        {
            // The state is published instantly even when no texture is loaded yet.
            m_StateUpdated.Invoke(CurrentSelectionState, true);
            // The if covers only the return, so UpdateSelectionStateSprite runs whenever a texture
            // is present.
            if (!Texture)
                return; UpdateSelectionStateSprite();
        }

        protected void UpdateSelectionStateSprite()
        {
            // Both atlas data and a loaded texture are needed; otherwise the state sprites stay as
            // they are.
            if (this.AtlasData.IsNullExt() || !Texture) {
                return;
            }
            var aStateData = new SpriteStateData() {
                HighlightedSpriteData = this.AtlasData.FindSpriteData(m_HighlightSpriteName),
                PressedSpriteData = this.AtlasData.FindSpriteData(m_PressedSpriteName),
                DisabledSpriteData = this.AtlasData.FindSpriteData(m_DisabledSpriteName)
            };

            // Flip flags are always false for toggles.
            bool aHFlip = false;
            bool aVFlip = false;
            GetSpriteController().LoadSpriteState(aStateData, Texture, this.AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, aHFlip, aVFlip);
        }

        private void RefreshSpriteState(SpriteState aSpriteState)
        {
            // A destroyed toggle keeps its current spriteState.
            if (IsDestroyed()) {
                return;
            }

            spriteState = aSpriteState;
        }
        #endregion

        #region Controllers
        protected override void OnDestroy()
        {
            StopAllCoroutines();

            ReleaseControllers();

            base.OnDestroy();
        }

        protected virtual void ReleaseControllers()
        {
            // In the editor the controller is kept; elsewhere it is released and dropped, so
            // GetSpriteController would build a new one.
            if (!Application.isEditor && m_SpriteController.IsNotNullExt()) {
                m_SpriteController.Release();
                m_SpriteController = null;
            }
        }

        private SpriteDataController GetSpriteController()
        {
            if (m_SpriteController.IsNullExt()) {
                m_SpriteController = new SpriteDataController(Refresh, RefreshSpriteState);
            }
            return m_SpriteController;
        }
        #endregion

        #region Input
        public override void OnPointerUp(PointerEventData aEventData)
        {
            base.OnPointerUp(aEventData);
            // Deselecting right after release means selection no longer shapes the toggle's visual
            // state after a click.
            OnDeselect(aEventData);
        }

        protected override void DoStateTransition(SelectionState aState, bool aInstant)
        {
            base.DoStateTransition(aState, aInstant);
            // Every transition, whether it comes from input or from the transition setter, reaches
            // StateUpdated after the base class has applied it.
            m_StateUpdated.Invoke(CurrentSelectionState, aInstant);
        }
        #endregion

        #region ISelectable
        /// <summary>
        /// These explicit interface members forward to the Selectable properties of the same names.
        /// </summary>
        bool ISpriteSelectableOverride.interactable {get {return base.interactable;}}

        SpriteState ISpriteSwapOverride.spriteState { get { return spriteState; } set { spriteState = value; } }
        AnimationTriggers ISpriteSwapOverride.animationTriggers { get { return animationTriggers; } set { animationTriggers = value; } }

        ColorBlock ISelectable.colors
        {
            get
            {
                return colors;
            }
        }

        GameObject ISelectable.gameObject
        {
            get
            {
                return gameObject;
            }
        }
        #endregion
    }
}
