/*
 * Get reuses or adds the listener on a GameObject; a click with clickCount 2 calls onDoubleClick
 * when it is set, and any other click calls onClick, both with the listener's GameObject.
 */
using Assets.Script.Core.Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUIEventModule
{
    /// <summary>
    /// UGUI 点击事件监听：回调参数是监听器自己的 GameObject，禁用时不响应
    /// </summary>
    public class UGUIEventListener : MonoBehaviour, IPointerClickHandler
    {
        public DelegateConst.OnButtonEventHander onClick;
        public DelegateConst.OnButtonEventHander onDoubleClick;

        public static UGUIEventListener Get(GameObject go)
        {
            UGUIEventListener listener = go.GetComponent<UGUIEventListener>();
            if (listener == null)
                listener = go.AddComponent<UGUIEventListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The first click of a double-click has clickCount 1 and still fires onClick; with no
            // double-click handler, the second click fires onClick too.
            if (eventData.clickCount == 2 && onDoubleClick != null)
                onDoubleClick(gameObject);
            else if (onClick != null)
                onClick(gameObject);
        }
    }
}
