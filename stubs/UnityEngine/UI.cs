// Stand-in for UnityEngine.UI: graphics keep their state (text, sprite, texture, colour);
// Button, Toggle, InputField and ScrollRect react to the host's taps, typing and drags.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1;
        /// <summary>
        /// Does nothing here; Unity brings every canvas's layout and geometry up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
        // a root canvas is as big as the screen
        void Awake() { var r = transform as RectTransform; if (r != null && transform.parent == null) { r.anchorMin = r.anchorMax = Vector2.zero; r.sizeDelta = new Vector2(Screen.width, Screen.height); } }
    }
    public class RectOffset
    {
        public int left, right;
        public RectOffset() { }
    }
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // The camera is ignored and the screen point is treated as world units. When a camera
            // is given, Unity projects the point through it first.
            return rect.rect.Contains((Vector2)rect.InverseTransformPoint(screenPoint));
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color col = Color.white;
        public virtual Color color { get { return col; } set { col = value; } }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public virtual void SetNativeSize() { }
    }
    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public float lineSpacing { get; set; } = 1;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool interactableValue = true;
        public bool interactable { get { return interactableValue; } set { interactableValue = value; } }
        public virtual bool IsInteractable()
        {
            return interactableValue;
        }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerDown(PointerEventData e) { if (IsInteractable()) Select(); }
        public virtual void OnPointerUp(PointerEventData e) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData e)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        bool isOnValue;
        public bool isOn { get { return isOnValue; } set { Set(value, true); } }
        void Set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            isOnValue = value;
            // Unity fades the checkmark graphic in or out. Here turning on activates the graphic's
            // GameObject, and turning off leaves it as it was, because false OR activeSelf keeps
            // its current state.
            if (graphic != null) graphic.gameObject.SetActive(value || graphic.gameObject.activeSelf);
            if (notify) onValueChanged.Invoke(isOnValue);
        }
        public virtual void OnPointerClick(PointerEventData e)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string value = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public Text textComponent { get; set; }
        public int characterLimit { get; set; }
        public bool isFocused { get; private set; }
        public string text
        {
            get { return value; }
            set { SetText(value, true); }
        }
        void SetText(string v, bool notify)
        {
            v = v ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == value) return;
            value = v;
            if (textComponent != null) textComponent.text = v;
            if (notify) onValueChanged.Invoke(v);
        }
        public virtual void OnPointerClick(PointerEventData e) { if (IsActive() && IsInteractable()) isFocused = true; }
        // What the host's typing does: the text changes as typed, then editing ends.
        internal void Type(string typed)
        {
            isFocused = true;
            SetText(typed, true);
            isFocused = false;
            onEndEdit.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float v;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return v; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) value = Mathf.Round(value);
                if (value == v) return; v = value; onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        RectTransform View { get { return viewport ?? (RectTransform)transform; } }
        float Range(int axis) { return content == null ? 0 : Math.Max(0, content.rect.size[axis] - View.rect.size[axis]); }
        // Vertical 1 is the top, 0 the bottom, as in Unity.
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public float horizontalNormalizedPosition
        {
            get { float r = Range(0); return r <= 0 ? 0 : Mathf.Clamp01(-content.anchoredPosition.x / r); }
            set { if (content == null) return; Vector2 p = content.anchoredPosition; p.x = -value * Range(0); Move(p); }
        }
        public float verticalNormalizedPosition
        {
            get { float r = Range(1); return r <= 0 ? 1 : Mathf.Clamp01(1 - content.anchoredPosition.y / r); }
            set { if (content == null) return; Vector2 p = content.anchoredPosition; p.y = (1 - value) * Range(1); Move(p); }
        }
        void Move(Vector2 p)
        {
            if (content.anchoredPosition == p) return;
            content.anchoredPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnInitializePotentialDrag(PointerEventData e) { velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData e) { }
        /// <summary>
        /// The content moves by the pointer delta, clamped to the scroll range. Unity's default
        /// elastic movement can pass the edge and spring back, and its inertia keeps the content
        /// moving after release; neither happens here.
        /// </summary>
        public virtual void OnDrag(PointerEventData e)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x = Mathf.Clamp(p.x + e.delta.x, -Range(0), 0);
            if (vertical) p.y = Mathf.Clamp(p.y + e.delta.y, 0, Range(1));
            Move(p);
        }
        public virtual void OnEndDrag(PointerEventData e) { }
        /// <summary>
        /// Wheel scrolling does nothing here; Unity moves the content by the scroll delta.
        /// </summary>
        public virtual void OnScroll(PointerEventData e) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        // The active children side by side (each child's own width), with the spacing and the padding.
        public float preferredWidth
        {
            get
            {
                float w = padding.left + padding.right;
                int n = 0;
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform c = transform.GetChild(i);
                    if (!c.gameObject.activeSelf) continue;
                    RectTransform rt = c as RectTransform;
                    w += rt != null ? rt.sizeDelta.x : 0;
                    n++;
                }
                return w + spacing * Math.Max(n - 1, 0);
            }
        }
    }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here; Unity recalculates the layout under the given root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
    /// <summary>
    /// Has no effect here; Unity's CanvasScaler sets the canvas's scale factor from the screen
    /// size.
    /// </summary>
    public class CanvasScaler : UIBehaviour
    {
    }
    public class GraphicRaycaster : BaseRaycaster
    {
        // The canvas's raycast-target graphics whose rectangle holds the position (world units are pixels).
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            // Results keep the order GetComponentsInChildren gives, with no depth sort. Unity
            // sorts them so the top-most graphic comes first.
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
                if (g.raycastTarget && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, screenPosition = eventData.position });
        }
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default }
}
