// Stand-in for the Unity engine (UnityEngine): not the engine's code; written from what the game's scripts call.
// The UI event system: behaviours' virtual messages, event data and handler interfaces. Nothing raycasts: a test sends events by calling the handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_Selected;

        public static EventSystem current { get { return s_Systems.Count > 0 ? s_Systems[0] : null; } }
        public GameObject currentSelectedGameObject { get { return m_Selected; } }
        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A nested call made while a selection is under way returns silently here; Unity's
            // EventSystem also logs an error before returning.
            if (alreadySelecting || selected == m_Selected) return;
            alreadySelecting = true;
            // Every component on the object that implements the handler is called here, enabled or
            // not, both for deselect and for select; Unity's ExecuteEvents skips behaviours that
            // are not active and enabled.
            if (m_Selected != null) foreach (IDeselectHandler h in m_Selected.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
            m_Selected = selected;
            if (m_Selected != null) foreach (ISelectHandler h in m_Selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
            alreadySelecting = false;
        }

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is ignored: this stub keeps no reference to it, unlike Unity's
        /// BaseEventData, which stores it and exposes the selected object and input module through
        /// it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>A pointer event, filled in by whoever sends it (a test); nothing raycasts.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public List<GameObject> hovered = new List<GameObject>();
        public RaycastResult pointerCurrentRaycast { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
}
