// Stand-in for UnityEngine.EventSystems: the pointer interfaces and the dispatch that Unity's
// EventSystem does for a tap or a drag on an object (the host names the object).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, while Unity's BaseEventData keeps it
        /// and reaches the current input module and selected object through it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null) currentSystem = FindObjectOfType<EventSystem>();
                return currentSystem;
            }
            set { currentSystem = value; }
        }
        public GameObject currentSelectedGameObject { get; private set; }
        void OnEnable() { if (currentSystem == null) currentSystem = this; }
        void OnDisable() { if (currentSystem == this) currentSystem = null; }
        /// <summary>
        /// This stub only stores the new selection, while Unity's SetSelectedGameObject also sends
        /// OnDeselect to the old object and OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // The results are left in the order the raycasters add them; Unity's RaycastAll sorts
            // them afterwards, so the first entry is the object in front.
            raycastResults.Clear();
            foreach (UI.GraphicRaycaster r in FindObjectsOfType<UI.GraphicRaycaster>()) r.Raycast(eventData, raycastResults);
        }
        // The selected object gets OnUpdateSelected every frame, as the input module sends it.
        void Update()
        {
            if (currentSelectedGameObject != null) ExecuteEvents.Execute(currentSelectedGameObject, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
        }
    }

    public class BaseRaycaster : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
    public class BaseInputModule : UIBehaviour { }
    public class TouchInputModule : BaseInputModule { }

    public static class ExecuteEvents
    {
        static GameObject lastClicked;
        static float lastClickTime = -10;
        static int clickCount;

        static IEnumerable<T> Handlers<T>(GameObject go) where T : class
        {
            return go.components.OfType<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                if (t.gameObject.components.OfType<T>().Any(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        public static bool Execute<T>(GameObject target, BaseEventData data, Action<T, BaseEventData> functor) where T : class, IEventSystemHandler
        {
            bool any = false;
            foreach (T h in Handlers<T>(target))
            {
                any = true;
                try { functor(h, data); } catch (Exception e) { Runtime.Report(e); }
            }
            return any;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData data, Action<T, BaseEventData> functor) where T : class, IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            if (target != null) Execute(target, data, functor);
            return target;
        }
        public static readonly Action<IPointerClickHandler, BaseEventData> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly Action<IPointerDownHandler, BaseEventData> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly Action<IPointerUpHandler, BaseEventData> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly Action<IBeginDragHandler, BaseEventData> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly Action<IDragHandler, BaseEventData> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly Action<IEndDragHandler, BaseEventData> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
        public static readonly Action<IInitializePotentialDragHandler, BaseEventData> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag((PointerEventData)d);
        public static readonly Action<IUpdateSelectedHandler, BaseEventData> updateSelectedHandler = (h, d) => h.OnUpdateSelected(d);

        static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        // A tap as Unity's EventSystem handles it: down, up, then click on the object that takes it.
        internal static bool Tap(GameObject target)
        {
            float now = Time.unscaledTime;
            clickCount = lastClicked == target && now - lastClickTime < 0.3f ? clickCount + 1 : 1;
            var ev = new PointerEventData(EventSystem.current) { position = ScreenPoint(target), pressPosition = ScreenPoint(target), clickCount = clickCount, clickTime = now, eligibleForClick = true };
            ev.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            ev.pointerPressRaycast = ev.pointerCurrentRaycast;
            ev.rawPointerPress = target;
            // a press drops the selection; a Selectable pressed selects itself
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
            GameObject down = ExecuteHierarchy(target, ev, pointerDownHandler);
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(target);
            ev.pointerPress = down ?? clickHandler;
            // Pointer-up goes up the hierarchy from the tapped object here, while Unity's input
            // modules send it straight to the object stored as pointerPress.
            ExecuteHierarchy(target, ev, pointerUpHandler);
            // Click goes to the click handler even when another object took pointer-down, while
            // Unity's input modules send click only when pointerPress is that same click handler
            // and the event is still eligible for click.
            if (clickHandler != null) Execute(clickHandler, ev, pointerClickHandler);
            lastClicked = target; lastClickTime = now;
            return (object)down != null || (object)clickHandler != null;   // the tap may destroy them
        }

        internal static bool Drag(GameObject target, Vector2 delta, int steps)
        {
            Vector2 start = ScreenPoint(target);
            var ev = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, dragging = true };
            ev.pointerCurrentRaycast = new RaycastResult { gameObject = target };
            ExecuteHierarchy(target, ev, pointerDownHandler);
            GameObject handler = GetEventHandler<IDragHandler>(target);
            if (handler == null) return false;
            ev.pointerDrag = handler;
            ev.delta = delta / steps;
            Execute(handler, ev, initializePotentialDrag);
            Execute(handler, ev, beginDragHandler);
            for (int i = 0; i < steps; i++)
            {
                ev.delta = delta / steps;
                ev.position += ev.delta;
                Execute(handler, ev, dragHandler);
            }
            Execute(handler, ev, endDragHandler);
            ExecuteHierarchy(target, ev, pointerUpHandler);
            return true;
        }
    }
}
