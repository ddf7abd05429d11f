/*
 * Forwards UGUI pointer clicks, and the per-frame selected update while this object is the
 * EventSystem's selected one, to two delegates; a delegate left null makes that event a no-op.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UGUI 事件监听：点击，以及被选中期间每帧的选中更新；回调参数是监听器自己的 GameObject
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IUpdateSelectedHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onUpdateSelect;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }
}
