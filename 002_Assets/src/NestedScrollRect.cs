/*
 * Decides once per drag, from the first delta, whether the drag belongs to this ScrollRect or to
 * the nearest ScrollRect above it: a mostly horizontal drag goes to the parent when this list
 * cannot scroll horizontally, a mostly vertical one when it cannot scroll vertically. While
 * routed, the begin, drag and end events are passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 嵌套的滑动列表：与本列表方向不同的拖动交给外层的 ScrollRect
/// </summary>
public class NestedScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private ScrollRect parentScroll;
    private bool routeToParent;

    void Start()
    {
        if (transform.parent != null)
            parentScroll = transform.parent.GetComponentInParent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        bool horizontalDrag = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
        routeToParent = parentScroll != null && scroll != null && (horizontalDrag ? !scroll.horizontal : !scroll.vertical);
        if (routeToParent)
            parentScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (routeToParent)
            parentScroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent)
            parentScroll.OnEndDrag(eventData);
        routeToParent = false;
    }
}
