// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// The UI components as data holders: what is set reads back, selectables follow pointer events, nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Material s_DefaultUI;
        /// <summary>
        /// s_WhiteTexture is assigned nowhere in these stubs, so mainTexture falls back to null,
        /// where Unity's Graphic gives Texture2D.whiteTexture.
        /// </summary>
        protected static Texture2D s_WhiteTexture;
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        private bool m_VertsDirty, m_MaterialDirty;

        public virtual Color color { get { return m_Color; } set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : (s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")))); }
            set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } }
        }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// Does nothing here, while Unity registers the graphic for a layout rebuild so layout
        /// groups and fitters recalculate.
        /// </summary>
        public virtual void SetLayoutDirty() { }
        /// <summary>
        /// Only sets a flag. Unlike Unity, nothing registers the graphic for the next canvas
        /// update, so the mesh is built only when Canvas.ForceUpdateCanvases or Rebuild is called.
        /// </summary>
        public virtual void SetVerticesDirty() { m_VertsDirty = true; }
        public virtual void SetMaterialDirty() { m_MaterialDirty = true; }

        /// <summary>Builds the mesh (OnPopulateMesh) into the CanvasRenderer, as the canvas does before drawing.</summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) UpdateGeometry();
            if (m_MaterialDirty) UpdateMaterial();
        }
        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            var mesh = new Mesh();
            vh.FillMesh(mesh);
            canvasRenderer.SetMesh(mesh);
            m_VertsDirty = false;
        }
        protected virtual void UpdateMaterial()
        {
            canvasRenderer.SetMaterial(material, 0);
            canvasRenderer.SetTexture(mainTexture);
            m_MaterialDirty = false;
        }
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            AddQuad(vh, GetPixelAdjustedRect(), new Rect(0f, 0f, 1f, 1f));
        }
        protected void AddQuad(VertexHelper vh, Rect r, Rect uv)
        {
            Color32 c = color;
            int start = vh.currentVertCount;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.xMax, uv.yMin));
            vh.AddTriangle(start, start + 1, start + 2);
            vh.AddTriangle(start + 2, start + 3, start);
        }
        public Rect GetPixelAdjustedRect() { return rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f); }
        public virtual void SetNativeSize() { }

        /// <summary>No tween: the CanvasRenderer takes the target colour at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(new Color(useRGB ? targetColor.r : current.r, useRGB ? targetColor.g : current.g, useRGB ? targetColor.b : current.b, useAlpha ? targetColor.a : current.a));
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false); }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private float m_FillAmount = 1f;

        protected Image() { }
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } } }
        public float fillAmount { get { return m_FillAmount; } set { float v = Mathf.Clamp01(value); if (m_FillAmount != v) { m_FillAmount = v; SetVerticesDirty(); } } }
        /// <summary>
        /// The divisor is fixed at 100 here, while Unity divides by the parent canvas's
        /// referencePixelsPerUnit, which defaults to 100. For example, a sprite at 200 pixels per
        /// unit gives 2, so a 64-pixel-wide sprite has preferredWidth 32.
        /// </summary>
        public float pixelsPerUnit { get { return overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f; } }
        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite != null) return overrideSprite.texture;
                return m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : s_WhiteTexture;
            }
        }
        public float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width / pixelsPerUnit : 0f; } }
        public float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height / pixelsPerUnit : 0f; } }
        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            SetAllDirty();
        }

        /// <summary>One quad over the rect with the sprite's UVs (no slicing, tiling or filling).</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Sprite s = overrideSprite;
            if (s == null || s.texture == null) { base.OnPopulateMesh(vh); return; }
            vh.Clear();
            Rect tr = s.rect;
            float w = s.texture.width, h = s.texture.height;
            AddQuad(vh, GetPixelAdjustedRect(), new Rect(tr.x / w, tr.y / h, tr.width / w, tr.height / h));
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        protected RawImage() { }
        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture { get { return m_Texture != null ? m_Texture : s_WhiteTexture; } }
        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
        protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); AddQuad(vh, GetPixelAdjustedRect(), m_UVRect); }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;

        protected Text() { }
        public virtual string text { get { return m_Text; } set { value = value ?? string.Empty; if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); } } }
        public Font font { get { return m_Font; } set { if (m_Font != value) { m_Font = value; SetAllDirty(); } } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public override Texture mainTexture { get { return m_Font != null && m_Font.material != null ? m_Font.material.mainTexture : s_WhiteTexture; } }
        /// <summary>
        /// Builds no vertices, so a Text always has an empty mesh, unlike Unity, which builds a
        /// quad for each visible character.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
    }

    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor, m_HighlightedColor, m_PressedColor, m_DisabledColor;
        [SerializeField] private float m_ColorMultiplier, m_FadeDuration;
        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
        public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
        public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
        public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
        public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
        public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color(1f, 1f, 1f, 1f),
                    m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
                    m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
                    m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f,
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] private Sprite m_HighlightedSprite, m_PressedSprite, m_DisabledSprite;
        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
    }

    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField] private string m_NormalTrigger = "Normal", m_HighlightedTrigger = "Highlighted", m_PressedTrigger = "Pressed", m_DisabledTrigger = "Disabled";
        public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
        public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
        public string pressedTrigger { get { return m_PressedTrigger; } set { m_PressedTrigger = value; } }
        public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
    }

    /// <summary>Tracks pointer and selection as the engine does; a state change tints the target graphic's CanvasRenderer, swaps its sprite or sets an Animator trigger.</summary>
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Disabled = 3 }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        private SelectionState m_CurrentSelectionState;
        private bool isPointerInside, isPointerDown, hasSelection;

        protected Selectable() { }
        public Transition transition { get { return m_Transition; } set { if (m_Transition != value) { m_Transition = value; OnSetProperty(); } } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { if (m_TargetGraphic != value) { m_TargetGraphic = value; OnSetProperty(); } } }
        public Image image { get { return m_TargetGraphic as Image; } }
        public Animator animator { get { return GetComponent<Animator>(); } }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
                if (value) UpdateSelectionState(null);
                OnSetProperty();
            }
        }
        protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }

        /// <summary>Interactable unless a parent CanvasGroup forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Every enabled CanvasGroup up to the root counts here, whereas Unity stops climbing
            // at a group whose ignoreParentGroups is set.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                }
            return true;
        }

        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable()
        {
            base.OnEnable();
            m_CurrentSelectionState = hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
            InternalEvaluateAndTransitionToSelectionState(true);
        }
        protected override void OnDisable() { InstantClearState(); base.OnDisable(); }
        private void OnSetProperty() { InternalEvaluateAndTransitionToSelectionState(false); }

        protected virtual void InstantClearState()
        {
            isPointerInside = isPointerDown = hasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(Color.white, true); break;
                case Transition.SpriteSwap: DoSpriteSwap(null); break;
                case Transition.Animation: TriggerAnimation(m_AnimationTriggers.normalTrigger); break;
            }
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            Color tint; Sprite sprite; string trigger;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; trigger = m_AnimationTriggers.highlightedTrigger; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; trigger = m_AnimationTriggers.pressedTrigger; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; trigger = m_AnimationTriggers.disabledTrigger; break;
                default: tint = m_Colors.normalColor; sprite = null; trigger = m_AnimationTriggers.normalTrigger; break;
            }
            if (!gameObject.activeInHierarchy) return;
            float k = m_Colors.colorMultiplier;
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(new Color(tint.r * k, tint.g * k, tint.b * k, tint.a * k), instant); break;
                case Transition.SpriteSwap: DoSpriteSwap(sprite); break;
                case Transition.Animation: TriggerAnimation(trigger); break;
            }
        }
        private void StartColorTween(Color target, bool instant) { if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true); }
        private void DoSpriteSwap(Sprite s) { if (image != null) image.overrideSprite = s; }
        private void TriggerAnimation(string trigger)
        {
            Animator a = animator;
            if (a == null || !a.isActiveAndEnabled || a.runtimeAnimatorController == null || string.IsNullOrEmpty(trigger)) return;
            a.ResetTrigger(m_AnimationTriggers.normalTrigger);
            a.ResetTrigger(m_AnimationTriggers.pressedTrigger);
            a.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
            a.ResetTrigger(m_AnimationTriggers.disabledTrigger);
            a.SetTrigger(trigger);
        }

        protected bool IsHighlighted(BaseEventData eventData) { return IsActive() && !IsPressed() && (hasSelection || isPointerInside); }
        protected bool IsPressed() { return IsActive() && isPointerInside && isPointerDown; }
        protected void UpdateSelectionState(BaseEventData eventData)
        {
            m_CurrentSelectionState = IsPressed() ? SelectionState.Pressed : IsHighlighted(eventData) ? SelectionState.Highlighted : SelectionState.Normal;
        }
        private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
        {
            if (!IsActive()) return;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState(false);
        }
        private void InternalEvaluateAndTransitionToSelectionState(bool instant)
        {
            SelectionState state = m_CurrentSelectionState;
            if (IsActive() && !IsInteractable()) state = SelectionState.Disabled;
            DoStateTransition(state, instant);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; EvaluateAndTransitionToSelectionState(eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; EvaluateAndTransitionToSelectionState(eventData); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(eventData); }
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    /// <summary>
    /// Only a left click presses. Unity's Button also handles the submit event through
    /// ISubmitHandler, which this stub does not implement.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        protected Button() { }
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        private void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
    }

    /// <summary>
    /// As with Button here, there is no submit handling and no ToggleGroup, both of which Unity's
    /// Toggle has.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] private bool m_IsOn;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        protected Toggle() { }
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                PlayEffect();
                onValueChanged.Invoke(m_IsOn);
            }
        }
        private void PlayEffect() { if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true); }
        protected override void OnEnable() { base.OnEnable(); PlayEffect(); }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>Value kept within 0..maxValue; the handle and fill are not moved.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider() { }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get { return m_Value; } set { Set(value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] private float m_Value;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();
        protected Scrollbar() { }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }
        /// <summary>
        /// Stored as given, unlike Unity, which clamps size to the range 0..1.
        /// </summary>
        public float size { get; set; } = 0.2f;
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public float value
        {
            get { return m_Value; }
            set { float v = Mathf.Clamp01(value); if (m_Value == v) return; m_Value = v; m_OnValueChanged.Invoke(v); }
        }
    }

    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum ScrollbarVisibility { Permanent = 0, AutoHide = 1, AutoHideAndExpandViewport = 2 }
        protected ScrollRect() { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        protected InputField() { }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>Setting the text also shows it in the text component, as typing does.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    [DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        protected Mask() { }
    }

    public class CanvasScaler : UIBehaviour
    {
        protected CanvasScaler() { }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public static UIVertex simpleVert = new UIVertex { normal = new Vector3(0f, 0f, -1f), tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255) };
    }

    /// <summary>The vertices and triangles a graphic builds; FillMesh copies them into a Mesh.</summary>
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();
        public VertexHelper() { }
        public int currentVertCount { get { return m_Verts.Count; } }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { AddVert(new UIVertex { position = position, color = color, uv0 = uv0, normal = UIVertex.simpleVert.normal, tangent = UIVertex.simpleVert.tangent }); }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        /// <summary>
        /// Only positions, colours, first UVs and triangles are copied. The normals, tangents and
        /// uv1 held by each vertex are dropped, unlike Unity's FillMesh, which copies them.
        /// </summary>
        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = m_Verts.ConvertAll(v => v.position).ToArray();
            mesh.colors32 = m_Verts.ConvertAll(v => v.color).ToArray();
            mesh.uv = m_Verts.ConvertAll(v => v.uv0).ToArray();
            mesh.triangles = m_Indices.ToArray();
        }
        public void Dispose() { Clear(); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>The listeners added in code (no persistent ones); Invoke calls those present when it starts.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_Calls = new List<Delegate>();
        public void RemoveAllListeners() { m_Calls.Clear(); }
        internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        /// <summary>
        /// Removes only the last matching entry, so a listener added twice still fires once.
        /// Unity's RemoveListener removes every entry with that target and method.
        /// </summary>
        internal void Remove(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
        internal Delegate[] Snapshot() { return m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2); }
    }
}
