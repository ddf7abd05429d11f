/*
 * Treats each child of the ScrollRect content as a page spread evenly over
 * horizontalNormalizedPosition 0 to 1, snapping to the nearest page when a drag ends and, while
 * not dragged, advancing one page every interval seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 横幅翻页：每页一个子物体，松手时停在最近的一页，不拖动时每隔几秒翻到下一页
/// </summary>
public class ScrollRectMe : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public float interval = 3f;
    private ScrollRect scroll;
    private bool dragging;
    private float timer;

    void Start()
    {
        scroll = GetComponent<ScrollRect>();
    }

    void Update()
    {
        if (scroll == null || scroll.content == null || dragging)
            return;
        timer += Time.deltaTime;
        if (timer >= interval)
        {
            timer = 0;
            int pages = scroll.content.childCount;
            if (pages > 1)
                ShowPage((CurrentPage() + 1) % pages);
        }
    }

    private int CurrentPage()
    {
        int pages = scroll.content.childCount;
        // Nearest page: 5 pages at position 0.6 gives 0.6 × 4 = 2.4, page 2.
        return pages > 1 ? Mathf.RoundToInt(scroll.horizontalNormalizedPosition * (pages - 1)) : 0;
    }

    private void ShowPage(int page)
    {
        int pages = scroll.content.childCount;
        // Page 3 of 5 gives 3 / 4 = 0.75.
        scroll.horizontalNormalizedPosition = pages > 1 ? (float)page / (pages - 1) : 0;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;
        // Restarted so the next automatic page turn waits a full interval after release.
        timer = 0;
        if (scroll != null && scroll.content != null)
            ShowPage(CurrentPage());
    }
}
