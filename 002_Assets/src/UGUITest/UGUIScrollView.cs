/*
 * Passes every drag step received on this object to the linked ScrollRect, so dragging here
 * scrolls that list, while wheel scrolling is caught and dropped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UGUITest
{
    public class UGUIScrollView : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        /// <summary>
        /// Must be assigned before any drag arrives, since each drag handler calls it unchecked.
        /// </summary>
        public ScrollRect mScrollRect;
        /// <summary>
        /// Empty on purpose: handling the event here stops it bubbling up, so the wheel never moves
        /// the list.
        /// </summary>
        public void OnScroll(PointerEventData data)
        {
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            mScrollRect.OnInitializePotentialDrag(eventData);
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            mScrollRect.OnBeginDrag(eventData);
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            mScrollRect.OnEndDrag(eventData);
        }
        public void OnDrag(PointerEventData eventData)
        {
            mScrollRect.OnDrag(eventData);
        }
    }
}
