/*
 * An image that takes its selection visuals from another selectable component. InitLinkObject
 * binds to an ISpriteSelectableOverride found on Link, or else on the parent, and subscribes
 * UpdateStateSprite to its StateUpdated event. Each reported state is then shown as a color tint,
 * a sprite swap or an animation trigger, depending on m_Transition. For sprite swaps, the
 * highlighted, pressed and disabled sprites are looked up by name in the atlas data and loaded
 * through a SpriteDataController created on first use. That controller calls back into Refresh and
 * RefreshSpriteState. Awake binds once, and Update retries while Link is set but nothing is bound.
 */
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public abstract class AbstractLinkImageIgloo <T> : AbstractImageIgloo <T>, ISpriteSwapOverride
        where T : class, IAtlasIgloo
    {
        #region STATIC MEMBERS

        /// <summary>
        /// Enumerated directly at the end of every Refresh, so it must return a list (possibly
        /// empty) rather than null.
        /// </summary>
        public abstract System.Collections.Generic.List<IImageOverride> ChildrenImages { get; }
        [SerializeField] protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] protected AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] protected SpriteState m_SpriteState;
        /// <summary>
        /// ColorTint by default, so on each state change only the ColorBlock tint is applied until
        /// another mode is chosen.
        /// </summary>
        [SerializeField] protected UGUITransitionState m_Transition = UGUITransitionState.ColorTint;

        /// <summary>
        /// Bound by InitLinkObject. It stays null when neither Link nor the parent carries an
        /// ISpriteSelectableOverride, and getters then fall back to Normal.
        /// </summary>
        protected ISpriteSelectableOverride m_Selectable;
        /// <summary>
        /// Null until GetSpriteController first runs. ReleaseControllers disposes it and clears it
        /// outside the editor.
        /// </summary>
        protected SpriteDataController m_SpriteStateController = null;
    
        /// <summary>
        /// Sprite names looked up in the atlas by UpdateSelectionStateSprite. Assigning them stores
        /// the name only; it takes effect on the next Refresh.
        /// </summary>
        public string m_HighlightSpriteName;
        public string m_PressedSpriteName;
        public string m_DisabledSpriteName;

        /// <summary>
        /// Static, so one logger is shared by all instances of each constructed generic type. It is
        /// created by the first Awake.
        /// </summary>
        private static InternalLogWrapper m_Logger;
        #endregion
        
        #region PROPERTIES

        public string HighlightSpriteName
        {
            get
            {
                return m_HighlightSpriteName;
            }
            set
            {
                m_HighlightSpriteName = value;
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
                m_PressedSpriteName = value;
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
                m_DisabledSpriteName = value;
            }
        }

        public UGUITransitionState transition
        {
            get { return this.m_Transition; }
            set
            {
                // Assigning the same mode does nothing; a new mode is applied at once, without
                // fading, to the linked selectable's current state.
                if (this.m_Transition == value)
                    return;
                this.m_Transition = value;

                this.DoStateTransition((UGUISelectionState)this.LinkSelectionState, true);
            }
        }

        public SpriteState spriteState
        {
            get { return this.m_SpriteState; }
            set { this.m_SpriteState = value; }
        }

        public AnimationTriggers animationTriggers
        {
            get { return this.m_AnimationTriggers; }
            set { this.m_AnimationTriggers = value; }
        }

        public ColorBlock colors
        {
            get { return this.m_Colors; }
            set { this.m_Colors = value; }
        }

        private int LinkSelectionState
        {
            get
            {
                // Falls back to Normal when nothing is bound, so an unlinked image shows its
                // normal tint and no override sprite.
                if (m_Selectable.IsNotNullExt())
                    return m_Selectable.CurrentSelectionState;

                return (int)UGUISelectionState.Normal;
            }
        }

        /// <summary>
        /// Object must have a script of type ISpriteSelectableOverride attached
        /// </summary>
        public GameObject Link
        {
            get
            {
                return m_Link;
            }

            // Reassigning the same object is ignored; otherwise SetLink rebinds and refreshes.
            set
            {
                if (m_Link == value)
                    return;

                SetLink(value);
            }
        }

        [SerializeField] private GameObject m_Link = null;
        #endregion
        
        #region OVERRIDES
        protected override void Awake()
        {
            // Base setup runs before binding, so the base image state exists before the first
            // state callback can arrive.
            base.Awake();

            if (m_Logger == null)
                m_Logger = global::Debug.GetInternalLogger(typeof(AbstractLinkImageIgloo<T>));

            InitLinkObject();
        }

        private void Update()
        {
            // Rebinds each frame while Link is set and no selectable is bound, so a selectable
            // that appears on the link later is picked up. A destroyed Link counts as false here.
            if (m_Link && m_Selectable.IsNullExt())
                InitLinkObject();
        }
        #endregion

        #region PRIVATE METHODS
        private void SetLink(GameObject aLinkObject)
        {
            m_Link = aLinkObject;

            // The image is redrawn only when binding found a selectable.
            if (InitLinkObject())
                Refresh();
        }

        /// <summary>
        /// The link object wins; the parent is only searched when the link has no
        /// ISpriteSelectableOverride. The handler is removed from the previous selectable before
        /// subscribing to the one found.
        /// </summary>
        protected bool InitLinkObject()
        {
            // Unsubscribing first keeps the handler from staying registered on an old selectable,
            // and from being added twice when the same one is found again.
            if (m_Selectable.IsNotNullExt())
                m_Selectable.StateUpdated -= UpdateStateSprite;

            // When Link is unset this step is skipped, so an already bound selectable is kept and
            // subscribed again.
            if (m_Link)
                m_Selectable = m_Link.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;

            // Looked up on the parent only when Link is missing or has no matching component.
            if (m_Selectable.IsNullExt())
                m_Selectable = transform.parent.GetComponent(typeof(ISpriteSelectableOverride)) as ISpriteSelectableOverride;

            if (m_Selectable.IsNotNullExt())
                m_Selectable.StateUpdated += UpdateStateSprite;

            return (m_Selectable != null);
        }

        public override void Refresh()
        {
            // The base image refresh is skipped only when a sprite-swap mode is active and the
            // linked state is not Normal.
            if (m_Selectable.IsNullExt() || m_Selectable.CurrentSelectionState == (int)UGUISelectionState.Normal ||
                !HasSpriteSwap())
            {
                base.Refresh();
            }

            // In sprite-swap modes the state sprites are rebuilt, and RefreshSpriteState applies
            // the current state afterwards. Otherwise the current state is applied immediately.
            if (HasSpriteSwap())
            {
                UpdateSelectionStateSprite();
            }
            else
            {
                UpdateStateSprite(LinkSelectionState, true);
            }

            // Children are refreshed last, after this image's own state is set.
            RefreshImages();
        }

        private void RefreshImages()
        {
            foreach (var image in ChildrenImages)
            {
                image.Refresh();
            }
        }

        private bool HasSpriteSwap()
        {
            return transition == UGUITransitionState.SpriteSwap || transition == UGUITransitionState.SpriteSwapAndColor;
        }

        #region Sprite selectable methods
        protected override void ReleaseControllers()
        {
            base.ReleaseControllers();

            // In the editor the controller is kept, and only released in player builds.
            if (!Application.isEditor && m_SpriteStateController.IsNotNullExt())
            {
                m_SpriteStateController.Release();
                m_SpriteStateController = null;
            }
        }

        protected void UpdateSelectionStateSprite()
        {
            // Does nothing until both atlas data and the atlas texture are available.
            if (AtlasData.IsNullExt() || !Texture)
                return;

            SpriteStateData stateData = new SpriteStateData
            {
                HighlightedSpriteData = AtlasData.FindSpriteData(m_HighlightSpriteName),
                PressedSpriteData = AtlasData.FindSpriteData(m_PressedSpriteName),
                DisabledSpriteData = AtlasData.FindSpriteData(m_DisabledSpriteName),
            };

            // The atlas pixel units are scaled by the current resolution ratio, for example 100
            // units at ratio 1.5 give 150.
            GetSpriteController().LoadSpriteState(stateData, Texture, AtlasData.m_PixelUnits * ResolutionManager.CurrentResolutionRefRatio, false, false);
        }

        private SpriteDataController GetSpriteController()
        {
            if (m_SpriteStateController.IsNullExt())
                m_SpriteStateController = new SpriteDataController(Refresh, RefreshSpriteState);

            return m_SpriteStateController;
        }

        private void RefreshSpriteState(SpriteState aSpriteState)
        {
            // Guards against callbacks that arrive after the component has been destroyed.
            if (IsDestroyed())
                return;

            spriteState = aSpriteState;

            // Re-applies the linked state instantly, so the newly stored sprites show without a
            // fade.
            UpdateStateSprite(LinkSelectionState, true);
        }

        private void UpdateStateSprite(int aState, bool aInstant)
        {
            // Handler for StateUpdated: the int state is cast straight to UGUISelectionState.
            DoStateTransition((UGUISelectionState)aState, aInstant);
        }
        #region Mimic of ISelectableOverride
        protected virtual void DoStateTransition(UGUISelectionState aState, bool aInstant)
        {
            Color tintColor;
            Sprite transitionSprite;
            string triggerName;

            // Normal has no transition sprite, so a sprite swap clears overrideSprite and the base
            // sprite shows again.
            switch (aState)
            {
                case UGUISelectionState.Normal:
                    {
                        tintColor = this.colors.normalColor;
                        transitionSprite = null;
                        triggerName = this.m_AnimationTriggers.normalTrigger;
                        break;
                    }
                case UGUISelectionState.Highlighted:
                    {
                        tintColor = this.colors.highlightedColor;
                        transitionSprite = this.spriteState.highlightedSprite;
                        triggerName = this.m_AnimationTriggers.highlightedTrigger;
                        break;
                    }
                case UGUISelectionState.Pressed:
                    {
                        tintColor = this.colors.pressedColor;
                        transitionSprite = this.spriteState.pressedSprite;
                        triggerName = this.m_AnimationTriggers.pressedTrigger;
                        break;
                    }
                case UGUISelectionState.Disabled:
                    {
                        tintColor = this.colors.disabledColor;
                        transitionSprite = this.spriteState.disabledSprite;
                        triggerName = this.m_AnimationTriggers.disabledTrigger;
                        break;
                    }
                // Any other state value gives black, no sprite and an empty trigger.
                // TriggerAnimation ignores the empty trigger.
                default:
                    {
                        tintColor = Color.black;
                        transitionSprite = null;
                        triggerName = string.Empty;
                        break;
                    }
            }

            // None, or any mode not listed, changes nothing.
            switch (this.m_Transition)
            {
                case UGUITransitionState.ColorTint:
                    this.StartColorTween(tintColor * this.colors.colorMultiplier, aInstant);
                    break;
                case UGUITransitionState.SpriteSwap:
                    // Plain sprite swap tints white times the multiplier, for example multiplier 1
                    // gives untinted white, so the swapped sprite shows in its own colors.
                    this.StartColorTween(Color.white * this.colors.colorMultiplier, aInstant);
                    this.DoSpriteSwap(transitionSprite);
                    break;
                case UGUITransitionState.Animation:
                    TriggerAnimation(triggerName);
                    break;
                case UGUITransitionState.SpriteSwapAndColor:
                    this.StartColorTween(tintColor * this.colors.colorMultiplier, aInstant);
                    this.DoSpriteSwap(transitionSprite);
                    break;
            }
        }

        private void DoSpriteSwap(Sprite aSprite)
        {
            overrideSprite = aSprite;
        }

        private void StartColorTween(Color aTargetColor, bool aInstant)
        {
            // An instant change uses a 0 second fade; otherwise the ColorBlock fadeDuration is
            // used. The two trailing arguments are Graphic's ignoreTimeScale and useAlpha.
            CrossFadeColor(aTargetColor, aInstant ? 0f : colors.fadeDuration, true, true);
        }

        private void TriggerAnimation(string aTriggername)
        {
            Animator animator = GetComponent<Animator>();
            // Returns without effect when the name is empty, or there is no active Animator with a
            // controller.
            if (string.IsNullOrEmpty(aTriggername) || !animator || !animator.isActiveAndEnabled || !animator.runtimeAnimatorController)
                return;

            // Clears all four state triggers before setting the new one, so only the latest
            // trigger stays pending.
            animator.ResetTrigger(m_AnimationTriggers.normalTrigger);
            animator.ResetTrigger(m_AnimationTriggers.pressedTrigger);
            animator.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
            animator.ResetTrigger(m_AnimationTriggers.disabledTrigger);
            animator.SetTrigger(aTriggername);
        }
        #endregion
        #endregion
        #endregion
    }
}
